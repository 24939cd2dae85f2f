// Stand-in for the ribbon classes of Revit's RevitAPIUI.dll (Autodesk.Revit.UI.RibbonPanel,
// RibbonItem, PushButton, PulldownButton, SplitButton and their *Data descriptions). Each Revit UI
// item wraps the Autodesk.Windows item that shows it, so what is set here shows on the AdWindows
// ribbon (ComponentManager.Ribbon) and back.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using AW = Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    public class RibbonPanel
    {
        internal RibbonPanel(string name)
        {
            Source = new AW.RibbonPanelSource { Id = name, Name = name };
            Panel = new AW.RibbonPanel { Source = Source };
        }

        internal AW.RibbonPanel Panel { get; }
        internal AW.RibbonPanelSource Source { get; }

        public string Name => Source.Name;
        public bool Visible { get => Panel.IsVisible; set => Panel.IsVisible = value; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            var item = RibbonItem.Create(itemData);
            Source.Items.Add(item.Item);
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) =>
            new List<RibbonItem> { AddItem(item1), AddItem(item2), AddItem(item3) };
    }

    public class RibbonItem
    {
        internal RibbonItem(AW.RibbonItem item, RibbonItemData data)
        {
            Item = item;
            Item.Id = Item.Name = data.Name;
            Item.Text = data.Text;
            Item.ToolTip = data.ToolTip;
            Item.ShowText = true;
            LongDescription = data.LongDescription;
            contextualHelp = data.ContextualHelp;
        }

        internal static RibbonItem Create(RibbonItemData data) => data switch
        {
            SplitButtonData split => new SplitButton(split),
            PulldownButtonData pulldown => new PulldownButton(pulldown),
            PushButtonData push => new PushButton(push),
            _ => new RibbonItem(new AW.RibbonItem(), data),
        };

        internal AW.RibbonItem Item { get; }
        private ContextualHelp contextualHelp;

        public string ItemText { get => Item.Text; set => Item.Text = value; }
        public string ToolTip { get => Item.ToolTip as string; set => Item.ToolTip = value; }
        public string LongDescription { get; set; }
        public bool Visible { get => Item.IsVisible; set => Item.IsVisible = value; }
        public bool Enabled { get => Item.IsEnabled; set => Item.IsEnabled = value; }

        public void SetContextualHelp(ContextualHelp contextualHelp) => this.contextualHelp = contextualHelp;
    }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(AW.RibbonItem item, ButtonData data) : base(item, data)
        {
            Image = data.Image;
            LargeImage = data.LargeImage;
        }

        public ImageSource Image { get => Item.Image; set => Item.Image = value; }
        public ImageSource LargeImage { get => Item.LargeImage; set => Item.LargeImage = value; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(new AW.RibbonButton(), data)
        {
            AvailabilityClassName = data.AvailabilityClassName;
        }

        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        internal PulldownButton(PulldownButtonData data, bool isSplit = false)
            : base(new AW.RibbonSplitButton { IsSplit = isSplit }, data)
        {
        }

        private readonly List<PushButton> buttons = new List<PushButton>();
        private AW.RibbonSplitButton List => (AW.RibbonSplitButton)Item;

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            var button = new PushButton(buttonData);
            buttons.Add(button);
            List.Items.Add(button.Item);
            return button;
        }

        public void AddSeparator() => List.Items.Add(new AW.RibbonSeparator());

        public IList<PushButton> GetItems() => buttons.ToList();
    }

    public class SplitButton : PulldownButton
    {
        internal SplitButton(SplitButtonData data) : base(data, true)
        {
        }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }

        public string Name { get; }
        internal string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        internal ContextualHelp ContextualHelp { get; private set; }

        public void SetContextualHelp(ContextualHelp contextualHelp) => ContextualHelp = contextualHelp;
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }

        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        internal string AssemblyName { get; }
        internal string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath)
        {
            HelpType = helpType;
            HelpPath = helpPath;
        }

        internal ContextualHelpType HelpType { get; }
        internal string HelpPath { get; }
    }

    public enum ContextualHelpType
    {
        Url = 2,
    }
}
