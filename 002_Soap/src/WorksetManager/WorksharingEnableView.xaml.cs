using Soap.Windows;
using System.Windows;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Shown when worksharing is enabled; the view model keeps the choice for the external event.
    /// </summary>
    public partial class WorksharingEnableView : SoapWindow
    {
        public WorksharingEnableView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
