/*
 * Drives the dialog in which the user settles a difference between a property in the project and
 * its counterpart in the cloud by choosing which side is the source. The primary item and the
 * selected counterpart are placed on the project or cloud side by the primary item's
 * IsCloudProperty flag, and IsUseCloud picks which side wins. Reading DifferenceCaption checks the
 * source name through the sync data provider and, as a side effect, updates
 * IsANonRenameMappingCase and SaveRenameMapping, which later feed GetSyncOptions. On confirm, the
 * options go either to a supplied process action on a dispatcher or back to the caller of
 * ShowDialogAndGetSyncOptions. Setters raise change notifications for the computed properties that
 * read them.
 */
using System;
using System.Linq;
using System.Windows;
using Soap.License;
using Soap.Model;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.Windows;
using Soap.GuardianPropertyContract;
using Soap.Models.Enums;
using UIFramework;
using Soap.NewDocLoader.Entity;


namespace Soap.GuardianProperties
{
    public class SyncDifferenceResolutionDialogViewModel : ViewModelBase
    {
        private ISyncDataProvider _syncDataProvider;
        private IPropertyItem _primaryPropertyItem;
        private SelectableItem<IPropertyItem> _counterpartItem;
        /// <summary>
        /// Starts true, so a new dialog proposes the cloud item as the source.
        /// </summary>
        private bool _isUseCloud = true;
        /// <summary>
        /// Cached results of the name checks in the primary and secondary documents; null means not
        /// yet asked, an empty string means the provider returned no message.
        /// </summary>
        private string _primarySelectionValidationCode;
        private string _secondarySelectionValidationCode;
        private bool _renameToSameAsExisting;
        /// <summary>
        /// Defaults to keeping the rename as a saved mapping; DifferenceCaption can clear it when
        /// mapping configs are locked for the current project admin, and nothing in this view model
        /// sets it back to true.
        /// </summary>
        private bool _saveRenameMapping = true;
        private bool _isANonRenameMappingCase;
        private bool _isAdminLoggedIn;
        public ActionRelayCommand ProceedWithActionCommand { get; }

        public ISyncDataProvider SyncDataProvider
        {
            get
            {
                return _syncDataProvider;
            }
            set
            {
                if (Equals(_syncDataProvider, value))
                {
                    return;
                }

                _syncDataProvider = value;
                // Captions depend on the provider because the name validation behind
                // DifferenceCaption goes through it.
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.SyncDataProvider);
            }
        }

