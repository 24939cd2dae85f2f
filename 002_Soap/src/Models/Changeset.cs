namespace Soap.Models
{
    public class Changeset
    {
    }
}
