using System.Windows;

namespace Soap.CompanySettings
{
    /// <summary>
    /// The users' command overrides (UserCommandOverridesViewModel): filter, add and remove.
    /// </summary>
    public partial class UserCommandOverridesView
    {
        public UserCommandOverridesView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }
    }
}
