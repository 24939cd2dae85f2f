using Soap.Windows;

namespace Soap.SyncTrafficManager
{
    /// <summary>
    /// The synchronize-with-central dialog under sync traffic control; without a close button
    /// the user has to choose synchronize or cancel.
    /// </summary>
    public partial class SyncAndModifySettingsView : SoapWindow
    {
        public SyncAndModifySettingsView(bool hideCloseButton) : base(null, false, true, true, false, false, hideCloseButton, false)
        {
            InitializeComponent();
        }
    }
}
