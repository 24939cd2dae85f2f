/*
 * Holds the project, configuration and license identifiers together with the settings and config
 * objects as one record.
 */
using Soap.Models;

namespace MelreNix.Model
{
    public class SingnalRDataForSettingsReconnect
    {
        public string ProjectGuid { get; set; }

        public string ProjectConfigGuid { get; set; }

        public string CompanyLicenceGuid { get; set; }

        public ProjectSettings ProjectSetting { get; set; }

        public ProjectConfig ProjectConfig { get; set; }
    }
}
