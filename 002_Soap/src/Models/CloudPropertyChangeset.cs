namespace Soap.Models
{
    public class CloudPropertyChangeset
    {
    }
}
