namespace Soap.Models
{
    public class UserSession
    {
    }
}
