/*
 * Carries event data for two settings events. One reports a changed project config id with its
 * user interaction settings. The other carries a source ProjectConfig, the list of target configs
 * and options for propagating settings. Parameterless constructors let callers fill the properties
 * afterwards.
 */
using Soap.Models;
using System;

namespace Soap.CustomControls
{
    public class UserInteractionSettingsChangedEventArgs : EventArgs
    {
        public UserInteractionSettingsChangedEventArgs() { }

        public UserInteractionSettingsChangedEventArgs(string changedProjectConfigId, UserInteractionSettings userInteractionSettings)
        {
            ChangedProjectConfigId = changedProjectConfigId;
            UserInteractionSettings = userInteractionSettings;
        }

        public String ChangedProjectConfigId { get; set; }
        public UserInteractionSettings UserInteractionSettings { get; set; }
    }

    public class PropagateProjectConfigSettingsEventArgs : EventArgs
    {
        public PropagateProjectConfigSettingsEventArgs() { }
        public PropagateProjectConfigSettingsEventArgs(ProjectConfig projectConfig,
                                                       System.Collections.Generic.List<ProjectConfig> projectConfigsTo,
                                                       PropagateSettingsOptions propagateSettingsOptions)
        {
            ProjectConfigFrom = projectConfig;
            // The caller's list is stored by reference, so later changes to that list show up
            // here.
            ProjectConfigsTo = projectConfigsTo;
            PropagateSettingsOptions = propagateSettingsOptions;
        }

        public ProjectConfig ProjectConfigFrom { get; set; }
        public System.Collections.Generic.List<ProjectConfig> ProjectConfigsTo { get; set; }
        public PropagateSettingsOptions PropagateSettingsOptions { get; set; }

    }
}
