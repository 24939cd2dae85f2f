/*
 * Holds per-document settings, currently just an optional mapset id.
 */
namespace Soap.Revit.Applications
{
    public class DocumentSettings
    {
        public int? MapsetId { get; set; }
    }
}