        public IPropertyItem PrimaryPropertyItem
        {
            get
            {
                return _primaryPropertyItem;
            }
            set
            {
                if (Equals(_primaryPropertyItem, value))
                {
                    return;
                }

                _primaryPropertyItem = value;
                // Changing the primary item can swap which side counts as project or cloud, so the
                // side, name, link and enablement properties are re-announced.
                OnPropertyChanged(() => this.IsPrimaryCloudProperty);
                OnPropertyChanged(() => this.InProjectPropertyItem);
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.InCloudPropertyItem);
                OnPropertyChanged(() => this.IsNameSame);
                OnPropertyChanged(() => this.IsAddToMappingRuleAllowed);
                OnPropertyChanged(() => this.IsContentSame);
                OnPropertyChanged(() => this.AreTheseAlreadyLinkedToEachOther);
                OnPropertyChanged(() => this.IsShowCompareLink);
                OnPropertyChanged(() => this.EnableProcessedWithAction);
                OnPropertyChanged(() => this.IsSelectionValid);
                OnPropertyChanged(() => this.PrimaryPropertyItem);

                RefreshProperty(nameof(PrimaryPropertyItem));
            }
        }

        private bool IsPrimaryCloudProperty
        {
            get
            {
                return PrimaryPropertyItem?.IsCloudProperty ?? false;
            }
        }

        public IPropertyItem InProjectPropertyItem
        {
            get
            {
                // When the primary item is a cloud item the selected counterpart is the project
                // one, and vice versa; a null primary counts as a project item.
                return IsPrimaryCloudProperty ? CounterpartItem.Item : PrimaryPropertyItem;
            }
        }

        public IPropertyItem InCloudPropertyItem
        {
            get
            {
                return IsPrimaryCloudProperty ? PrimaryPropertyItem : CounterpartItem.Item;
            }
        }

        public SelectableItem<IPropertyItem> CounterpartItem
        {
            get
            {
                return _counterpartItem;
            }
            set
            {
                if (Equals(_counterpartItem, value))
                {
                    return;
                }

                _counterpartItem = value;
                OnPropertyChanged(() => this.InProjectPropertyItem);
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.InCloudPropertyItem);
                OnPropertyChanged(() => this.IsNameSame);
                OnPropertyChanged(() => this.IsAddToMappingRuleAllowed);
                OnPropertyChanged(() => this.IsContentSame);
                OnPropertyChanged(() => this.AreTheseAlreadyLinkedToEachOther);
                OnPropertyChanged(() => this.CounterpartItem);

                RefreshProperty(nameof(CounterpartItem));
            }
        }

        public bool IsUseCloud
        {
            get
            {
                return _isUseCloud;
            }
            set
            {
                if (_isUseCloud == value)
                {
                    return;
                }

                _isUseCloud = value;
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.EnableProcessedWithAction);
                OnPropertyChanged(() => this.IsSelectionValid);
                OnPropertyChanged(() => this.IsUseCloud);

                RefreshProperty(nameof(IsSelectionValid));
                RefreshProperty(nameof(IsUseCloud));
            }
        }

        public string ProjectPropertyDifferenceOrMatchCaption
        {
            get
            {
                // The difference text is shown beside the side that will change: the project side
                // when the cloud is the source, and the cloud side otherwise, with the other
                // caption left empty.
                if (!IsUseCloud)
                {
                    return string.Empty;
                }

                return this.DifferenceCaption;
            }
        }

        public string CloudPropertyDifferenceOrMatchCaption
        {
            get
            {
                if (IsUseCloud)
                {
                    return string.Empty;
                }

                return this.DifferenceCaption;
            }
        }

        public bool IsNameSame
        {
            get
            {
                // Names are compared ordinally and case-sensitively; a null primary item makes the
                // names count as different.
                return this.PrimaryPropertyItem != null && string.Equals(PrimaryPropertyItem.Name, CounterpartItem.Item.Name);
            }
        }

        private bool IsContentSame
        {
            get
            {
                // Content is treated as the same exactly when the counterpart entry is marked
                // selected.
                return this.PrimaryPropertyItem != null && this.CounterpartItem.IsSelected;
            }
        }

        public bool AreTheseAlreadyLinkedToEachOther
        {
            get
            {
                if (this.PrimaryPropertyItem != null)
                {
                    // True when the counterpart already recorded on the primary item has the same
                    // concrete element id as the counterpart selected in this dialog.
                    return PrimaryPropertyItem?.CounterpartSyncableItem?.UniversalPropertyInfo?.ElementIdWrapper.GetConcreteId() == CounterpartItem.Item.UniversalPropertyInfo.ElementIdWrapper.GetConcreteId();
                }
                return false;
            }
        }

        public bool SaveRenameMapping
        {
            get
            {
                return _saveRenameMapping;
            }
            set
            {
                if (_saveRenameMapping == value)
                {
                    return;
                }

                _saveRenameMapping = value;
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.SaveRenameMapping);
            }
        }

        /// <summary>
        /// Set by DifferenceCaption when the names differ and the name check returned a non-empty
        /// message; it switches the button to Review Changes and sets ShowReviewChanges in the
        /// options.
        /// </summary>
        public bool IsANonRenameMappingCase
        {
            get
            {
                return _isANonRenameMappingCase;
            }
            set
            {
                if (_isANonRenameMappingCase == value)
                {
                    return;
                }

                _isANonRenameMappingCase = value;
                OnPropertyChanged(() => this.PrimaryActionCaption);
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.IsANonRenameMappingCase);
            }
        }

        public bool IsAdminLoggedIn
        {
            get
            {
                return _isAdminLoggedIn;
            }
            // The setter is private; the value is fixed in the constructor from the license info.
            private set
            {
                if (_isAdminLoggedIn == value)
                {
                    return;
                }

                _isAdminLoggedIn = value;
                OnPropertyChanged(() => this.IsAddToMappingRuleAllowed);
                OnPropertyChanged(() => this.IsAdminLoggedIn);
            }
        }

        public bool IsAddToMappingRuleAllowed
        {
            get
            {
                // Adding a mapping rule is offered only when the names differ and an admin or
                // project admin is logged in.
                return !IsNameSame && IsAdminLoggedIn;
            }
        }

        public string PrimaryActionCaption
        {
            get
            {
                if (IsANonRenameMappingCase)
                {
                    return Properties.Resources.Common_ReviewChanges;
                }

                return Properties.Resources.Common_Ok;
            }
        }

        public bool IsShowCompareLink
        {
            get
            {
                return GlobalSync.DoesPropertyTypeHaveCompareDialog(this.PrimaryPropertyItem?.PropertyType);
            }
        }

        /// <summary>
        /// Reading this caption is not side-effect free: it runs the cached name check, sets
        /// IsANonRenameMappingCase and may clear SaveRenameMapping before choosing the text.
        /// </summary>
        public string DifferenceCaption
        {
            get
            {
                // Source is the winning side and target the side that changes. Example: a project
                // primary named Wall A with a cloud counterpart named Wall B and IsUseCloud true
                // gives source Wall B and target Wall A.
                var sourcePropertyItem = IsUseCloud ? InCloudPropertyItem : InProjectPropertyItem;
                var targetPropertyItem = !IsUseCloud ? InCloudPropertyItem : InProjectPropertyItem;
                string sourcePropertyName = sourcePropertyItem.Name;
                string destinationPropertyName = targetPropertyItem.Name;
                string doesNameExistMessage = ValidateForSameName(sourcePropertyName);
                IsANonRenameMappingCase = !IsNameSame && !string.IsNullOrEmpty(doesNameExistMessage);
                // Once SaveRenameMapping is false this stays false; while true it turns false when
                // the project item's mapping set reports configs locked for the current project
                // admin, and a missing GPM or mapping set leaves it unchanged.
                SaveRenameMapping = SaveRenameMapping && !(InProjectPropertyItem?.GPM?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin() ?? false);
                RefreshProperty(nameof(IsANonRenameMappingCase));
                // Branch order matters: a name clash wins over the rename cases. Continuing the
                // example, if the check for Wall B comes back empty and the counterpart is not
                // selected, names and content both differ and the rename-and-edit text is
                // formatted with Wall A then Wall B.
                if (IsANonRenameMappingCase)
                {
                    string message = IsUseCloud ? Properties.Resources.RenameView_ExistingPropertyMessage_inProject : Properties.Resources.RenameView_ExistingPropertyMessage_inCloud;

                    return string.Format(message, sourcePropertyName, destinationPropertyName);
                }
                else if (!IsNameSame && !IsContentSame)
                {
                    return string.Format(Properties.Resources.SyncDifference_RenameAndEdit, destinationPropertyName, sourcePropertyName);
                }
                else if (!IsNameSame)
                {
                    return string.Format(Properties.Resources.SyncDifference_Rename, destinationPropertyName, sourcePropertyName);
                }
                else if (!IsContentSame)
                {
                    return Properties.Resources.SyncDifference_Edit;
                }
                // Same name and selected counterpart: nothing to describe.
                return string.Empty;
            }
        }

        public SyncDifferenceResolutionDialogViewModel(IPropertyItem primaryPropertyItem, SelectableItem<IPropertyItem> counterpartItem, ISyncDataProvider syncDataProvider, Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction)
        {
            SyncDataProvider = syncDataProvider;
            // IsUseCloud is already true by default, so this assignment raises no notifications.
            IsUseCloud = true;
            PrimaryPropertyItem = primaryPropertyItem;
            CounterpartItem = counterpartItem;
            ProcessAction = processAction;
            // Either a full admin or a project admin counts as logged in; missing license info
            // counts as neither.
            IsAdminLoggedIn = (Soap.Revit.Applications.SoapApplication.LicenseInfo?.IsAdminLogged == true || Soap.Revit.Applications.SoapApplication.LicenseInfo?.IsProjectAdminLogged == true);
            ProceedWithActionCommand = new ActionRelayCommand(ProcessWithAction);
        }

        private bool EnableProcessedWithAction
        {
            get
            {
                // With the cloud as source nothing blocks proceeding; with the project as source
                // the primary item needs a valid name, and for a RevitEntity every non-null
                // associated property that is not a built-in category item must have one too.
                if (!IsUseCloud)
                {
                    var primaryEnable = PrimaryPropertyItem?.HasValidPropertyName == true;
                    if (primaryEnable)
                    {
                        var primaryEntity = PrimaryPropertyItem as RevitEntity;
                        primaryEntity?.HasValidAssociatedPropertiesForSync(false);
                        if (primaryEntity?.AssociatedProperties?.Any(x => x != null && !x.HasValidPropertyName && !x.IsBuiltInCategotyItem) == true)
                        {
                            primaryEnable = false;
                        }
                    }

                    return primaryEnable;
                }

                return true;
            }
        }

        public bool IsSelectionValid
        {
            get
            {
                return EnableProcessedWithAction;
            }
        }

        private string ValidateForCheckedout()
        {
            if (!IsUseCloud)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Checks the source name in the document holding the target side: with a project primary
        /// and the cloud as source the primary document is asked, and each of the two conditions
        /// flipping swaps the document, so flipping both returns to the primary one.
        /// </summary>
        private string ValidateForSameName(string effectivePropertyName)
        {
            if (!this.IsPrimaryCloudProperty)
            {
                if (this.IsUseCloud)
                {
                    ValidatePrimarySelection(effectivePropertyName);
                    return PrimarySelectionValidationCode;
                }
                else
                {
                    ValidateSecondarySelection(effectivePropertyName);
                    return SecondarySelectionValidationCode;
                }
            }
            else
            {
                if (this.IsUseCloud)
                {
                    ValidateSecondarySelection(effectivePropertyName);
                    return SecondarySelectionValidationCode;
                }
                else
                {
                    ValidatePrimarySelection(effectivePropertyName);
                    return PrimarySelectionValidationCode;
                }
            }
        }

        private string PrimarySelectionValidationCode
        {
            get
            {
                return _primarySelectionValidationCode;
            }
            // Values that differ only in letter case count as equal and raise no notification.
            set
            {
                if (string.Equals(_primarySelectionValidationCode, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _primarySelectionValidationCode = value;
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.PrimarySelectionValidationCode);
            }
        }

        private string SecondarySelectionValidationCode
        {
            get
            {
                return _secondarySelectionValidationCode;
            }
            set
            {
                if (string.Equals(_secondarySelectionValidationCode, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _secondarySelectionValidationCode = value;
                OnPropertyChanged(() => this.DifferenceCaption);
                OnPropertyChanged(() => this.ProjectPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.CloudPropertyDifferenceOrMatchCaption);
                OnPropertyChanged(() => this.SecondarySelectionValidationCode);
            }
        }

        private void ValidatePrimarySelection(string effectivePropertyName)
        {
            // Asks the provider only once per view model; later calls reuse the cached code even
            // if the name passed in has changed.
            if (this.PrimarySelectionValidationCode == null)
            {
                var validationMessage = this.SyncDataProvider.ValidateNewPropertyNameInPrimaryDocument(this.PrimaryPropertyItem.PropertyType.Value, effectivePropertyName, this.PrimaryPropertyItem.UPI.ElementIdWrapper);
                // A null reply is stored as an empty string so the provider is not asked again and
                // the caption logic reads it as no clash.
                this.PrimarySelectionValidationCode = validationMessage ?? string.Empty;
            }
        }

        private void ValidateSecondarySelection(string effectivePropertyName)
        {
            if (this.SecondarySelectionValidationCode == null)
            {
                // Takes the property type from the primary item and the element id from the
                // counterpart.
                var validationMessage = this.SyncDataProvider.ValidateNewPropertyNameInSecondaryDocument(this.PrimaryPropertyItem.PropertyType.Value, effectivePropertyName, CounterpartItem.Item.UPI.ElementIdWrapper);
                this.SecondarySelectionValidationCode = validationMessage ?? string.Empty;
            }
        }

        /// <summary>
        /// Maps the two known codes to localized messages; any other code, null or empty input
        /// yields null.
        /// </summary>
        private string GetValidationMessageFromCode(string validationCode)
        {
            if (!string.IsNullOrEmpty(validationCode))
            {
                if (string.Equals(validationCode, "NAMEEXISTS"))
                {
                    return Properties.Resources.GuardianSync_PropertyNameExists;
                }
                else if (string.Equals(validationCode, "CHECKEDOUT"))
                {
                    return Properties.Resources.GuardianSync_PropertyCheckedOut;
                }
            }

            return null;
        }

        private string _validationMessage;

        public string ValidationMessage
        {
            get
            {
                return _validationMessage;
            }
            set
            {
                if (string.Equals(_validationMessage, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _validationMessage = value;
                OnPropertyChanged(() => this.ValidationMessage);
            }
        }

        /// <summary>
        /// Optional callback receiving a tuple of a property unit (passed as null here), the sync
        /// options and the counterpart item, plus the dialog window.
        /// </summary>
        private Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> _processAction;

        public Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> ProcessAction
        {
            get
            {
                return _processAction;
            }
            set
            {
                if (Equals(_processAction, value))
                {
                    return;
                }

                _processAction = value;
                OnPropertyChanged(() => this.ProcessAction);
            }
        }

        private void ProcessWithAction()
        {
            if (ProcessAction != null)
            {
                var syncOptions = GetSyncOptions();
                // Runs the callback synchronously on the dialog window's dispatcher when the
                // window exists, otherwise on the provider's dispatcher.
                var dispatcher = SyncDataProvider.Dispatcher;
                if (AssociatedWindow?.GetWindow() != null)
                {
                    dispatcher = AssociatedWindow?.GetWindow().Dispatcher;
                }
                dispatcher.Invoke(ProcessAction, new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(null, syncOptions, CounterpartItem.Item), AssociatedWindow.GetWindow());
                // DialogResult is set false after the callback has handled the options, so
                // ShowDialogAndGetSyncOptions returns null on this path; the options reach the
                // caller only through the callback.
                DialogResult = false;
                AssociatedWindow?.GetWindow()?.Close();
            }
            else
            {
                ConfirmDialog();
            }
        }

        public PropertySyncOptions GetSyncOptions()
        {
            var propertySyncOptions = new PropertySyncOptions()
            {
                LinkProperties = true,
                ArePrimaryAndToSyncIdentical = false
            };

            // TakePrimary is true exactly when IsUseCloud matches IsPrimaryCloudProperty, and
            // TakeSecondary is its opposite. Example: a project primary with the cloud as source
            // gives TakePrimary false and TakeSecondary true, so the cloud counterpart wins.
            if (this.IsUseCloud)
            {
                propertySyncOptions.TakePrimary = this.IsPrimaryCloudProperty;
                propertySyncOptions.TakeSecondary = !propertySyncOptions.TakePrimary;
            }
            else
            {
                propertySyncOptions.TakePrimary = !this.IsPrimaryCloudProperty;
                propertySyncOptions.TakeSecondary = !propertySyncOptions.TakePrimary;
            }

            // RenameAsOneTimeMapping is only set when the names differ; with equal names it keeps
            // whatever PropertySyncOptions starts with.
            if (!IsNameSame)
            {
                propertySyncOptions.RenameAsOneTimeMapping = !SaveRenameMapping;
            }

            propertySyncOptions.ShowReviewChanges = IsANonRenameMappingCase;

            // ModifyContent and ModifyName are only ever switched on here, never off, so an
            // unchanged aspect keeps the default of a new options object.
            if (!this.IsContentSame)
            {
                propertySyncOptions.ModifyContent = true;
            }

            if (!this.IsNameSame)
            {
                propertySyncOptions.ModifyName = true;
            }

            return propertySyncOptions;
        }

        /// <summary>
        /// Shows the dialog modally under the owner window and returns sync options only if the
        /// view model's DialogResult is true after it closes, otherwise null; with a process action
        /// the options are handled inside the dialog instead.
        /// </summary>
        public static PropertySyncOptions ShowDialogAndGetSyncOptions(
            IPropertyItem primaryPropertyItem, 
            SelectableItem<IPropertyItem> counterpartItem, 
            ISyncDataProvider syncDataProvider, 
            Window ownerWindow,
            Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction = null)
        {
            var viewModel = new SyncDifferenceResolutionDialogViewModel(primaryPropertyItem, counterpartItem, syncDataProvider, processAction);
            var view = new SyncDifferenceResolutionDialogView(ownerWindow);
            viewModel.AssociatedWindow = view;
            view.DataContext = viewModel;
            view.ShowDialog();
            // The DataContext is cleared after the window closes, then the options are read from
            // the still-live view model.
            view.DataContext = null;
            PropertySyncOptions syncOptions = null;
            if (viewModel.DialogResult)
            {
                syncOptions = viewModel.GetSyncOptions();
            }
            return syncOptions;
        }
    }
}
