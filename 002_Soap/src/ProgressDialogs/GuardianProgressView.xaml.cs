using System.ComponentModel;
using System.Windows;
using Soap.Windows;

namespace Soap.ProgressDialogs
{
    /// <summary>
    /// Interaction logic for GuardianProgressView.xaml
    /// </summary>
    public partial class GuardianProgressView : SoapWindow
    {
        //===========================================================

        public GuardianProgressViewModel ViewModel => this.DataContext as GuardianProgressViewModel;

        private bool IsCancellable { get; set; } = false;

        /// <summary>
        /// The isCancellable flag is only stored; the closing logic reads cancellability from the
        /// view model instead.
        /// </summary>
        public GuardianProgressView(Window parentWindow, bool isCancellable) : base(parentWindow, false, true, true, false, true, false, false)
        {
            this.InitializeComponent();

            this.IsCancellable = isCancellable;

            this.Closing += this.GuardianProgressView_Closing;
        }

        //===========================================================

        /// <summary>
        /// This catches all possible way the user can close the dialog, but does not cancel when closed after finish !!
        /// so we cover all corner cases.
        /// </summary>
        private void GuardianProgressView_Closing(object sender, CancelEventArgs e)
        {
            // While the process is still running and can be cancelled, closing turns into a cancel
            // request and the window stays open until the worker reports the finished or cancelled
            // state.
            if (this.ViewModel != null && !this.ViewModel.IsCancellationRequested && !this.ViewModel.ProcessFinished && this.ViewModel.IsCancellable)
            {
                if (this.ViewModel.CancelProcessCommand.CanExecute(null))
                {
                    this.ViewModel.CancelProcessCommand.Execute(null);
                }
                // Cancels the close even when the command cannot execute, so a second close
                // attempt after a cancel request is also held back until the process finishes.
                e.Cancel = true;
            }
            else
            {
                // Once closing is allowed, the handler is detached so later Close calls, such as
                // the one from the finished-state handling, are not intercepted again.
                this.Closing -= this.GuardianProgressView_Closing;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
