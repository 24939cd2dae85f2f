using Soap.Windows;
using System.Windows;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Lets the user pick the active workset of the document; the view model closes it.
    /// </summary>
    public partial class SetActiveWorksetView : SoapWindow
    {
        public SetActiveWorksetView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
