/*
 * Collects intercepted property items in a list that is created on first use. Additions go through
 * a shared helper keyed on each item's Caption, which can replace an existing entry with the same
 * name.
 */
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace Soap.LoadIntersepter
{
    public class SoapInterceptedItemBucket : NotifyPropertyBase
    {
        private List<IPropertyItem> interceptedEntities;
        /// <summary>
        /// Because the list is created on first access, this getter never returns null.
        /// </summary>
        public List<IPropertyItem> InterceptedEntities { get => interceptedEntities == null ? interceptedEntities = new List<IPropertyItem>() : interceptedEntities; }
        public IEnumerable<IPropertyItem> InterceptedEntities_asMappableItem { get => InterceptedEntities?.Select(x => x as IPropertyItem); }
        public void AddInterceptedEntity(IPropertyItem entity, bool replaceNamesake = false)
        {
            IPropertyItem oldEntity;
            // Any entity handed back through oldEntity is discarded here.
            Utils.SoapCommonUtils.AddToListWithNamesakeOptions(InterceptedEntities, entity, x => x.Caption, replaceNamesake, out oldEntity);
        }
        private void UnbucketAll()
        {
            InterceptedEntities.Clear();
        }
    }
}
