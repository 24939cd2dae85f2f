/*
 * Holds per-project switches for which central-access panels are shown, plus a nested set of
 * activity feed filters. Each switch is a nullable bool, so null stays distinct from an explicit
 * false. Every setter returns early when the new value equals the stored one, so change
 * notifications fire only on real changes, and Json.NET reads and writes each property under its
 * own name. GetDefault supplies the enabled baseline, while both constructors leave unset values
 * null.
 */
namespace Soap.Models
{
    using MVVM;
    using Newtonsoft.Json;
    using System;

    [Serializable]
    public class ProjectCentralAccessSettings : NotifyPropertyBase
    {
        //sync monitor
        private bool? showSyncTrafficControlMonitor;

        [JsonProperty(PropertyName = "ShowSyncTrafficControlMonitor")]
        public bool? ShowSyncTrafficControlMonitor
        {
            get { return showSyncTrafficControlMonitor; } 
            set
            {
                // Nullable comparison treats null as equal to null and different from false, so
                // setting false over null counts as a change and notifies.
                if(showSyncTrafficControlMonitor == value) 
                    return;

                showSyncTrafficControlMonitor = value;
                NotifyPropertyChanged(() => ShowSyncTrafficControlMonitor);
            }
        }
        
        //messages
        private bool? showMessages;

        [JsonProperty(PropertyName = "ShowMessages")]
        public bool? ShowMessages
        {
            get { return showMessages; } 
            set
            {
                if(showMessages == value) 
                    return;

                showMessages = value;
                NotifyPropertyChanged(() => ShowMessages);
            }
        }
        
        //project at a glance
        private bool? showProjectAtAGlance;

        [JsonProperty(PropertyName = "ShowProjectAtAGlance")]
        public bool? ShowProjectAtAGlance
        {
            get { return showProjectAtAGlance; } 
            set
            {
                if(showProjectAtAGlance == value) 
                    return;

                showProjectAtAGlance = value;
                NotifyPropertyChanged(() => ShowProjectAtAGlance);
            }
        }
        
        //users at a glance
        private bool? showUsersAtAGlance;

        [JsonProperty(PropertyName = "ShowUsersAtAGlance")]
        public bool? ShowUsersAtAGlance
        {
            get { return showUsersAtAGlance; } 
            set
            {
                if(showUsersAtAGlance == value) 
                    return;

                showUsersAtAGlance = value;
                NotifyPropertyChanged(() => ShowUsersAtAGlance);
            }
        }
        
        //timeline
        private bool? showTimeline;

        [JsonProperty(PropertyName = "ShowTimeline")]
        public bool? ShowTimeline
        {
            get { return showTimeline; } 
            set
            {
                if(showTimeline == value) 
                    return;

                showTimeline = value;
                NotifyPropertyChanged(() => ShowTimeline);
            }
        }
        
        private bool? enableActivityFeedAccessSettings;

        [JsonProperty(PropertyName = "EnableActivityFeedAccessSettings")]
        public bool? EnableActivityFeedAccessSettings
        {
            get { return enableActivityFeedAccessSettings; } 
            set
            {
                if(enableActivityFeedAccessSettings == value) 
                    return;

                enableActivityFeedAccessSettings = value;
                NotifyPropertyChanged(() => EnableActivityFeedAccessSettings);
            }
        }
        
        /// <summary>
        /// Nested filter object: replacing it notifies, but changing properties inside the existing
        /// instance does not go through this setter and raises no change for this property.
        /// </summary>
        private ActivityFeedAccessSettings activityFeedAccessSettings;

        [JsonProperty(PropertyName = "ActivityFeedAccessSettings")]
        public ActivityFeedAccessSettings ActivityFeedAccessSettings
        {
            get { return activityFeedAccessSettings; } 
            set
            {
                // Equals(object, object) accepts null on either side. Two nulls match and a null
                // against an instance does not; otherwise the nested type's own Equals decides.
                if(Equals(activityFeedAccessSettings, value)) 
                    return;

                activityFeedAccessSettings = value;
                NotifyPropertyChanged(() => ActivityFeedAccessSettings);
            }
        }

        /// <summary>
        /// Every section switch is on, and in the feed only commands are hidden while syncs,
        /// transactions and warnings show. The object initializer goes through the setters, so each
        /// value raises its notification as it is set.
        /// </summary>
        public static ProjectCentralAccessSettings GetDefault()
        {
            return new ProjectCentralAccessSettings
            {
                EnableActivityFeedAccessSettings = true,
                ShowMessages = true,
                ShowProjectAtAGlance = true,
                ShowSyncTrafficControlMonitor = true,
                ShowTimeline = true,
                ShowUsersAtAGlance = true,
                ActivityFeedAccessSettings = new ActivityFeedAccessSettings
                {
                    ShowCommands = false,
                    ShowSyncs = true,
                    ShowTransactions = true,
                    ShowWarnings = true
                }
            };
        }

        /// <summary>
        /// Chosen for calls without arguments, which leaves every value null.
        /// </summary>
        public ProjectCentralAccessSettings(){}

        public ProjectCentralAccessSettings(bool? showSyncTrafficControlMonitor = null, bool? showMessages = null, bool? showProjectAtAGlance = null,
            bool? showUsersAtAGlance = null, bool? showTimeline = null, bool? enableActivityFeedAccessSettings = null, 
            ActivityFeedAccessSettings activityFeedAccessSettings = null)
        {
            // Parameters left at null meet the setters' equality check against the still-null
            // field and return early, so only supplied values notify.
            ShowSyncTrafficControlMonitor = showSyncTrafficControlMonitor;
            ShowMessages = showMessages;
            ShowProjectAtAGlance = showProjectAtAGlance;
            ShowUsersAtAGlance = showUsersAtAGlance;
            ShowTimeline = showTimeline;
            EnableActivityFeedAccessSettings = enableActivityFeedAccessSettings;
            ActivityFeedAccessSettings = activityFeedAccessSettings;
        }
    }
}
