/*
 * Code-behind for a XAML-defined view; its constructor passes the parent window to the base type,
 * then builds the markup content.
 */
using System.Windows;
using Newtonsoft.Json.Linq;
using Soap.MVVM;
using Soap.Windows;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup
{
    /// <summary>
    /// Interaction logic for ProjectGroupSelection.xaml
    /// </summary>
    public partial class ProjectGroupSelection
    {
        public ProjectGroupSelection(Window parent) : base(parent)
        {
            // Elements named in the XAML stay null until this call loads the markup.
            InitializeComponent();
        }
    }
}
