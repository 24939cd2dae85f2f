/*
 * Accordion item view model tied to a ProjectInsightViewModel; loading its data fetches nothing.
 */
using Soap.Model.Accordion;
using System.Threading.Tasks;
namespace Soap.ProjectCentral {
    public class ProjectProtectionsAndCommandsViewModel : RevitAccordionItem {
        public ProjectProtectionsAndCommandsViewModel(ProjectInsightViewModel projectInsightViewModel) : base(projectInsightViewModel) { }
        protected override async Task InternalLoadDataAsync() {
            // Awaiting an already-completed task returns at once, so the async override does no
            // work.
            await Task.FromResult(true);
        }
    }
}
