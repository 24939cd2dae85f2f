namespace Soap.Models
{
    public class RegistrationSetup
    {
    }
}
