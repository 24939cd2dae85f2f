/*
 * Code-behind for an accordion item view; the constructor only builds its XAML-declared content.
 */
namespace Soap.ProjectCentral {
    public partial class ProjectProtectionsAndCommandsView : AccordionItemView {
        public ProjectProtectionsAndCommandsView() : base() {
            InitializeComponent();
        }
    }
}
