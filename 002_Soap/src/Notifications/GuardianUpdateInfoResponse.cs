/*
 * Describes the reply of the update check: LatestVersionInfo carries the newest release's version
 * string and the name, link, icon links and texts used to present it.
 */
namespace Soap.Notifications
{
    public class GuardianUpdateInfoResponse
    {
        public Info LatestVersionInfo { get; set; }

        public class Info
        {
            public string Version { get; set; }
            public string Name { get; set; }
            public string Link { get; set; }
            public string ImageLink32 { get; set; }
            public string ImageLink16 { get; set; }
            public string ToolTip { get; set; }
            public string LongDescription { get; set; }
        }
    }
}
