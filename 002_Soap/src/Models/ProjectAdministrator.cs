/*
 * Represents a project administrator as an email plus a nullable date, with JSON names fixed by
 * attributes. CreateNewFromCurrent reads the application's license info and returns a record
 * stamped with the current UTC time, or null when there is no info, no email or no admin
 * privilege.
 */
namespace Soap.Models
{
    using System;
    using Newtonsoft.Json;
    using Revit.Applications;

    [Serializable]
    public class ProjectAdministrator
    {
        [JsonProperty(PropertyName = "Email")] public string Email { get; set; }
        [JsonProperty(PropertyName = "DateAdded")] public DateTime? DateAdded { get; set; }

        public static ProjectAdministrator Create(string email, DateTime dateAdded)
        {
            return new ProjectAdministrator
            {
                Email = email,
                DateAdded = dateAdded
            };
        }

        public static ProjectAdministrator CreateNewFromCurrent()
        {
            var info = SoapApplication.LicenseInfo;
            if (info != null && !string.IsNullOrEmpty(info.UserEmail) && info.HasAdminPriviledges)
            {
                return Create(info.UserEmail, DateTime.UtcNow);
            }

            return null;
        }

        public ProjectAdministrator(){}

        /// <summary>
        /// A call with no arguments resolves to the parameterless constructor above, because C#
        /// prefers the overload that needs no optional defaults.
        /// </summary>
        public ProjectAdministrator(string email = null, DateTime? dateAdded = null)
        {
            Email = email;
            DateAdded = dateAdded;
        }
    }
}
