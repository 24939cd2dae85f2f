/*
 * Shows and edits the project administrators assigned to a configuration, held as a list of
 * email-and-date models in the ConfigProjectAdmins dependency property. A cached list of AdminInfo
 * entries is built from those models by matching emails against the company's non-deleted project
 * admins from the license info. ConfigAdmins filters that cache by deletion flag and search text
 * for display. The add command opens a dialog and appends its picks to both lists, and the delete
 * command flags and removes selected entries from both. Both lists are changed in place, so each
 * edit raises PropertyChanged by hand and then ConfigProjectAdminsChanged for the owner.
 */
using Soap.CompanySettings;
using Soap.License;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Properties;
using Soap.Utils;
using PropertyChanged;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for ManageConfigProjectAdminsControl.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class ManageConfigProjectAdminsControl : UserControl, INotifyPropertyChanged
    {
        #region ProjectAdmins

        /// <summary>
        /// Bindings write this property through SetValue rather than the CLR setter, so the change
        /// callback, not the setter, is what resets the cached AdminInfo list when a new list
        /// arrives.
        /// </summary>
        public static readonly DependencyProperty ConfigProjectAdminsProperty =
         DependencyProperty.Register("ConfigProjectAdmins", typeof(List<Models.ProjectAdministrator>), typeof(ManageConfigProjectAdminsControl),
             new PropertyMetadata(default(List<Models.ProjectAdministrator>), ConfigProjectAdminsPropertyChangedCallback));

        private AdminInfo _selectedAdminInfo;
        private IList _selectedAdminInfoList;
        /// <summary>
        /// Lazy cache derived from ConfigProjectAdmins; null means it is rebuilt on the next read
        /// of ConfigProjectAdminInfoList.
        /// </summary>
        private List<AdminInfo> configProjectAdminInfoList;

        public List<AdminInfo> ConfigProjectAdminInfoList
        {
            get
            {
                // Rebuilds only after the cache was cleared. A model whose email has no match
                // among the company's active project admins is left out, so the cache can be
                // shorter than ConfigProjectAdmins.
                if (configProjectAdminInfoList == null)
                {
                    configProjectAdminInfoList = new List<AdminInfo>();
                    if (ConfigProjectAdmins != null)
                    {
                        var allBackendlessAdmins = AllBackendlessProjectAdminsOfCompany;

                        foreach (var projectAdmin in ConfigProjectAdmins)
                        {
                            //Add to the Config Admins
                            if (allBackendlessAdmins?.Any(x => string.Equals(x.Email, projectAdmin.Email)) == true)
                            {
                                // string.Equals here is ordinal and case-sensitive, so emails that
                                // differ only in case do not match.
                                configProjectAdminInfoList.Add(AdminInfo.Create(allBackendlessAdmins.FirstOrDefault(x => string.Equals(x.Email, projectAdmin.Email)), projectAdmin.DateAdded.Value));
                            }
                        }
                    }
                }

                return configProjectAdminInfoList;
            }
        }

        [AlsoNotifyFor(nameof(ConfigAdmins))]
        public List<Models.ProjectAdministrator> ConfigProjectAdmins
        {
            get { return (List<Models.ProjectAdministrator>)GetValue(ConfigProjectAdminsProperty); }
            set
            {
                // Equality here is by reference, so assigning the same list instance is ignored
                // and in-place edits never reach the change callback.
                if (Equals(ConfigProjectAdmins, value))
                {
                    return;
                }

                SetValue(ConfigProjectAdminsProperty, value);
            }
        }

        /// <summary>
        /// Runs for every new value, including values set by bindings. Clearing the cache and
        /// notifying both the cache and the filtered view makes the next read rebuild from the new
        /// models.
        /// </summary>
        private static void ConfigProjectAdminsPropertyChangedCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is ManageConfigProjectAdminsControl control)
            {
                control.configProjectAdminInfoList = null;
                control.RefreshProperty(nameof(control.ConfigProjectAdminInfoList));
                control.RefreshProperty(nameof(control.ConfigAdmins));
            }
        }

        public AdminInfo SelectedAdminInfo
        {
            get { return _selectedAdminInfo; }
            set
            {
                if (Equals(_selectedAdminInfo, value))
                    return;

                _selectedAdminInfo = value;

                RefreshProperty(nameof(SelectedAdminInfo));
            }
        }

        public IList SelectedAdminInfoList
        {
            get { return _selectedAdminInfoList; }
            set
            {
                if (Equals(_selectedAdminInfoList, value)) return;

                _selectedAdminInfoList = value;

                RefreshProperty(nameof(SelectedAdminInfoList));
            }
        }

        /// <summary>
        /// Casts each selected item with as, so an item that is not an AdminInfo comes through as
        /// null; yields nothing when no selection list is set.
        /// </summary>
        public IEnumerable<AdminInfo> SelectedSelectedAdmins
        {
            get
            {
                if (SelectedAdminInfoList != null)
                {
                    foreach (Object item in SelectedAdminInfoList)
                    {
                        yield return item as AdminInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Re-evaluated on every read from the current license info. It is null when the license
        /// info or its admin list is missing; a null IsProjectAdmin counts as not an admin and a
        /// null IsDeleted as not deleted.
        /// </summary>
        public IEnumerable<Models.BackendlessAdminInfo> AllBackendlessProjectAdminsOfCompany =>
            SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.Where(x => x.IsProjectAdmin == true && x.IsDeleted != true);

        public ActionRelayCommand AddBackendlessAdminToConfigCommand { get; }

        public event EventHandler ConfigProjectAdminsChanged;
        public ActionRelayCommand DeleteConfigAdminCommand { get; }

        public string AddConfigAdminButtonTooltip
        {
            get
            {
                int? configAdminCount = this.ConfigAdmins?.Count();
                int? allProjectAdminsCount = AllBackendlessProjectAdminsOfCompany?.Count();

                // With 2 configured and 5 company admins this returns an empty tooltip. At 5 of 5,
                // or when either count is null, the lifted comparison is false and the resource
                // text is shown.
                return configAdminCount < allProjectAdminsCount ? string.Empty : Soap.Properties.Resources.AddProjectConfigAdministrator_AddButton_Tooltip;
            }
        }

        public ManageConfigProjectAdminsControl()
        {
            // Adding is allowed only while unlocked and while fewer admins are configured than the
            // company has.
            AddBackendlessAdminToConfigCommand = new ActionRelayCommand(AddBackendlessAdminToConfig, () =>
            {
                //Check if the admin access right is enabled if not opening for review
                if (!this.IsConfigLockForProjectAdmins)
                {
                    //Check that all available Backendless Admins is more than the Added config Administrators
                    if (this.ConfigAdmins != null)
                    {
                        int? configAdminCount = this.ConfigAdmins?.Count();
                        int? allProjectAdminsCount = AllBackendlessProjectAdminsOfCompany?.Count();

                        // If the company admin count is null the lifted comparison is false, so
                        // adding is disabled.
                        return configAdminCount < allProjectAdminsCount;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            });

            // Enablement looks at SelectedAdminInfo, while DeleteConfigAdmins acts on every item
            // in SelectedAdminInfoList.
            DeleteConfigAdminCommand = new ActionRelayCommand(DeleteConfigAdmins, () =>
            {
                return !this.IsConfigLockForProjectAdmins && this.SelectedAdminInfo != null;
            });

            // The view's buttons bind these commands, so they exist before its bindings are read.
            this.InitializeComponent();
        }

        public bool IsConfigLockForProjectAdmins
        {
            get { return (bool)GetValue(IsConfigLockForProjectAdminsProperty); }
            set
            {
                if (this.IsConfigLockForProjectAdmins == value)
                {
                    return;
                }
                SetValue(IsConfigLockForProjectAdminsProperty, value);
            }
        }

        public static readonly DependencyProperty IsConfigLockForProjectAdminsProperty =
         DependencyProperty.Register("IsConfigLockForProjectAdmins", typeof(bool), typeof(ManageConfigProjectAdminsControl), new PropertyMetadata(false));
        private string _searchText;

        [AlsoNotifyFor(nameof(ConfigAdmins))]
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Ordinal comparison skips redundant notifications when the same text is set
                // again.
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchText = value;
                RefreshProperty(nameof(SearchText));
                RefreshProperty(nameof(this.ConfigAdmins));
            }
        }

        public IEnumerable<AdminInfo> ConfigAdmins => SearchConfigInfo();

        /// <summary>
        /// Returns a deferred query, so each enumeration re-reads SearchText and IsDeleted and
        /// flagged entries drop out at once. A blank or whitespace-only search shows all
        /// non-deleted entries. Otherwise an entry matches if its email, first name or last name
        /// contains the text ignoring case.
        /// </summary>
        IEnumerable<AdminInfo> SearchConfigInfo()
        {
            if (!string.IsNullOrWhiteSpace(this.SearchText))
            {
                return this.ConfigProjectAdminInfoList?.Where(x => x.IsDeleted == false
                && (x.Email.StringContainsIgnoreCase(this.SearchText)
                || x.FirstName.StringContainsIgnoreCase(this.SearchText)
                || x.LastName.StringContainsIgnoreCase(this.SearchText)));
            }
            else
            {
                return this.ConfigProjectAdminInfoList?.Where(x => x.IsDeleted == false);
            }
        }

        void RaiseConfigProjectAdminsChangedEvent()
        {
            ConfigProjectAdminsChanged?.Invoke(this, new EventArgs());
        }


        /// <summary>
        /// Used as the owner passed to the add dialog.
        /// </summary>
        private Window GetHostWindow()
        {
            return this.FindParentOfType<Window>();
        }


        /// <summary>
        /// For each selected entry, flags it deleted, then removes entries with its email from the
        /// cache and from the model list. Notifications and the event fire even when nothing was
        /// selected.
        /// </summary>
        void DeleteConfigAdmins()
        {
            if (this.SelectedAdminInfoList != null)
            {
                foreach (var selectedAdminInfo in SelectedSelectedAdmins)
                {
                    //remove from admin info list
                    selectedAdminInfo.IsDeleted = true;

                    //Remove from Project Admins List
                    if (this.ConfigAdmins != null)
                    {
                        // ConfigAdmins is deferred and already excludes the entry flagged just
                        // above, so this lookup can only find another non-deleted entry with the
                        // same email.
                        var configAdminInfo = this.ConfigAdmins?.FirstOrDefault(x => x.Email == selectedAdminInfo.Email);
                        if (configAdminInfo != null)
                        {
                            this.ConfigProjectAdminInfoList.Remove(configAdminInfo);
                        }

                    }

                    // Removing from the model list in place bypasses SetValue, so the change
                    // callback does not run; the manual refresh below updates the view instead.
                    if (this.ConfigProjectAdmins != null)
                    {
                        //Model Data
                        var projectAdminModel = this.ConfigProjectAdmins?.FirstOrDefault(x => x.Email == selectedAdminInfo.Email);
                        if (projectAdminModel != null)
                        {
                            this.ConfigProjectAdmins.Remove(projectAdminModel);
                        }
                    }

                }

            }

            RefreshProperty(nameof(this.ConfigAdmins));
            RefreshProperty(nameof(AddConfigAdminButtonTooltip));

            RaiseConfigProjectAdminsChangedEvent();
        }


        /// <summary>
        /// Hands the dialog the company's project admins and the emails currently shown; nothing
        /// changes unless the dialog returns true.
        /// </summary>
        void AddBackendlessAdminToConfig()
        {
            var addAdministratorWindow = new AddProjectAdministratorView( GetHostWindow());

            var addAdministratorViewModel = new AddProjectAdministratorViewModel(this.AllBackendlessProjectAdminsOfCompany,
                this.ConfigAdmins?.Select(x => x.Email), true);

            addAdministratorWindow.DataContext = addAdministratorViewModel;
            addAdministratorViewModel.AssociatedWindow = addAdministratorWindow;

            if (addAdministratorWindow.ShowDialog() == true)
            {
                // If ConfigProjectAdmins is null, assigning a new list below goes through SetValue
                // and the callback clears this cache again. The next read of
                // ConfigProjectAdminInfoList then rebuilds it from the empty model list, so the
                // picks land in an empty list either way.
                if (this.configProjectAdminInfoList == null)
                {
                    this.configProjectAdminInfoList = new List<AdminInfo>();
                }
                // One UTC timestamp is shared by every admin added in this pass.
                var dateAdded = DateTime.UtcNow;

                if (ConfigProjectAdmins == null)
                {
                    ConfigProjectAdmins = new List<Models.ProjectAdministrator>();
                }

                foreach (var selectedItem in addAdministratorViewModel.SelectedBackendlessAdmins)
                {
                    var configProjectAdminInfo = AdminInfo.Create(selectedItem, dateAdded);

                    ConfigProjectAdminInfoList.Add(configProjectAdminInfo);
                    // The AdminInfo is appended unconditionally, but a model is added only when no
                    // model already has that email, so the model list keeps one entry per email.
                    if (!ConfigProjectAdmins.Any(x => x.Email == selectedItem.Email))
                    {
                        ConfigProjectAdmins.Add(Models.ProjectAdministrator.Create(configProjectAdminInfo.Email,
                            configProjectAdminInfo.DateAdded));

                    }
                }

                // Both lists were edited in place, so the view and tooltip are refreshed by hand
                // before owners are told through the event.
                RefreshProperty(nameof(this.ConfigAdmins));
                RefreshProperty(nameof(this.AddConfigAdminButtonTooltip));

                RaiseConfigProjectAdminsChangedEvent();
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given property.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for every public property found by reflection, making bindings
        /// re-read all of them; the cached list itself is not cleared.
        /// </summary>
        public void RefreshAllProperties()
        {
            var props = GetType().GetProperties();
            foreach (var prop in props)
            {
                RefreshProperty(prop.Name);
            }
        }
        #endregion
    }
}
