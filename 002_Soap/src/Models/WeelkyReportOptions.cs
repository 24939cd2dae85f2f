namespace Soap.Models
{
    public class WeelkyReportOptions
    {
    }
}
