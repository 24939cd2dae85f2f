namespace Soap.Models
{
    public class UserInfo
    {
    }
}
