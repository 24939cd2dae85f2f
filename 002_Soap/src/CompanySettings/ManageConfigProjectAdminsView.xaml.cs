/*
 * A confirm-only dialog window and a view model that holds the project administrators of one
 * configuration, a lock flag and a window title. The view model copies the admin list it is given
 * and builds its title from a resource format and the configuration name. Each property raises a
 * change notification only when its value really changes.
 */
using Soap.Behaviors;
using Soap.CustomControls;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for ManageConfigProjectAdminsView.xaml
    /// </summary>
    public partial class ManageConfigProjectAdminsView : SoapWindow
    {
        #region Constructors
        /// <summary>
        /// The parent window is passed on to the base window; the two flags are passed as they
        /// stand.
        /// </summary>
        public ManageConfigProjectAdminsView(Window parentWindow) : base(true, parentWindow, false)
        {
            InitializeComponent();
        }
        #endregion

        #region Control Actions
        /// <summary>
        /// Triggers when the OK button is clicked
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult tells the code that opened the window with ShowDialog that the
            // user confirmed.
            this.DialogResult = true;
            this.Close();
        }
        private void ManageConfigProjectAdminsControl_ConfigProjectAdminsChanged(object sender, EventArgs e)
        {
        }
        #endregion
    }

    public class ManageConfigProjectAdminsViewModel : MVVM.ViewModelBase
    {
        #region Properties
        public IList<Models.ProjectAdministrator> ConfigProjectAdmins
        {
            get { return configProjectAdmins; }
            set
            {
                // For a List this is a reference comparison, so assigning a new list with the same
                // items still raises the notification.
                if (object.Equals(configProjectAdmins, value)) return;
                configProjectAdmins = value;
                OnPropertyChanged(nameof(ConfigProjectAdmins));
            }
        }
        public bool IsConfigLockForProjectAdmins
        {
            get { return isConfigLockForProjectAdmins; }
            set
            {
                if (isConfigLockForProjectAdmins == value)
                {
                    return;
                }
                isConfigLockForProjectAdmins = value;
                OnPropertyChanged(nameof(IsConfigLockForProjectAdmins));
            }
        }
        public string WindowTitle
        {
            get { return windowTitle; }
            set
            {
                // The ordinal comparison treats two nulls as equal and is case-sensitive, so a
                // change in case alone still raises the notification.
                if (string.Equals(windowTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                windowTitle = value;
                OnPropertyChanged(nameof(WindowTitle));
            }
        }
        #endregion

        #region Methods
        public ManageConfigProjectAdminsViewModel(IList<Models.ProjectAdministrator> configProjectAdmins, string configName, bool isConfigLockForProjectAdmins, bool isMappingConfig = false)
        {
            // A null list becomes an empty one, so consumers never see null.
            if (configProjectAdmins == null)
            {
                ConfigProjectAdmins = new List<Models.ProjectAdministrator>();
            }
            else
            {
                // ToList makes a new list, so adding or removing admins here leaves the caller's
                // list unchanged, though the admin objects are shared.
                ConfigProjectAdmins = configProjectAdmins.ToList();
            }

            // The flag picks one of two resource formats; configName fills its placeholder.
            if (!isMappingConfig)
            {
                WindowTitle = string.Format(Properties.Resources.ManageConfigProjectAdminsView_Title, configName);
            }
            else
            {
                WindowTitle = string.Format(Properties.Resources.ManageMappingConfigProjectAdminsView_Title, configName);
            }
            // The field starts false, so the notification is raised only when true is passed.
            IsConfigLockForProjectAdmins = isConfigLockForProjectAdmins;
        }
        #endregion

        #region Private Fields
        private IList<Models.ProjectAdministrator> configProjectAdmins;
        private bool isConfigLockForProjectAdmins;
        private string windowTitle;
        #endregion
    }
}
