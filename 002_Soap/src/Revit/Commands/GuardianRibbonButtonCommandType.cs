/*
 * Ribbon button commands in two numbered blocks. Project and company items run from 0 to 16, and
 * the protection, message and tool items start at 51.
 */
namespace Soap.Revit.Commands
{
    public enum GuardianRibbonButtonCommandType
    {
        Project=0,
        AllProjectProperties=1,
        ProjectFillPattern=2,
        Company=3,
        AllCompanyProperties=4,
        CompanyFillPatterns=5,
        ManageSync=6,
        ProjectLinePattern=7,
        CompanyLinePattern=8,
        ProjectSystemFamilyType=9,
        CompanySystemFamilyType=10,
        ProjectLineStyles=11,
        CompanyLineStyles=12,
        ProjectViewFilters=13,
        CompanyViewFilters=14,
        ProjectSharedParameters=15,
        CompanySharedParameters=16,

        /// <summary>
        /// Values 17 to 50 are unused, so casting them gives a value with no name.
        /// </summary>
        FamilyEditingProtection=51,
        MirrorProtection=52,
        ProtectedPins = 53,
        Messages=54,
        ViewMessages = 55,
        SendMessage = 56,

        FileSettings=57,
        ViewportTool=58,

        ParameterPrompt = 59,
        TypeProtection=60,
        TemplateProtection=61,
        ViewFilterProtection=62
    }
}
