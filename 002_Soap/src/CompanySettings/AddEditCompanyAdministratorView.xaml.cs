/*
 * A dialog for adding or editing a company administrator. Its OK button runs the view model's
 * validate-and-process command and then closes the window with a true dialog result, but only if
 * the view model's CanProecess flag then reads true. The window also raises PropertyChanged for
 * one named property or for every public property.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Soap.Windows;


namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for AddEditCompanyAdministratorView.xaml
    /// </summary>
    public partial class AddEditCompanyAdministratorView : SoapWindow, INotifyPropertyChanged
    {
        #region Constructers
        public AddEditCompanyAdministratorView(Window parentWindow = null)
            : base(parentWindow)
        {
            InitializeComponent();
        }
        #endregion

        #region Properties Changed
        // used to notify Views when the Model has chaged...
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;

        public void RefreshProperty(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void RefreshAllProperties()
        {
            // GetType() gives the runtime type, so inherited public properties and those of any
            // derived type are raised too.
            foreach (var property in this.GetType().GetProperties())
            {
                RefreshProperty(property.Name);
            }
        }

        public AddEditCompanyAdministratorViewModel ViewModel
        {
            get
            {
                // This is null whenever DataContext is not this view model type.
                return DataContext as AddEditCompanyAdministratorViewModel;
            }
        }
        #endregion

        #region Events

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.ValidateAndProcessCommand != null && ViewModel.ValidateAndProcessCommand.CanExecute(null))
                ViewModel.ValidateAndProcessCommand.Execute(null);

            // The flag is read after the command has run, so it reflects that run's validation; if
            // it is false, the window stays open.
            if (ViewModel.CanProecess)
            {
                this.DialogResult = true;
                this.Close();
            }
        }
        #endregion
    }
}
