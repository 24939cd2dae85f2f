namespace Soap.Models
{
    public class ProjectRegistrationSettings
    {
    }
}
