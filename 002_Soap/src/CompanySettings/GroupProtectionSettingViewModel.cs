/*
 * Backs a settings screen for group protection. It wraps one GroupProtectionSetting, turns that
 * setting's nullable per-category prevent flags into a sorted list of checkable options, and
 * writes checkbox changes back into the setting's element selection. ItemSelected handles a click
 * in three steps: it flips the clicked option, maps it to the matching flag through
 * SetRelevantDisplayObjectValue, and then, through SetAllSelectedItems, gives every other option
 * in the current multi-selection the same value. OpenMessage copies the setting's message and mode
 * fields into a PostableCommandSettings and shows a modal message editor. It copies the edited
 * text back only when the dialog is accepted. The constructor must assign the setting before
 * building the option list, because each option's initial check state is read from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;

namespace Soap.CompanySettings
{
    /// <summary>
    /// All members share the single GroupProtectionSetting passed to the constructor. Option clicks
    /// and the message dialog write their results into that object through this view model's
    /// property, so its state is the outcome of the screen.
    /// </summary>
    internal class GroupProtectionSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for OpenMessageCommand. It is created once in the constructor and bound to
        /// OpenMessage.
        /// </summary>
        private ActionRelayCommand openMessageCommand;
        /// <summary>
        /// Backing field for GroupProtectionSetting. IsNotMonitorMode, ProtectionModeEnum,
        /// PopulateOptionList and OpenMessage all read through the property rather than this field.
        /// </summary>
        private GroupProtectionSetting groupProtectionSetting;
        private bool isConfigSettingLockForProjectAdmins;
        /// <summary>
        /// Backing field for OptionList. PopulateOptionList fills it once with one entry per
        /// protectable category, ordered by DisplayTextOrderValue.
        /// </summary>
        private List<DisplayObjectWithPayload> optionList;
        /// <summary>
        /// Non-generic list of the options currently selected together. Its items are compared by
        /// reference with the clicked option, and it may still be null when nothing has been
        /// assigned, which SetAllSelectedItems checks before use.
        /// </summary>
        private IList selectedOptionList;
        private ActionRelayParameterCommand itemSelectedCommand;
        /// <summary>
        /// Message passed to the message dialog. The constructor builds it from a resource string
        /// with its %elements% placeholder replaced, and only
        /// PopulatePostableCommandSettingProperties reads it.
        /// </summary>
        private string commandInterventionMessage;
        /// <summary>
        /// Maps raw ProtectionMode integers to their display captions. GetModeTypeList fills it.
        /// </summary>
        private Dictionary<int,string> modeTypeList;
        /// <summary>
        /// Its execute action is empty. Its can-execute predicate returns false while the settings
        /// are locked for project admins, so anything bound to it can run only when editing is
        /// allowed.
        /// </summary>
        public ActionRelayCommand AcceptChangesCommand { get; }
        /// <summary>
        /// The command which enables the message modal for Prevent mode
        /// </summary>
        public ActionRelayCommand OpenMessageCommand
        {
            get { return this.openMessageCommand; }
            set
            {
                // Setting the same command again returns early, with no assignment and no change
                // notification. The other property setters in this class use the same guard.
                if (object.Equals(this.openMessageCommand, value))
                {
                    return;
                }

                this.openMessageCommand = value;
                this.RaisePropertyChanged(nameof(OpenMessageCommand));
            }
        }

        /// <summary>
        /// Gets or sets the list of group protections.
        /// </summary>
        /// <value>
        /// The list of group protections.
        /// </value>
        public GroupProtectionSetting GroupProtectionSetting
        {
            get { return this.groupProtectionSetting; }
            set
            {
                if (object.Equals(this.groupProtectionSetting, value))
                {
                    return;
                }

                // IsNotMonitorMode and ProtectionModeEnum are computed from this object, so they
                // are notified together with the property itself. These notifications fire when
                // the whole setting object is replaced, not when its ProtectionMode is changed in
                // place.
                this.groupProtectionSetting = value;
                this.RaisePropertyChanged(nameof(IsNotMonitorMode));
                this.RaisePropertyChanged(nameof(ProtectionModeEnum));
                this.RaisePropertyChanged(nameof(GroupProtectionSetting));
            }
        }

        public bool IsConfigSettingLockForProjectAdmins
        {
            get { return this.isConfigSettingLockForProjectAdmins; }
            set
            {
                // Read by the can-execute predicate of AcceptChangesCommand. Assigning the current
                // value again raises no notification.
                if (isConfigSettingLockForProjectAdmins == value) return;
                this.isConfigSettingLockForProjectAdmins = value;
                this.RaisePropertyChanged(nameof(IsConfigSettingLockForProjectAdmins));
            }
        }

        /// <summary>
        /// Whether the protection mode is anything other than Monitor
        /// </summary>
        public bool IsNotMonitorMode
        {
            // GetModeTypeList pairs the value 2 with the Monitor caption. Any other mode, such as
            // 0 (Guide) or 1 (Prevent), therefore yields true.
            get { return this.GroupProtectionSetting.ProtectionMode != 2; }
        }

        /// <summary>
        /// Left out of JSON serialization because it is derived from ProtectionMode. C# allows any
        /// integer in this enum cast, so a mode value with no named member still casts without
        /// error.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum
        {
            get { return (InterventionModeType) this.GroupProtectionSetting.ProtectionMode; }
        }
        /// <summary>
        /// The options that can be configured on Group Protection settings
        /// </summary>
        public List<DisplayObjectWithPayload> OptionList
        {
            get { return this.optionList; }
            set
            {
                if (object.Equals(this.optionList, value))
                {
                    return;
                }

                this.optionList = value;
                this.RaisePropertyChanged(nameof(OptionList));
            }
        }

        /// <summary>
        /// Gets or sets the selected options when multiple categories are selected.
        /// </summary>
        /// <value>
        /// The selected options when multiple categories are selected.
        /// </value>
        public IList SelectedOptionList
        {
            get { return this.selectedOptionList; }
            set
            {
                if (object.Equals(this.selectedOptionList, value))
                {
                    return;
                }

                this.selectedOptionList = value;
                this.RaisePropertyChanged(nameof(SelectedOptionList));
            }
        }

        /// <summary>
        /// The command allows the end user to toggle the checkbox on the UI
        /// </summary>
        public ActionRelayParameterCommand ItemSelectedCommand
        {
            // Bound to the checkbox click in the option list. The clicked option arrives as the
            // command parameter and is passed on to ItemSelected.
            get { return itemSelectedCommand; }
            set
            {
                if (object.Equals(this.itemSelectedCommand, value))
                {
                    return;
                }

                this.itemSelectedCommand = value;
                this.RaisePropertyChanged(nameof(ItemSelectedCommand));
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="GroupProtectionSettingViewModel"/> class.
        /// </summary>
        /// <param name="groupProtectionSetting">The group protection to be synchronized.</param>
        /// <param name="isConfigSettingLockForProjectAdmins">To enable/disable readonly mode</param>
        public GroupProtectionSettingViewModel(GroupProtectionSetting groupProtectionSetting, bool isConfigSettingLockForProjectAdmins = false)
        {
            // The lock flag only feeds the lazily evaluated can-execute lambda, so its position
            // here is not critical. The setting, however, must be assigned before
            // PopulateOptionList, which reads its element selection for every option.
            this.IsConfigSettingLockForProjectAdmins = isConfigSettingLockForProjectAdmins;
            this.GroupProtectionSetting = groupProtectionSetting;
            this.OpenMessageCommand = new ActionRelayCommand(OpenMessage);
            this.ItemSelectedCommand = new ActionRelayParameterCommand(ItemSelected);
            // The lambda reads IsConfigSettingLockForProjectAdmins on each query, so a later
            // change to the lock flag is reflected the next time the command is evaluated.
            this.AcceptChangesCommand = new ActionRelayCommand(() => { }, 
                () => !this.IsConfigSettingLockForProjectAdmins);
            // Builds the mode captions and the option list from the setting that has just been
            // assigned. Both results are published through properties that raise change
            // notifications.
            GetModeTypeList();
            PopulateOptionList();
            // Used only when OpenMessage runs, so it can be built last. string.Replace swaps every
            // occurrence of %elements% for <category>, not just the first one.
            this.commandInterventionMessage = Properties.Resources.CommandInterventionMessage_selection_contains_elements_which_should_not_be_grouped.Replace("%elements%", "<category>");
        }

        /// <summary>
        /// Event handler when a checkbox state is changed by the end user
        /// </summary>
        /// <param name="arg"></param>
        private void ItemSelected(object arg)
        {
            // Any argument that is not a DisplayObjectWithPayload, including null, is ignored.
            // Toggle's return value is the new state that is then pushed to the model and to the
            // other selected options.
            if (arg is DisplayObjectWithPayload clickedItem)
            {
                // Reverse the IsChecked property
                bool newValue = clickedItem.Toggle();

                // Update the UI
                this.SetRelevantDisplayObjectValue(clickedItem, newValue);

                // Update other selected checkboxes
                this.SetAllSelectedItems(clickedItem, newValue);
            }
        }

        /// <summary>
        /// Sync the checkbox of the UI with the model
        /// </summary>
        /// <param name="displayObject"></param>
        /// <param name="newValue"></param>
        private void SetRelevantDisplayObjectValue(DisplayObjectWithPayload displayObject, bool newValue)
        {
            // Options are matched to flags by comparing DisplayText with each category resource
            // string in turn, using ordinal string.Equals. The first match wins, and text that
            // matches none leaves the model unchanged. A null element selection also makes the
            // whole method a no-op.
            GroupProtectionElementSelection groupProtectionElementSelection = this.GroupProtectionSetting.GroupProtectionElementSelection;
            if (groupProtectionElementSelection == null) return;
            if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_AreaBoundaryLine))
            {
                groupProtectionElementSelection.PreventAreaBoundaryLine = newValue;
                // RefreshProperty receives the flag name as a string literal, so renaming a flag
                // on GroupProtectionElementSelection also means updating the literal in its
                // branch.
                groupProtectionElementSelection.RefreshProperty("PreventAreaBoundaryLine");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_CADImports))
            {
                groupProtectionElementSelection.PreventCADImports = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventCADImports");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_DetailItems))
            {
                // The detail items option drives PreventDetailCategories, so option captions and
                // flag names do not always line up word for word. Go by the resource compared in
                // each branch.
                groupProtectionElementSelection.PreventDetailCategories = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventDetailCategories");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_DetailLines))
            {
                groupProtectionElementSelection.PreventDetailLines = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventDetailLines");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_Annotations))
            {
                groupProtectionElementSelection.PreventAnnotation = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventAnnotation");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_DetailGroups))
            {
                groupProtectionElementSelection.PreventDetailGroups = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventDetailGroups");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_Grids))
            {
                groupProtectionElementSelection.PreventGrids = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventGrids");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_HostedWithoutHost))
            {
                groupProtectionElementSelection.PreventHostedElementsWithoutHost = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventHostedElementsWithoutHost");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_ImagesAndPDFs))
            {
                groupProtectionElementSelection.PreventImagesAndPDFs = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventImagesAndPDFs");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_InPlaceFamilies))
            {
                groupProtectionElementSelection.PreventInPlaceFamilies = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventInPlaceFamilies");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_Levels))
            {
                groupProtectionElementSelection.PreventLevels = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventLevels");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_LineBasedFamilies))
            {
                groupProtectionElementSelection.PreventLineBasedFamilies = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventLineBasedFamilies");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_ModelGroups))
            {
                groupProtectionElementSelection.PreventModelGroups = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventModelGroups");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_ReferencePlanes))
            {
                groupProtectionElementSelection.PreventReferencePlanes = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventReferencePlanes");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_RevitLinks))
            {
                groupProtectionElementSelection.PreventRevitLink = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventRevitLink");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_Rooms))
            {
                groupProtectionElementSelection.PreventRooms = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventRooms");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_RoomSeparationLine))
            {
                groupProtectionElementSelection.PreventRoomSeparationLines = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventRoomSeparationLines");
            } 
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_SpaceSeparationLine))
            {
                groupProtectionElementSelection.PreventSpaceSeparationLine = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventSpaceSeparationLine");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_ScopeBoxes))
            {
                groupProtectionElementSelection.PreventScopeBoxes = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventScopeBoxes");
            }
            else if (string.Equals(displayObject.DisplayText, Resources.GroupProtection_Command_ShaftOpenings))
            {
                // Each branch mirrors an item built in PopulateOptionList. Adding a category needs
                // both a new item there and a new branch here, keyed on the same resource string.
                groupProtectionElementSelection.PreventShaftOpenings = newValue;
                groupProtectionElementSelection.RefreshProperty("PreventShaftOpenings");
            }
        }

        /// <summary>
        /// If multiple checkboxes are selected by the group, the other checkboxes are also synchronized
        /// </summary>
        /// <param name="clickedItem"></param>
        /// <param name="newValue"></param>
        private void SetAllSelectedItems(DisplayObjectWithPayload clickedItem, bool newValue)
        {
            // With no selection there is nothing to propagate. ItemSelected has already updated
            // the clicked option by the time this runs.
            if (this.SelectedOptionList == null) return;
            // The first pass checks whether the clicked checkbox belongs to the current selection.
            // Both sides of == are typed as object, so this is a reference comparison. Clicking an
            // option outside the selection leaves the selected options untouched.
            bool isClickedItemCheckBoxSelected = false;
            foreach (var item in this.SelectedOptionList)
            {
                if (item == (object) clickedItem)
                {
                    isClickedItemCheckBoxSelected = true;
                    break;
                }
            }
            // The second pass assigns the clicked option's new value instead of toggling each one,
            // so mixed states converge. For example, with A checked and B unchecked both selected,
            // clicking A makes A false and sets B false again. Clicking B instead makes both true.
            if (isClickedItemCheckBoxSelected)
            {
                foreach (var item in this.SelectedOptionList)
                {
                    if (item != (object) clickedItem)
                    {
                        // Entries of any other type are skipped. Each remaining selected option
                        // gets both its model flag and its checkbox state set to the clicked
                        // value.
                        if (item is DisplayObjectWithPayload clickedButDifferentItem)
                        {
                            this.SetRelevantDisplayObjectValue(clickedButDifferentItem, newValue);
                            clickedButDifferentItem.IsChecked = newValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populates the option list.
        /// </summary>
        private void PopulateOptionList()
        {
            // Builds twenty options, one per element-selection flag, in a fixed order. A null flag
            // shows as unchecked through GetValueOrDefault(false).
            var items = new List<DisplayObjectWithPayload>();
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_AreaBoundaryLine,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventAreaBoundaryLine.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_CADImports,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventCADImports.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_DetailItems,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventDetailCategories.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_DetailLines,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventDetailLines.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_Annotations,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventAnnotation.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_DetailGroups,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventDetailGroups.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_Grids,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventGrids.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_HostedWithoutHost,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventHostedElementsWithoutHost.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_ImagesAndPDFs,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventImagesAndPDFs.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_InPlaceFamilies,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventInPlaceFamilies.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_Levels,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventLevels.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_LineBasedFamilies,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventLineBasedFamilies.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_ModelGroups,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventModelGroups.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_ReferencePlanes,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventReferencePlanes.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_RevitLinks,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventRevitLink.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_Rooms,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventRooms.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_RoomSeparationLine,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventRoomSeparationLines.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_SpaceSeparationLine,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventSpaceSeparationLine.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_ScopeBoxes,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventScopeBoxes.GetValueOrDefault(false)
            });
            items.Add(new DisplayObjectWithPayload
            {
                Caption = Properties.Resources.GroupProtection_Command_ShaftOpenings,
                IsChecked = this.GroupProtectionSetting.GroupProtectionElementSelection.PreventShaftOpenings.GetValueOrDefault(false)
            });
            // OrderBy is a stable sort, so options with equal DisplayTextOrderValue keep the order
            // in which they were added above. Assigning through OptionList raises the change
            // notification for the bound list.
            this.OptionList = items.OrderBy(x =>x.DisplayTextOrderValue).ToList();
        }

        /// <summary>
        /// Load the mode type list
        /// </summary>
        private void GetModeTypeList()
        {
            // The keys are the raw ProtectionMode integers: 0 Guide, 1 Prevent and 2 Monitor. This
            // matches the value that IsNotMonitorMode tests against.
            var modeTypeList = new Dictionary<int, string>();
            modeTypeList.Add(2, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor);
            modeTypeList.Add(0, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide);
            modeTypeList.Add(1, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent);
            this.ModeTypeList = modeTypeList;
        }

        /// <summary>
        /// Prepares the Postable Message settings
        /// </summary>
        /// <param name="selectedCommandSetting"></param>
        private void PopulatePostableCommandSettingProperties(PostableCommandSettings selectedCommandSetting)
        {
            // Copies the message and mode fields one way into the dialog settings. OpenMessage
            // later reads the results from the dialog's view model, not from this object.
            selectedCommandSetting.ReqComment = this.GroupProtectionSetting.ReqComment;
            selectedCommandSetting.SendEmail = this.GroupProtectionSetting.SendEmail;
            selectedCommandSetting.Message = this.GroupProtectionSetting.Message;
            selectedCommandSetting.MessageRtf = this.GroupProtectionSetting.MessageRtf;
            selectedCommandSetting.Mode = this.GroupProtectionSetting.ProtectionMode;
            // ModeType comes from the setting's own ProtectionModeEnum, not from this view model's
            // property of the same name.
            selectedCommandSetting.ModeType = this.GroupProtectionSetting.ProtectionModeEnum;
            selectedCommandSetting.RTFReference = this.GroupProtectionSetting.RTFReference;
            // Uses the message prepared in the constructor, with <category> already in place of
            // %elements%.
            selectedCommandSetting.CommandInterventionMessage = commandInterventionMessage;
        }

        /// <summary>
        /// Opens the message.
        /// </summary>
        private void OpenMessage()
        {
            // A fresh settings object is created on every call, so nothing from an earlier dialog
            // carries over.
            var selectedCommandSetting = new PostableCommandSettings();
            this.PopulatePostableCommandSettingProperties(selectedCommandSetting);
            // The owner window comes from AssociatedWindow when one is set. Otherwise the
            // null-conditional passes null to the view.
            var postableMessageView = new PostableCommandMessageView(this.AssociatedWindow?.GetWindow());
            var postableMessageViewModel = PostableCommandMessageViewModel.Create(selectedCommandSetting);
            postableMessageView.DataContext = postableMessageViewModel;
            // The view and its view model are linked in both directions: the view binds to the
            // view model through DataContext, and the view model gets a reference to its window.
            postableMessageViewModel.AssociatedWindow = postableMessageView;
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (postableMessageView.ShowDialog() == true)
            {
                // Message and MessageRtf are assigned only when they differ from the dialog's
                // values. RTFReference is copied whenever the dialog is accepted.
                if (!String.Equals(this.GroupProtectionSetting.Message, postableMessageViewModel.MessageText))
                {
                    this.GroupProtectionSetting.Message = postableMessageViewModel.MessageText;
                }
                if (!String.Equals(this.GroupProtectionSetting.MessageRtf, postableMessageViewModel.MessageTextRtf))
                {
                    this.GroupProtectionSetting.MessageRtf = postableMessageViewModel.MessageTextRtf;
                }
                this.GroupProtectionSetting.RTFReference = postableMessageViewModel.RTFReference;
            }
            else
            {
                // On cancel, text edits are discarded, but RTF the dialog downloaded is kept if
                // the setting has no non-blank RTF yet. An existing non-blank MessageRtf is never
                // overwritten on this path.
                if (string.IsNullOrWhiteSpace(this.GroupProtectionSetting.MessageRtf) && !string.IsNullOrWhiteSpace(postableMessageViewModel.DownloadedRTF))
                {
                    this.GroupProtectionSetting.MessageRtf = postableMessageViewModel.DownloadedRTF;
                }
            }
        }

        /// <summary>
        /// Filled by GetModeTypeList during construction. The setter skips the notification when
        /// the same dictionary instance is assigned again.
        /// </summary>
        public Dictionary<int, string> ModeTypeList
        {
            get { return this.modeTypeList; }
            set
            {
                if (object.Equals(this.modeTypeList, value))
                {
                    return;
                }

                this.modeTypeList = value;
                this.RaisePropertyChanged(nameof(ModeTypeList));
            }
        }
    }
}
