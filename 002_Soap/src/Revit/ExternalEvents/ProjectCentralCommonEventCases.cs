/*
 * Event cases numbered by order from 0, starting with OpenProjectView.
 */
namespace Soap.Revit.ExternalEvents
{
    public enum ProjectCentralCommonEventCases
    {
        OpenProjectView,
        ShowProjectElement,
        OpenProjectPropertiesForHistoryItem,
        OpenProjectConfiguration,
        RegisterNewProjectOrFamily,
        ProjectGlanceRename
    }
}
