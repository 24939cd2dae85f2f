/*
 * Declares the contract for a provider that syncs property items between a primary Revit document
 * and a counterpart context. Its members cover populating sync items, validating new property
 * names in each document, finding primary items synced with a cloud guid, and adding or refreshing
 * items on either side. Most members are abstract and leave storage and behaviour to subclasses.
 * Only CounterpartContext, CounterpartDEM and SyncOptions have bodies or storage here.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;


namespace Soap.GuardianPropertyContract
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public abstract class SyncDataProviderBase:ISyncDataProvider
    {
        public abstract Dispatcher Dispatcher { get; set; }
        public abstract Document RevitDocument { get; set; }
        /// <summary>
        /// Null whenever CounterpartContext is null; otherwise it reads through to the context's
        /// entity manager on each access.
        /// </summary>
        public virtual DocumentEntityManagerBase CounterpartDEM => CounterpartContext?.DocumentEntityManager;
        public abstract IEnumerable<IPropertyItem> PrimaryPropertyListRef { get; set; }
        public virtual PropertyExplorerContext CounterpartContext { get; set; }

        /// <summary>
        /// awaitAll defaults to false; what it does is left to the implementing class.
        /// </summary>
        public abstract Task PopulateSyncItems(IEnumerable<IPropertyItem> propertyItems, bool awaitAll = false);
        public abstract void PopulateSyncItem(IPropertyItem propertyItem);
        /// <summary>
        /// Both lookup inputs are optional and default to null.
        /// </summary>
        public abstract void PopulateDuplicateCounterPartItems(IPropertyItem propertyItem,
            IEnumerable<IPropertyItem> allCounterEntities = null,
            CloudProperty relevantCloudProperty = null);
        public abstract IEnumerable<IPropertyItem> GetAllDestinationItems(PropertyType forPropertyType);
        public abstract string ValidateNewPropertyNameInPrimaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper);
        public abstract string ValidateNewPropertyNameInSecondaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper);
        public abstract IEnumerable<IPropertyItem> GetPrimayItemsSyncedWith(string cloudGuid);

        public abstract IPropertyItem AddToSecondaryDocUponSuccess(object dataObject);
        public abstract bool CheckIfPrimaryItemIsValid(IPropertyItem propertyItem);
        public abstract void AwaitData();
        public abstract IPropertyItem RefreshDestinationElementByName(string name, int propertyType);
        public abstract bool RemoveInvalidDestinationItem(string propertyId);
        public abstract IPropertyItem AddToPrimaryDocLoader(object dataObject);
        public abstract IPropertyItem GetItemFromPrimaryDocLoader(object dataObject);

        /// <summary>
        /// Non-virtual auto-property stored in this base class for every provider.
        /// </summary>
        public PropertySyncOptions SyncOptions { get; set; }
    }
}
