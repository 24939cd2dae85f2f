namespace Soap.Models
{
    public enum WarningPriorityType
    {
    }
}
