using Soap.Windows;

namespace Soap.SyncTrafficManager
{
    /// <summary>
    /// Plain dialog for SyncAndModifySettingsViewModel, owned by Revit.
    /// </summary>
    public partial class SyncAndModifySettingsView : SoapWindow
    {
        public SyncAndModifySettingsView(bool hideCloseButton) : base(null, hideCloseButton: hideCloseButton, isModal: true)
        {
            InitializeComponent();
        }
    }
}
