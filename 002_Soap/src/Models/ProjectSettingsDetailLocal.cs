using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// A project's own settings detail, held in its ProjectSettings and knowing them as its parent.
    /// </summary>
    public class ProjectSettingsDetailLocal : ProjectSettingsDetail
    {
        [JsonIgnore]
        private ProjectSettings parentProjectSettings;

        [JsonIgnore]
        public bool IsParentProjectSettingsNull => parentProjectSettings == null;

        public void SetParentProjectSettings(ProjectSettings projectSettings)
        {
            parentProjectSettings = projectSettings;
        }

        /// <summary>The detail as the plain kind configs hold; null for null.</summary>
        public static ProjectSettingsDetail Convert(ProjectSettingsDetailLocal detailLocal)
        {
            return detailLocal;
        }

        /// <summary>
        /// The detail as the project's own, with parent as its parent; a plain detail is copied
        /// into a local one by a JSON round trip. Null for null.
        /// </summary>
        public static ProjectSettingsDetailLocal Convert(ProjectSettings parent, ProjectSettingsDetail detail)
        {
            var detailLocal = detail as ProjectSettingsDetailLocal;
            if (detailLocal == null && detail != null)
            {
                detailLocal = JsonConvert.DeserializeObject<ProjectSettingsDetailLocal>(JsonConvert.SerializeObject(detail));
                // The copy leaves out the runtime-only validators; they are made again.
                detailLocal?.UserInteractionSettings?.EnsureCompletionValidators();
            }
            detailLocal?.SetParentProjectSettings(parent);
            return detailLocal;
        }
    }
}
