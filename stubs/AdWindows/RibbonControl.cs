// Stand-in for the ribbon containers of Revit's AdWindows.dll (Autodesk.Windows.RibbonControl,
// RibbonTab, RibbonPanel, RibbonPanelSource, RibbonItemCollection).
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Windows
{
    public class RibbonControl
    {
        public RibbonControl(params string[] tabIds)
        {
            foreach (var id in tabIds)
            {
                Tabs.Add(new RibbonTab { Id = id });
            }
        }

        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();

        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
        public bool IsVisible { get; set; } = true;

        /// <summary>Finds an item of the panel by id, also inside list buttons and fold panels when asked.</summary>
        public RibbonItem FindItem(string id, bool searchSubItems) => Find(Source?.Items, id, searchSubItems);

        private static RibbonItem Find(Collection<RibbonItem> items, string id, bool deep)
        {
            if (items == null) return null;
            foreach (var item in items)
            {
                if (item.Id == id) return item;
                if (!deep) continue;
                var found = item switch
                {
                    RibbonListButton list => Find(list.Items, id, true),
                    RibbonFoldPanel fold => Find(fold.Items, id, true),
                    _ => null,
                };
                if (found != null) return found;
            }
            return null;
        }
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonItemCollection : ObservableCollection<RibbonItem>
    {
    }
}
