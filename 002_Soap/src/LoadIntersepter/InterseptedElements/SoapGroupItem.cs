/*
 * Defines a checkable group entry that can be disallowed, with an optional caption and its own
 * empty, change-notifying list of dependent property items.
 */
using Soap.GuardianPropertyContract;
using System.Collections.ObjectModel;

namespace Soap.LoadIntersepter.InterseptedElements
{
    public class SoapGroupItem : SoapElementBase, IGroupItem, IPropertyBaseItem
    {
        /// <summary>
        /// Null until set, because the constructor never assigns it.
        /// </summary>
        public long? additionalInfo_categoryId;

        public SoapGroupItem(string caption = null)
        {
            this.Caption = caption;
            this.CanBeDisallowed = true;
            this.IsCheckableItem = true;
            Dependencies = new ObservableCollection<IPropertyBaseItem>();
        }
    }

}
