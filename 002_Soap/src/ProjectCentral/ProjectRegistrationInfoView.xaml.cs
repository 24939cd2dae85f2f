/*
 * Code-behind view whose constructor only builds its XAML-declared content.
 */
using Soap.Windows;
namespace Soap.ProjectCentral {
    public partial class ProjectRegistrationInfoView : SoapView {
        public ProjectRegistrationInfoView() : base() {
            InitializeComponent();
        }
    }
}
