/*
 * Backs the dialog with a Revit TaskDialogResult that starts as Close and is replaced by
 * CommandLink1 or CommandLink2 when the matching command runs. Each command records its result
 * before closing the associated window. The caller reads Result after the window closes. Closing
 * by any other route leaves Close. Both property setters raise change notification only when the
 * value actually differs.
 */
using Autodesk.Revit.UI;
using Soap.MVVM;

namespace Soap.LoadIntersepter
{
    public class LoadIntersepterQuickProcessTaskDialogViewModel : ViewModelBase
    {
        #region Fields

        private bool _multipleProjectContext;
        private TaskDialogResult _result;

        #endregion //Fields

        #region Properties

        public bool MultipleProjectContext
        {
            get { return _multipleProjectContext; }
            set
            {
                if (_multipleProjectContext == value)
                {
                    return;
                }

                _multipleProjectContext = value;
                RaisePropertyChanged(nameof(MultipleProjectContext));
            }
        }

        public TaskDialogResult Result
        {
            get { return _result; }
            set
            {
                if (_result == value)
                {
                    return;
                }

                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        public ActionRelayCommand Button1SelectedCommand { get; }

        public ActionRelayCommand Button2SelectedCommand { get; }

        #endregion //Properties

        #region Constructors

        public LoadIntersepterQuickProcessTaskDialogViewModel(
            bool multipleProjectContext)
        {
            // Assigned through the setter, so a change notification is raised here when the value
            // differs from the default false.
            MultipleProjectContext = multipleProjectContext;

            Button1SelectedCommand = new ActionRelayCommand(Button1Selected);
            Button2SelectedCommand = new ActionRelayCommand(Button2Selected);

            // Close is the default, so a dismissal without either command, such as the cancel
            // button, reads as Close.
            Result = TaskDialogResult.Close;
        }

        #endregion //Constructors

        #region Private Methods

        private void Button2Selected()
        {
            Result = TaskDialogResult.CommandLink2;
            // Result is set before closing, so it is already final when the window is gone. With
            // no associated window, the result is still set but nothing closes.
            AssociatedWindow?.GetWindow()?.Close();
        }

        private void Button1Selected()
        {
            Result = TaskDialogResult.CommandLink1;
            AssociatedWindow?.GetWindow()?.Close();
        }

        #endregion //Private Methods
    }
}
