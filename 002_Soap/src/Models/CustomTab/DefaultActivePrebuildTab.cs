/*
 * Three prebuilt-tab choices numbered 0 to 2; CurrentlyOpened is the unset default.
 */
namespace Soap.Models.CustomTab;

public enum DefaultActivePrebuildTab
{
    CurrentlyOpened,

    CloudModels,

    MyProjects
}
