namespace Soap.Models
{
    /// <summary>
    /// Kind of document an activity feed entry refers to.
    /// </summary>
    public enum ReferredDocumentType
    {
        UserEvent,
        Warning
    }
}
