/*
 * Lists three choices for handling project settings, numbered zero to two.
 */
namespace Soap.CompanySettings
{
    public enum ProjectSettingsOverrideChoice
    {
        OverrideSettings=0,
        UpdateConfig=1,
        MakeNewConfig=2,
    }
}
