/*
 * An observable list of filter descriptions that raises change notifications when items are added
 * or removed.
 */
using System.Collections.ObjectModel;


namespace Soap.CustomControls.TreeListView.FilterControl
{
    public class FilterDescriptionCollection : ObservableCollection<IFilterDescription>
    {
        
    }
}
