// Stand-in for the Windows Runtime types that the toast code names (Windows.Data.Xml.Dom,
// Windows.UI.Notifications, from the Windows SDK contracts, which don't restore here). The OS
// notification service can't be had: a toast is plain data.
namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        private string _xml = string.Empty;

        public void LoadXml(string xml) => _xml = xml ?? string.Empty;
    }
}

namespace Windows.UI.Notifications
{
    using Windows.Data.Xml.Dom;

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; }
        public string Tag { get; set; }
    }
}
