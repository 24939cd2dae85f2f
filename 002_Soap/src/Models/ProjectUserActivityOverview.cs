/*
 * Pairs a company license id and a project id with a list of user activity overviews, serialized
 * by Json.NET and notifying bound views through NotifyPropertyBase. Each setter returns early when
 * the new value equals the current one, so repeating an assignment raises no notification.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models
{
    public class ProjectUserActivityOverview : Soap.MVVM.NotifyPropertyBase
    {
        public ProjectUserActivityOverview() { }

        /// <summary>
        /// Parameters left out stay null, giving the same state as the parameterless constructor
        /// but with notifications raised for each non-null value set.
        /// </summary>
        public ProjectUserActivityOverview(string companyLicenseGuid = default, string projectGuid = default, IList<UserActivityOverview> userActivites = null)
        {
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            UserActivites = userActivites;
        }

        /// <summary>
        /// Gets or sets the unique indentifier that indicates the current company license.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid
        {
            get => _companyLicense;
            set
            {
                // String == compares text, so assigning an equal string from another source raises
                // nothing.
                if (_companyLicense == value)
                    return;
                _companyLicense = value;
                Notify(nameof(CompanyLicenseGuid));
            }
        }
        private string _companyLicense;

        /// <summary>
        /// Gets or sets the unique indentifier that indicates the current project.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid
        {
            get => _projectGuid;
            set
            {
                if (_projectGuid == value)
                    return;
                _projectGuid = value;
                Notify(nameof(ProjectGuid));
            }
        }
        private string _projectGuid;

        /// <summary>
        /// &lt;p&gt;Gets or sets the current project user activites&lt;/p&gt;
        /// </summary>
        [JsonProperty(PropertyName = "UserActivites")]
        public IList<UserActivityOverview> UserActivites
        {
            get => _projectUserActivites;
            set
            {
                // Lists are compared by reference: assigning the same instance is ignored, and
                // adding or removing items in place raises no notification from this class.
                if (_projectUserActivites == value)
                    return;
                _projectUserActivites = value;
                Notify(nameof(UserActivites));
            }
        }
        private IList<UserActivityOverview> _projectUserActivites;
    }
}
