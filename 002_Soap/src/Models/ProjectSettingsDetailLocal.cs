namespace Soap.Models
{
    /// <summary>
    /// A settings detail held as a project's own (set through ProjectSettings.SetProjectSettingsDetail)
    /// rather than taken from its config. A plain detail converts to it implicitly.
    /// </summary>
    public class ProjectSettingsDetailLocal
    {
        private ProjectSettingsDetail detail;

        public static implicit operator ProjectSettingsDetailLocal(ProjectSettingsDetail detail)
        {
            return detail == null ? null : new ProjectSettingsDetailLocal { detail = detail };
        }

        /// <summary>The detail itself; null for null.</summary>
        public static ProjectSettingsDetail Convert(ProjectSettingsDetailLocal detailLocal)
        {
            return detailLocal?.detail;
        }

        /// <summary>The detail as parent's own.</summary>
        public static ProjectSettingsDetailLocal Convert(ProjectSettings parent, ProjectSettingsDetail detail)
        {
            detail?.SetParentProjectSettings(parent);
            return detail;
        }
    }
}
