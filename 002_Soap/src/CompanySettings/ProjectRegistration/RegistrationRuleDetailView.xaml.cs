using System.Windows;
using Soap.Windows;

namespace Soap.CompanySettings.ProjectRegistration
{
    /// <summary>
    /// Edits one registration rule; ShowDialog returns true when the rule was confirmed.
    /// </summary>
    public partial class RegistrationRuleDetailView : SoapWindow
    {
        public RegistrationRuleDetailView(Window parentWindow) : base(parentWindow, false, true, true, false, false)
        {
            InitializeComponent();
        }
    }
}
