using System;
using Soap.Models;

namespace Soap.CompanySettings
{
    /// <summary>
    /// An administrator as the settings views list it, taken from the Backendless account.
    /// </summary>
    public class AdminInfo
    {
        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FullName => $"{FirstName} {LastName}".Trim();

        public bool IsDeleted { get; set; }

        public DateTime DateAdded { get; set; }

        public static AdminInfo Create(BackendlessAdminInfo backendlessAdminInfo, DateTime dateAdded)
        {
            return new AdminInfo
            {
                Email = backendlessAdminInfo?.Email,
                FirstName = backendlessAdminInfo?.FirstName,
                LastName = backendlessAdminInfo?.LastName,
                IsDeleted = backendlessAdminInfo?.IsDeletedValue ?? false,
                DateAdded = dateAdded
            };
        }
    }
}
