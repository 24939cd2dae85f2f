using System.Windows.Threading;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel
    {
        /// <summary>
        /// The dispatcher of the thread that built this view model; the tabs and filters marshal
        /// their updates through it.
        /// </summary>
        public Dispatcher UIDispatcher { get; private set; }
    }
}
