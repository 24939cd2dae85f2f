using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Offers the company's project admins for adding; the ones ticked are handed back through
    /// SelectedBackendlessAdmins once the dialog is confirmed.
    /// </summary>
    public class AddProjectAdministratorViewModel : ViewModelBase
    {
        /// <param name="allAdmins">Every project admin of the company.</param>
        /// <param name="assignedEmails">Emails already assigned.</param>
        /// <param name="excludeAssigned">True leaves the admins already assigned out of the list;
        /// false shows them ticked.</param>
        public AddProjectAdministratorViewModel(IEnumerable<BackendlessAdminInfo> allAdmins, IEnumerable<string> assignedEmails, bool excludeAssigned)
        {
            var assigned = new HashSet<string>(assignedEmails ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            Admins = (allAdmins ?? Enumerable.Empty<BackendlessAdminInfo>())
                .Where(x => x != null && !(excludeAssigned && x.Email != null && assigned.Contains(x.Email)))
                .OrderBy(x => x.Name)
                .Select(x => new SelectableItem<BackendlessAdminInfo>(x, x.Email != null && assigned.Contains(x.Email)))
                .ToList();
        }

        public List<SelectableItem<BackendlessAdminInfo>> Admins { get; }

        public List<BackendlessAdminInfo> SelectedBackendlessAdmins => Admins.Where(x => x.IsSelected).Select(x => x.Item).ToList();
    }
}
