using Soap.Models;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for GuardianSyncSettingsControl.xaml
    /// </summary>
    public partial class GuardianSyncSettingsControl : UserControl, INotifyPropertyChanged
    {
        public GuardianSyncSettingsControl()
        {
            InitializeComponent();
        }

        #region PropertyChanged and Refresh
        /// <summary>
        /// Event to indicate when a property changes
        /// </summary>
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshAllProperties()
        {
            PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                RefreshProperty(property.Name);
            }
        }

        #endregion

        /// <summary>
        /// Defaults to false. The equality check in the setter only applies to assignments made
        /// from code, not to bindings.
        /// </summary>
        public static readonly DependencyProperty IsConfigSettingLockForProjectAdminsProperty =
            DependencyProperty.Register(
            "IsConfigSettingLockForProjectAdmins",
            typeof(bool),
            typeof(GuardianSyncSettingsControl),
            new PropertyMetadata(false));
        public bool IsConfigSettingLockForProjectAdmins
        {
            get { return (bool)GetValue(IsConfigSettingLockForProjectAdminsProperty); }
            set
            {
                if (IsConfigSettingLockForProjectAdmins == value)
                {
                    // No change so just return
                    return;
                }

                // Set value for this dependency property
                SetValue(IsConfigSettingLockForProjectAdminsProperty, value);
            }
        }


        public static readonly DependencyProperty SyncSettingsProperty =
                DependencyProperty.Register(
                nameof(SyncSettings),
                typeof(WorkspaceSyncSettings),
                typeof(GuardianSyncSettingsControl),
                new PropertyMetadata(
                    new PropertyChangedCallback(
                        SyncSettingsChangedCallback)));

        /// <summary>
        /// The four bound flags have no storage of their own; they are read from the settings on
        /// every get. Replacing SyncSettings must therefore refresh the holder and each flag, or
        /// the checkbox and toggles keep showing the previous settings.
        /// </summary>
        private static void SyncSettingsChangedCallback(
            DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            var guardianSyncSettingsControl = source as GuardianSyncSettingsControl;
            var ctrl = source as GuardianSyncSettingsControl;

            if (source is GuardianSyncSettingsControl)
            ctrl.RefreshProperty(nameof(CompareHolderSyncSettings));

            guardianSyncSettingsControl?.RefreshProperty(nameof(SyncSetting_AutomaticallySetRelationship));
            guardianSyncSettingsControl?.RefreshProperty(nameof(UpdateSyncItem_Automatically));
            guardianSyncSettingsControl?.RefreshProperty(nameof(UpdateSyncItem_Manual));
            guardianSyncSettingsControl?.RefreshProperty(nameof(UpdateSyncItem_DoNothing));
        }


        /// <summary>
        /// Raised only from MarkDirtyAndRaiseEvent, that is, when a checkbox or toggle actually
        /// changes the model. Assigning a new SyncSettings object does not raise it.
        /// </summary>
        public event EventHandler SyncSettingsChanged;
        public WorkspaceSyncSettings SyncSettings
        {
            get { return (WorkspaceSyncSettings)GetValue(SyncSettingsProperty); }
            set
            {
                if (object.Equals(SyncSettings, value))
                {
                    // No change so just return
                    return;
                }

                // Set value for this dependency property
                SetValue(SyncSettingsProperty, value);
            }
        }

        public static readonly DependencyProperty CompanySyncSettingsForComparisonProperty =
                   DependencyProperty.Register(
                   nameof(CompanySyncSettingsForComparison),
                   typeof(WorkspaceSyncSettings),
                   typeof(GuardianSyncSettingsControl),
                   new PropertyMetadata(
                       new PropertyChangedCallback(
                        CompanySyncSettingsForComparisonChanged)));

        public WorkspaceSyncSettings CompanySyncSettingsForComparison
        {
            get { return (WorkspaceSyncSettings)GetValue(CompanySyncSettingsForComparisonProperty); }
            set
            {
                if (object.Equals(CompanySyncSettingsForComparison, value))
                {
                    // No change so just return
                    return;
                }

                // Set value for this dependency property
                SetValue(CompanySyncSettingsForComparisonProperty, value);

            }
        }

        /// <summary>
        /// A change of company defaults refreshes only the comparison holder; the four flags are
        /// not re-notified here.
        /// </summary>
        private static void CompanySyncSettingsForComparisonChanged(
           DependencyObject source,
           DependencyPropertyChangedEventArgs e)
        {
            var ctrl = source as GuardianSyncSettingsControl;

            ctrl?.RefreshProperty(nameof(CompareHolderSyncSettings));
        }

        /// <summary>
        /// A new holder is built on every read, so nothing is cached and each setter works through
        /// several separate holders. Edits must be made on the object returned by New. The third
        /// argument is true when there are no company defaults to compare against.
        /// </summary>
        public CompareHolder<WorkspaceSyncSettings> CompareHolderSyncSettings
        {
            get
            {
                return new CompareHolder<WorkspaceSyncSettings>(
                    CompanySyncSettingsForComparison,
                    SyncSettings,
                    CompanySyncSettingsForComparison == null,
                    false);
            }
        }

        public bool SyncSetting_AutomaticallySetRelationship
        {
            get
            {
                // With no settings to edit, the checkbox shows unchecked.
                return CompareHolderSyncSettings.New?.IsAutomaticallySetSyncRelationships ?? false;
            }
            set
            {
                if (SyncSetting_AutomaticallySetRelationship == value)
                {
                    // No change so just return
                    return;
                }
                // With New null the clicked value is dropped, and the refresh that follows makes
                // the checkbox revert.
                if (CompareHolderSyncSettings.New != null)
                {
                    if (CompareHolderSyncSettings.New.IsAutomaticallySetSyncRelationships
                        != value) // If the value has changed then mark the model as dirty
                    {
                        CompareHolderSyncSettings.New.IsAutomaticallySetSyncRelationships = value;
                        MarkDirtyAndRaiseEvent();
                    }
                }
                // We dont want to mark the setting as dirty or call changed if nothing has changed
                RefreshProperty(nameof(SyncSetting_AutomaticallySetRelationship));
            }
        }

        public bool UpdateSyncItem_Automatically
        {
            // False when New is null, so with no settings none of the three toggles shows checked.
            get => CompareHolderSyncSettings?.New != null &&
                CompareHolderSyncSettings.New.UpdateSyncedProjectPropertiesMode
                == MelreNix.Model.UpdateSyncedProjectPropertiesMode.Automatic;
            set
            {
                if (UpdateSyncItem_Automatically == value)
                {
                    // No change so just return
                    return;
                }
                // Wouldn't want ToggleOff all selections we need one option selected
                // these are dependent on each other
                // They are not supposed to be multiselected togglebuttons. only of 3 needs to be selected at a time
                if (CompareHolderSyncSettings.New != null && UpdateSyncItem_Automatically != value) // If the value has changed then mark the model as dirty
                {
                    // Only switching a mode on writes the model. Clicking the selected button off
                    // changes nothing, and the refresh after this block makes it show checked
                    // again, so one mode always stays selected.
                    if (value)
                    {
                        CompareHolderSyncSettings.New.UpdateSyncedProjectPropertiesMode
                            = MelreNix.Model.UpdateSyncedProjectPropertiesMode.Automatic;
                        MarkDirtyAndRaiseEvent();
                        RefreshProperty(nameof(UpdateSyncItem_Manual));
                        RefreshProperty(nameof(UpdateSyncItem_DoNothing));
                    }
                }
                // We dont want to mark the setting as dirty or call changed if nothing has changed
                RefreshProperty(nameof(UpdateSyncItem_Automatically));
            }
        }

        public bool UpdateSyncItem_Manual
        {
            // Same rules as UpdateSyncItem_Automatically, for the Manual mode.
            get => CompareHolderSyncSettings?.New != null &&
                CompareHolderSyncSettings.New.UpdateSyncedProjectPropertiesMode
                == MelreNix.Model.UpdateSyncedProjectPropertiesMode.Manual;
            set
            {
                if (UpdateSyncItem_Manual == value)
                {
                    // No change so just return
                    return;
                }
                // Wouldn't want ToggleOff all selections we need one option selected
                // these are dependent on each other
                // They are not supposed to be multiselected togglebuttons. only of 3 needs to be selected at a time
                if (CompareHolderSyncSettings.New != null && UpdateSyncItem_Manual != value) // If the value has changed then mark the model as dirty
                {
                    if (value)
                    {
                        CompareHolderSyncSettings.New.UpdateSyncedProjectPropertiesMode
                            = MelreNix.Model.UpdateSyncedProjectPropertiesMode.Manual;
                        MarkDirtyAndRaiseEvent();
                        RefreshProperty(nameof(UpdateSyncItem_Automatically));
                        RefreshProperty(nameof(UpdateSyncItem_DoNothing));
                    }
                }
                // We dont want to mark the setting as dirty or call changed if nothing has changed
                RefreshProperty(nameof(UpdateSyncItem_Manual));
            }
        }

        public bool UpdateSyncItem_DoNothing
        {
            // Same rules as UpdateSyncItem_Automatically, for the DoNothing mode.
            get => CompareHolderSyncSettings?.New != null &&
                 CompareHolderSyncSettings.New.UpdateSyncedProjectPropertiesMode
                 == MelreNix.Model.UpdateSyncedProjectPropertiesMode.DoNothing;
            set
            {
                if (UpdateSyncItem_DoNothing == value)
                {
                    // No change so just return
                    return;
                }
                // Wouldn't want ToggleOff all selections we need one option selected
                // these are dependent on each other
                // They are not supposed to be multiselected togglebuttons. only of 3 needs to be selected at a time
                if (CompareHolderSyncSettings.New != null && UpdateSyncItem_DoNothing != value) // If the value has changed then mark the model as dirty
                {
                    if (value)
                    {
                        CompareHolderSyncSettings.New.UpdateSyncedProjectPropertiesMode
                            = MelreNix.Model.UpdateSyncedProjectPropertiesMode.DoNothing;
                        MarkDirtyAndRaiseEvent();
                        RefreshProperty(nameof(UpdateSyncItem_Automatically));
                        RefreshProperty(nameof(UpdateSyncItem_Manual));
                    }
                }
                // We dont want to mark the setting as dirty or call changed if nothing has changed
                RefreshProperty(nameof(UpdateSyncItem_DoNothing));
            }
        }

        /// <summary>
        /// IsModelDirty is set before the event is raised, so handlers already see the model as
        /// dirty. With New null neither happens. Callers invoke this only after a real change, so
        /// re-selecting the current value raises nothing.
        /// </summary>
        private void MarkDirtyAndRaiseEvent()
        {
            if (CompareHolderSyncSettings.New != null)
            {
                CompareHolderSyncSettings.New.IsModelDirty = true;
                SyncSettingsChanged?.Invoke(this, new EventArgs());
            }
        }

    }
}
