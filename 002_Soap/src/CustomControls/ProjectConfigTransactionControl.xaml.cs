using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Soap.CompanySettings;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.CustomControls
{
    /// <summary>
    /// Lists the transactions of a settings detail (a project's or a config's) and adds, edits,
    /// deletes and copies them to other configs.
    /// </summary>
    public partial class ProjectConfigTransactionControl : INotifyPropertyChanged
    {
        private ProjectTransaction selectedProjectTransaction;

        public static readonly DependencyProperty ProjectSettingsDetailProperty =
            DependencyProperty.Register("ProjectSettingsDetail",
                typeof(ProjectSettingsDetail),
                typeof(ProjectConfigTransactionControl),
                new PropertyMetadata(null, (source, e) => (source as ProjectConfigTransactionControl)?.RefreshProperty(nameof(ProjectTransactionList))));

        public static readonly DependencyProperty IsProjectConfigSettingsProperty =
            DependencyProperty.Register("IsProjectConfigSettings",
                typeof(bool),
                typeof(ProjectConfigTransactionControl),
                new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedProjectConfigProperty =
            DependencyProperty.Register("SelectedProjectConfig",
                typeof(ProjectConfig),
                typeof(ProjectConfigTransactionControl),
                new PropertyMetadata(null));

        public ProjectConfigTransactionControl()
        {
            InitializeComponent();
            AddTransactionCommand = new ActionRelayCommand(AddTransaction, () => ProjectSettingsDetail != null);
            EditTransactionCommand = new ActionRelayCommand(EditTransaction, () => SelectedProjectTransaction != null);
            DeleteTransactionCommand = new ActionRelayCommand(DeleteTransaction, () => SelectedProjectTransaction != null);
            EditInteractionModeCommand = new ActionRelayParameterCommand(EditInteractionMode);
            PropagateTransactionCommand = new ActionRelayCommand(PropagateTransaction, () => SelectedProjectTransaction != null);
        }

        public event EventHandler ProjectTransactionsChanged;

        public event EventHandler<PropagateProjectConfigSettingsEventArgs> PropagateProjectConfigTransactions;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public ActionRelayCommand AddTransactionCommand { get; }
        public ActionRelayCommand EditTransactionCommand { get; }
        public ActionRelayCommand DeleteTransactionCommand { get; }
        public ActionRelayParameterCommand EditInteractionModeCommand { get; }
        public ActionRelayCommand PropagateTransactionCommand { get; }

        public ProjectSettingsDetail ProjectSettingsDetail
        {
            get => (ProjectSettingsDetail)GetValue(ProjectSettingsDetailProperty);
            set => SetValue(ProjectSettingsDetailProperty, value);
        }

        /// <summary>
        /// Shows the copy to other configs; only the project configurations set it.
        /// </summary>
        public bool IsProjectConfigSettings
        {
            get => (bool)GetValue(IsProjectConfigSettingsProperty);
            set => SetValue(IsProjectConfigSettingsProperty, value);
        }

        public ProjectConfig SelectedProjectConfig
        {
            get => (ProjectConfig)GetValue(SelectedProjectConfigProperty);
            set => SetValue(SelectedProjectConfigProperty, value);
        }

        /// <summary>
        /// The transactions not marked deleted; the deleted ones stay in the detail until it is
        /// saved.
        /// </summary>
        public List<ProjectTransaction> ProjectTransactionList => ProjectSettingsDetail?.ProjectTransactions?.Where(x => !x.IsDeleted).ToList();

        public ProjectTransaction SelectedProjectTransaction
        {
            get => selectedProjectTransaction;
            set
            {
                if (Equals(selectedProjectTransaction, value)) return;
                selectedProjectTransaction = value;
                RefreshProperty(nameof(SelectedProjectTransaction));
            }
        }

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private Window GetHostWindow()
        {
            return this.FindParentOfType<Window>();
        }

        /// <summary>
        /// Opens the name editor on the transaction; true when it was closed with OK and a name.
        /// </summary>
        private bool ShowAddEditTransactionView(ProjectTransaction transaction)
        {
            var view = new AddEditTransactionView(GetHostWindow()) { DataContext = transaction };
            var result = view.ShowDialog() == true && !string.IsNullOrWhiteSpace(transaction.TransactionName);
            view.DataContext = null;
            return result;
        }

        private void AddTransaction()
        {
            var transaction = new ProjectTransaction();
            if (!ShowAddEditTransactionView(transaction))
                return;
            if (ProjectSettingsDetail.ProjectTransactions == null)
                ProjectSettingsDetail.SetProjectTransactions(new List<ProjectTransaction>());
            transaction.IsModelDirty = true;
            ProjectSettingsDetail.ProjectTransactions.Add(transaction);
            OnProjectTransactionsChanged(transaction);
        }

        /// <summary>
        /// The name is edited on a copy, so a cancelled edit leaves the transaction as it was.
        /// </summary>
        private void EditTransaction()
        {
            var transaction = SelectedProjectTransaction;
            var copy = new ProjectTransaction(transaction.TransactionName, transaction.IsDefault, transaction.InteractionMode);
            if (!ShowAddEditTransactionView(copy))
                return;
            transaction.TransactionName = copy.TransactionName;
            transaction.IsModelDirty = true;
            OnProjectTransactionsChanged(transaction);
        }

        private void EditInteractionMode(object parameter)
        {
            if (!(parameter is ProjectTransaction transaction))
                return;
            var view = new EditUserInteractionModeView(GetHostWindow());
            var viewModel = EditUserInteractionModeViewModel.Create(transaction);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            if (view.ShowDialog() == true)
            {
                transaction.ChangeInteractionMode(viewModel.InteractionMode);
                OnProjectTransactionsChanged(transaction);
            }
            view.DataContext = null;
        }

        /// <summary>
        /// Only marks the transaction; the save drops the marked ones.
        /// </summary>
        private void DeleteTransaction()
        {
            SelectedProjectTransaction.ChangeDeleteFlag();
            OnProjectTransactionsChanged(null);
        }

        /// <summary>
        /// Sends the selected transaction to the configs the user picks, as the command settings
        /// control sends its commands.
        /// </summary>
        private void PropagateTransaction()
        {
            var projectConfigsToApplySettingsTo = UserInteractionSettingsControl.ShowProjectConfigDialog(SelectedProjectConfig, GetHostWindow());
            if (projectConfigsToApplySettingsTo == null || !projectConfigsToApplySettingsTo.Any())
                return;

            var projectConfigUpdatePackageForUpload = new ProjectConfig()
            {
                ProjectSettingsDetail = new ProjectSettingsDetail(projectTransactions: new List<ProjectTransaction> { SoapCommonUtils.DeepClone(SelectedProjectTransaction) }),
                ModifiedBy = SoapApplication.LicenseInfo?.UserName
            };
            PropagateProjectConfigTransactions?.Invoke(this,
                new PropagateProjectConfigSettingsEventArgs(projectConfigUpdatePackageForUpload, projectConfigsToApplySettingsTo, new PropagateSettingsOptions()));
        }

        private void OnProjectTransactionsChanged(ProjectTransaction selection)
        {
            RefreshProperty(nameof(ProjectTransactionList));
            SelectedProjectTransaction = selection;
            ProjectTransactionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
