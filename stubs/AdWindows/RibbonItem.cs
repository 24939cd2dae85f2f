// Stand-in for the ribbon items of Revit's AdWindows.dll (Autodesk.Windows.RibbonItem and the
// buttons, menu items, separators, fold panels and tooltips built on it).
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public bool ShowText { get; set; }
        public bool ShowImage { get; set; } = true;
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
        public object ToolTip { get; set; }
        public bool IsToolTipEnabled { get; set; } = true;
        public bool ShowToolTipOnDisabled { get; set; }
        public bool AllowInStatusBar { get; set; } = true;
        public bool AllowInToolBar { get; set; } = true;
        public RibbonItemSize Size { get; set; }
        public RibbonItemResizeStyles ResizeStyle { get; set; }
        public Autodesk.Private.Windows.RibbonItemGroupLocation GroupLocation { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }

    public class RibbonCommandItem : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
        public bool IsCheckable { get; set; }
        public bool IsChecked { get; set; }
    }

    public class RibbonButton : RibbonCommandItem
    {
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
    }

    public class RibbonToggleButton : RibbonButton
    {
    }

    public class RibbonListButton : RibbonButton
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public bool IsSplit { get; set; }
        public bool IsSynchronizedWithCurrentItem { get; set; }
    }

    public class RibbonSplitButton : RibbonListButton
    {
    }

    public class RibbonChecklistButton : RibbonListButton
    {
    }

    public class RibbonMenuItem : RibbonCommandItem
    {
    }

    public class RibbonSeparator : RibbonItem
    {
        public RibbonSeparatorStyle SeparatorStyle { get; set; }
    }

    public class RibbonFoldPanel : RibbonItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public object ExpandedContent { get; set; }
        public string HelpTopic { get; set; }
        public bool IsProgressive { get; set; }
        public bool IsHelpEnabled { get; set; }
    }

    public enum RibbonItemSize
    {
        Large = 1,
    }

    public enum RibbonItemResizeStyles
    {
        Normal = 0,
        NoResizeInPanel = 1,
    }

    public enum RibbonSeparatorStyle
    {
        Line = 1,
    }
}

namespace Autodesk.Private.Windows
{
    public enum RibbonItemGroupLocation
    {
        Floating = 1,
    }
}
