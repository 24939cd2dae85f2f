/*
 * Backs the copy protection settings dialog. It wraps one CopyProtectionSetting, builds the mode
 * choices and one checkable row per protected element type, and writes row clicks back into the
 * setting's element selection. A click toggles the row and maps its display text to the matching
 * Prevent flag. When the clicked row is part of a multi-selection, the same value goes to every
 * other selected row. The message editor opens as a modal dialog seeded from a snapshot of the
 * setting, and its text is copied back only when the dialog is accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Soap.MVVM;
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.Models;
using ActionRelayCommand = Soap.MVVM.ActionRelayCommand;
using Soap.Windows;

namespace Soap.CompanySettings
{
    internal class CopyProtectionSettingViewModel : ViewModelBase
    {
        #region Commands

        public ActionRelayCommand AcceptChangesCommand { get; }

        private ActionRelayCommand _openMessageCommand;

        public ActionRelayCommand OpenMessageCommand
        {
            get => _openMessageCommand;
            set
            {
                if (Equals(_openMessageCommand, value)) return;
                _openMessageCommand = value;
                OnPropertyChanged(nameof(OpenMessageCommand));
            }
        }
        
        private ActionRelayParameterCommand _itemSelectedCommand;
        public ActionRelayParameterCommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set
            {
                if (Equals(_itemSelectedCommand, value)) return;
                _itemSelectedCommand = value;
                OnPropertyChanged(nameof(ItemSelectedCommand));
            }
        }

        #endregion


        private CopyProtectionSetting _copyProtectionSetting;
        
        public CopyProtectionSetting CopyProtectionSetting
        {
            get => _copyProtectionSetting;
            set
            {
                if (Equals(_copyProtectionSetting, value)) return;
                _copyProtectionSetting = value;
                // IsNotMonitorMode and ProtectionModeEnum are computed from the wrapped setting,
                // so replacing the setting must announce them too.
                OnPropertyChanged(nameof(IsNotMonitorMode));
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(CopyProtectionSetting));
            }
        }
        
        private bool _isConfigSettingLockForProjectAdmins;
        public bool IsConfigSettingLockForProjectAdmins
        {
            get => _isConfigSettingLockForProjectAdmins;
            set
            {
                if (_isConfigSettingLockForProjectAdmins == value) return;
                _isConfigSettingLockForProjectAdmins = value;
                OnPropertyChanged(nameof(IsConfigSettingLockForProjectAdmins));
            }
        }
        
        private Dictionary<int, string> _modeTypeList;

        public Dictionary<int, string> ModeTypeList
        {
            get => _modeTypeList;
            set
            {
                if (Equals(_modeTypeList, value)) return;
                _modeTypeList = value;
                OnPropertyChanged(nameof(ModeTypeList));
            }
        }

        /// <summary>
        /// Compares the raw nullable number: a null ProtectionMode is not equal to the Monitor
        /// value, so it counts as not monitoring and yields true.
        /// </summary>
        public bool IsNotMonitorMode => CopyProtectionSetting.ProtectionMode != (int) InterventionModeType.Monitor;

        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType) CopyProtectionSetting.ProtectionMode.Value;

        private List<DisplayObjectWithPayload> _optionList;
        public List<DisplayObjectWithPayload> OptionList
        {
            get => _optionList;
            set
            {
                if (Equals(_optionList, value)) return;
                _optionList = value;
                OnPropertyChanged(nameof(OptionList));
            }
        }

        /// <summary>
        /// Non-generic IList because it holds whatever selected items the view supplies;
        /// SetAllSelectedItems checks each entry's type before using it.
        /// </summary>
        private IList _selectedOptionList;
        public IList SelectedOptionList
        {
            get => _selectedOptionList;
            set
            {
                if (Equals(_selectedOptionList, value)) return;
                _selectedOptionList = value;
                OnPropertyChanged(nameof(SelectedOptionList));
            }
        }
        
        /// <summary>
        /// Filled once in the constructor from a resource template with its %elements% placeholder
        /// replaced, then handed to the message dialog through
        /// PopulatePostableCommandSettingProperties.
        /// </summary>
        private string commandInterventionMessage;

        public CopyProtectionSettingViewModel(CopyProtectionSetting copyProtectionSetting, bool isConfigSettingLockForProjectAdmins = false)
        {
            IsConfigSettingLockForProjectAdmins = isConfigSettingLockForProjectAdmins;
            // Must be assigned before GetModeTypeList and PopulateOptionList run, because
            // PopulateOptionList reads the element selection from it.
            CopyProtectionSetting = copyProtectionSetting;

            OpenMessageCommand = new ActionRelayCommand(OpenMessage);
            ItemSelectedCommand = new ActionRelayParameterCommand(ItemSelected);
            // The CanExecute lambda reads IsConfigSettingLockForProjectAdmins each time it is
            // evaluated, so the command is enabled only while the lock flag is false.
            AcceptChangesCommand = new ActionRelayCommand(
                () => { },
                () => !IsConfigSettingLockForProjectAdmins);
            
            GetModeTypeList();
            PopulateOptionList();

            commandInterventionMessage = Soap.Properties.Resources.GuardianInterventionView_CommandMessage_CopyInPlaceFamily.Replace("%elements%", "<category>");
            
        }

        /// <summary>
        /// Handles a row click. The bool returned by Toggle becomes the new value for the clicked
        /// row's flag and for every other selected row. Arguments that are not
        /// DisplayObjectWithPayload are ignored.
        /// </summary>
        private void ItemSelected(object arg)
        {
            if (arg is DisplayObjectWithPayload option)
            {
                var toggle = option.Toggle();

                SetRelevantDisplayObjectValue(option, toggle);
                SetAllSelectedItems(option, toggle);
            }
        }

        /// <summary>
        /// Maps a row to its Prevent flag by comparing DisplayText with the resource captions, one
        /// branch per element type, then calls RefreshProperty for that flag. Text that matches no
        /// caption changes nothing. A null element selection makes the whole call do nothing.
        /// </summary>
        private void SetRelevantDisplayObjectValue(DisplayObjectWithPayload displayObject, bool newValue)
        {
            var p = CopyProtectionSetting.CopyProtectionElementSelection;
            if (p == null)
                return;
            
            if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_AreaBoundaryLine))
            {
                p.PreventAreaBoundaryLine = newValue;
                p.RefreshProperty(nameof(p.PreventAreaBoundaryLine));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_CADImports))
            {
                p.PreventCADImports = newValue;
                p.RefreshProperty(nameof(p.PreventCADImports));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_CADLinks))
            {
                p.PreventCADLinks = newValue;
                p.RefreshProperty(nameof(p.PreventCADLinks));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_Grids))
            {
                p.PreventGrids = newValue;
                p.RefreshProperty(nameof(p.PreventGrids));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_ElementsFromLinks))
            {
                p.PreventElementFromLinks = newValue;
                p.RefreshProperty(nameof(p.PreventElementFromLinks));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_InPlaceFamilies))
            {
                p.PreventInPlaceFamilies = newValue;
                p.RefreshProperty(nameof(p.PreventInPlaceFamilies));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_Levels))
            {
                p.PreventLevels = newValue;
                p.RefreshProperty(nameof(p.PreventLevels));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_RvtLinks))
            {
                p.PreventRvtLinks = newValue;
                p.RefreshProperty(nameof(p.PreventRvtLinks));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_Rooms))
            {
                p.PreventRooms = newValue;
                p.RefreshProperty(nameof(p.PreventRooms));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_RoomSeparationLines))
            {
                p.PreventRoomSeparationLines = newValue;
                p.RefreshProperty(nameof(p.PreventRoomSeparationLines));
            }
            else if (string.Equals(displayObject.DisplayText, Soap.Properties.Resources.CopyProtection_Command_SpaceSeparationLines))
            {
                p.PreventSpaceSeparationLines = newValue;
                p.RefreshProperty(nameof(p.PreventSpaceSeparationLines));
            }
        }
        
        /// <summary>
        /// Spreads a click across a multi-selection. If the clicked row is in SelectedOptionList,
        /// every other selected row gets the same flag and check state; otherwise nothing else
        /// changes. Example: rows A, B and C are selected and B goes from unchecked to checked, so
        /// A and C become checked and their flags true, whatever their earlier state.
        /// </summary>
        private void SetAllSelectedItems(DisplayObjectWithPayload clickedItem, bool newValue)
        {
            if (SelectedOptionList != null)
            {
                var found = false;
                foreach (var selectedOption in SelectedOptionList)
                {
                    // Both sides are typed object here, so == tests reference identity, not equal
                    // content.
                    if (selectedOption == clickedItem)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    foreach (var selectedOption in SelectedOptionList)
                    {
                        //We've already set the value for the clicked item
                        if (selectedOption != clickedItem)
                        {
                            if (selectedOption is DisplayObjectWithPayload displayObject)
                            {
                                SetRelevantDisplayObjectValue(displayObject, newValue);
                                // The clicked row was already toggled in ItemSelected, so only the
                                // other rows need IsChecked set directly to keep the view in step
                                // with their flags.
                                displayObject.IsChecked = newValue;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds one row per element type in a fixed order, each checked from its Prevent flag,
        /// with a null flag shown as unchecked. It reads CopyProtectionElementSelection without a
        /// null check, so the wrapped setting needs a selection before the view model is
        /// constructed.
        /// </summary>
        private void PopulateOptionList()
        {
            var list = new List<DisplayObjectWithPayload>();

            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_AreaBoundaryLine,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventAreaBoundaryLine ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_CADImports,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventCADImports ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_CADLinks,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventCADLinks ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_Grids,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventGrids ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_ElementsFromLinks,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventElementFromLinks ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_InPlaceFamilies,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventInPlaceFamilies ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_Levels,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventLevels ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_RvtLinks,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventRvtLinks ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_Rooms,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventRooms ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_RoomSeparationLines,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventRoomSeparationLines ?? false
            });
            list.Add(new DisplayObjectWithPayload
            {
                Caption = Soap.Properties.Resources.CopyProtection_Command_SpaceSeparationLines,
                IsChecked = CopyProtectionSetting.CopyProtectionElementSelection.PreventSpaceSeparationLines ?? false
            });
            
            // ToList gives OptionList a new list instance, so the setter's Equals check sees a
            // change and raises the notification.
            OptionList = list.ToList();
        }
        
        /// <summary>
        /// Keys are the enum's integer values, so a chosen key has the same integer form as
        /// ProtectionMode; the values are localized labels. Dictionary.Add throws on a duplicate
        /// key, so each mode can appear only once.
        /// </summary>
        private void GetModeTypeList()
        {
            var interventionModeTypeSelection = new Dictionary<int, string>();
            
            interventionModeTypeSelection.Add((int) InterventionModeType.Monitor, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor);
            interventionModeTypeSelection.Add((int) InterventionModeType.Guide, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide);
            interventionModeTypeSelection.Add((int) InterventionModeType.Prevent, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent);
            
            ModeTypeList = interventionModeTypeSelection;
        }
        
        /// <summary>
        /// Copies the setting into the dialog's input object. ModeType unwraps ProtectionMode with
        /// Value, so this throws when no mode is set.
        /// </summary>
        private void PopulatePostableCommandSettingProperties(PostableCommandSettings selectedCommandSetting)
        {
            selectedCommandSetting.ReqComment = CopyProtectionSetting.ReqComment;
            selectedCommandSetting.SendEmail = CopyProtectionSetting.SendEmail;
            selectedCommandSetting.Message = CopyProtectionSetting.Message;
            selectedCommandSetting.MessageRtf = CopyProtectionSetting.MessageRtf;
            selectedCommandSetting.Mode = CopyProtectionSetting.ProtectionMode;
            selectedCommandSetting.ModeType = (InterventionModeType) CopyProtectionSetting.ProtectionMode.Value;
            selectedCommandSetting.RTFReference = CopyProtectionSetting.RTFReference;
            selectedCommandSetting.CommandInterventionMessage = commandInterventionMessage;
        }
        
        /// <summary>
        /// Opens the message editor modally over the associated window, or with a null parent when
        /// no window is associated.
        /// </summary>
        private void OpenMessage()
        {
            var selectedCommandSetting = new PostableCommandSettings();
            PopulatePostableCommandSettingProperties(selectedCommandSetting);

            var view = new PostableCommandMessageView(AssociatedWindow?.GetWindow());
            var vm = PostableCommandMessageViewModel.Create(selectedCommandSetting);
            view.DataContext = vm;
            vm.AssociatedWindow = view;

            // On accept, the plain and RTF texts are copied back only when they differ, and the
            // RTF reference is always taken from the dialog.
            if (view.ShowDialog() == true)
            {
                if (!string.Equals(CopyProtectionSetting.Message, vm.MessageText))
                {
                    CopyProtectionSetting.Message = vm.MessageText;
                }

                if (!string.Equals(CopyProtectionSetting.MessageRtf, vm.MessageTextRtf))
                {
                    CopyProtectionSetting.MessageRtf = vm.MessageTextRtf;
                }

                CopyProtectionSetting.RTFReference = vm.RTFReference;
            }
            else
            {
                // On cancel, edits are dropped, but DownloadedRTF from the dialog is kept when the
                // setting has no RTF of its own. An empty message then gets content, and an
                // existing one is never overwritten.
                if (string.IsNullOrWhiteSpace(CopyProtectionSetting.MessageRtf) && !string.IsNullOrWhiteSpace(vm.DownloadedRTF))
                {
                    CopyProtectionSetting.MessageRtf = vm.DownloadedRTF;
                }
            }
        }
    }
}
