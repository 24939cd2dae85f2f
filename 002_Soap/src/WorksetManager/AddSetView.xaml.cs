using System.Windows;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Adds a workset set or renames one (AddSetViewModel).
    /// </summary>
    public partial class AddSetView
    {
        public AddSetView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }
    }
}
