/*
 * Opens one settings or tool window of the add-in when Revit runs this handler, chosen by the
 * command value last stored in SoapApplication.RibbonSplitButtonCommandName. The raiser stores the
 * value and raises the event; Execute maps it to the static execute method of a command class and
 * passes the UIApplication on. Unlike the other handlers it checks no licence, writes no log, and
 * swallows every exception. Values not listed in the switch, and a null application, do nothing.
 */
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class RibbonSplitButtonCommandBindingExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
    {
        /// <summary>
        /// Runs in Revit's API context when the external event is raised, so the command methods
        /// can work with the UIApplication they receive.
        /// </summary>
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            // Any exception thrown by the called command ends in the empty catch with no message
            // or log, so a failure here leaves no trace.
            try
            {
                // A null application skips the switch entirely, so no command runs.
                if (app != null)
                {
                    // Matches the stored value, so it must be set before the event is raised; for
                    // example, ProjectLinePattern calls
                    // ProjectLinePatternsCommand.ExecuteProjectLinePatternCommand(app) and then
                    // leaves the switch.
                    switch (Revit.Applications.SoapApplication.RibbonSplitButtonCommandName)
                    {
                        //Diagnostics
                        case Revit.Commands.GuardianRibbonButtonCommandType.Messages:
                        case Revit.Commands.GuardianRibbonButtonCommandType.ViewMessages:
                        case Revit.Commands.GuardianRibbonButtonCommandType.SendMessage:
                            // The three message entries fall through to this break and run nothing
                            // here.
                            break;

                        //Company Properties
                        case Revit.Commands.GuardianRibbonButtonCommandType.Company:
                        case Revit.Commands.GuardianRibbonButtonCommandType.AllCompanyProperties:
                            // Company and AllCompanyProperties both open the same company
                            // properties command.
                            Revit.Commands.CompanyPropertiesCommand.ExecuteCompanyPropertiesCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ManageSync:
                            // ManageSync calls the method named ExecuteCompanyPropertiesCommand on
                            // ManageSyncCommand, not on CompanyPropertiesCommand.
                            Revit.Commands.ManageSyncCommand.ExecuteCompanyPropertiesCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.CompanyFillPatterns:
                            // Each company entry from here on maps one to one to its own command
                            // class, and each receives the same app.
                            Revit.Commands.FillPatternsCommand.ExecuteFillPatternsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.CompanyLineStyles:
                            Revit.Commands.CompanyLineStyleCommand.ExecuteCompanyLineStyleCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.CompanyLinePattern:
                            Revit.Commands.CompanyLinePatternCommand.ExecuteCompanyLinePatternCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.CompanySystemFamilyType:
                            Revit.Commands.CompanySystemFamilyTypeCommand.ExecuteCompanySystemFamilyTypeCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.CompanyViewFilters:
                            Revit.Commands.CompanyViewFilterCommand.ExecuteCompanyViewFilterCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.CompanySharedParameters:
                            Revit.Commands.CompanySharedParameterCommand.ExecuteCompanySharedParameterCommand(app); break;

                        //Project Properties
                        case Revit.Commands.GuardianRibbonButtonCommandType.Project:
                        case Revit.Commands.GuardianRibbonButtonCommandType.AllProjectProperties:
                            // Project and AllProjectProperties both run ProjectCleanupCommand.
                            Revit.Commands.ProjectCleanupCommand.ExecuteProjectCleanupCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProjectFillPattern:
                            // The project entries from here on call their matching project command
                            // classes one to one.
                            Revit.Commands.ProjectFillPatternsCommand.ExecuteProjectFillPatternsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProjectLineStyles:
                            Revit.Commands.ProjectLineStylesCommand.ExecuteProjectLineStyleCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProjectViewFilters:
                            Revit.Commands.ProjectViewFiltersCommand.ExecuteProjectViewFilterCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProjectSharedParameters:
                            Revit.Commands.ProjectSharedParametersCommand.ExecuteProjectSharedParameterCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProjectLinePattern:
                            Revit.Commands.ProjectLinePatternsCommand.ExecuteProjectLinePatternCommand(app); break;

                        //Protection Settings
                        case Revit.Commands.GuardianRibbonButtonCommandType.FamilyEditingProtection:
                            // Each protection entry opens a settings command; these share the
                            // method name ExecuteProtectedSettingsCommand, except pins, which uses
                            // ExecuteProtectedPinSettingsCommand.
                            Revit.Commands.ProtectedFamilySettingsCommand.ExecuteProtectedSettingsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.TypeProtection:
                            Revit.Commands.ProtectedTypeSettingsCommand.ExecuteProtectedSettingsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.TemplateProtection:
                            Revit.Commands.ProtectedTemplateSettingsCommand.ExecuteProtectedSettingsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ViewFilterProtection:
                            Revit.Commands.ProtectedViewFilterSettingsCommand.ExecuteProtectedSettingsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.MirrorProtection:
                            Revit.Commands.ProtectedMirrorSettingsCommand.ExecuteProtectedSettingsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProtectedPins:
                            Revit.Commands.ProtectedPinSettingCommand.ExecuteProtectedPinSettingsCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ProjectSystemFamilyType:
                            // ProjectSystemFamilyType, listed with the protection entries, opens
                            // the project system family type command.
                            Revit.Commands.ProjectSystemFamilyTypeCommand.ExecuteProjectSystemFamilyTypeCommand(app); break;


                        //Project SettingsEditor
                        case Revit.Commands.GuardianRibbonButtonCommandType.FileSettings:
                            // FileSettings opens the current project settings command.
                            Revit.Commands.CurrentProjectSettingsCommand.ExecuteCurrentProjectSettingsCommandCommand(app); break;
                        //Extra tools
                        case Revit.Commands.GuardianRibbonButtonCommandType.ViewportTool:
                            // The extra tools open the viewport tool and the parameter prompt
                            // settings commands.
                            Revit.Commands.ViewportToolCommand.ExecuteViewportToolCommand(app); break;
                        case Revit.Commands.GuardianRibbonButtonCommandType.ParameterPrompt:
                            Revit.Commands.ParameterPromptSettingsCommand.ExecuteParameterPromptSettingsCommand(app); break;
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Name Revit uses to identify this handler.
        /// </summary>
        public string GetName()
        { return "Guardian Ribbon split button command binding"; }
    }

}
