/*
 * Shows the mapping-permanency dialog modally and returns the user's choice. ShowDialog creates
 * the view model and the view, links them both ways and blocks until the window closes, then reads
 * Result. Result starts as Cancelled, so closing the window any other way than through a command
 * returns Cancelled. Each command sets its choice first and then closes the associated window.
 */
using Soap.Mapping;
using Soap.MVVM;

namespace Soap.LoadIntersepter.Mappings
{
    public class MappingPermanencyViewModel : ViewModelBase
    {
        public ActionRelayCommand RememberMappingCommand { get; }
        public ActionRelayCommand OneTimeMappingCommand { get; }

        private MappingActionChoice _result;
        public MappingActionChoice Result { get => _result; set => SetProperty(ref _result, value); }

        public static MappingActionChoice ShowDialog(System.Windows.Window parentWindow)
        {
            var mappingViewModel = new MappingPermanencyViewModel();
            var mappPermanencyView = new MappingPermanencyView(parentWindow);
            mappPermanencyView.DataContext = mappingViewModel;
            // The view model needs this back-reference so its commands can close the window.
            mappingViewModel.AssociatedWindow = mappPermanencyView;

            mappPermanencyView.ShowDialog();
            // Clearing DataContext after the modal loop ends detaches the bindings, while Result
            // is still read from the local reference.
            mappPermanencyView.DataContext = null;

            return mappingViewModel.Result;

        }

        public MappingPermanencyViewModel()
        {
            RememberMappingCommand = new ActionRelayCommand(RememberMapping);
            OneTimeMappingCommand = new ActionRelayCommand(OneTimeMapping);

            // Default outcome for a closed or cancelled dialog.
            Result = MappingActionChoice.Cancelled;
        }

        private void RememberMapping()
        {
            Result = MappingActionChoice.Proceed;
            // The result is set before closing because ShowDialog returns as soon as the window
            // closes; with no associated window only the result changes.
            this.AssociatedWindow?.GetWindow()?.Close();
        }
        private void OneTimeMapping()
        {
            Result = MappingActionChoice.Proceed_AsOneTime;
            this.AssociatedWindow?.GetWindow()?.Close();
        }
    }
}
