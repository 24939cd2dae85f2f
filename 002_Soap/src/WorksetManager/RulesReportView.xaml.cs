using Soap.Windows;
using System.Windows;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Lists the elements the workset rules moved; the selected ones can be shown in the project.
    /// </summary>
    public partial class RulesReportView : SoapWindow
    {
        public RulesReportView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
