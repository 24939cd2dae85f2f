namespace Soap.GuardianPropertyContract
{
    using Autodesk.Revit.DB;
    using Soap.GuardianProperties;
    using Soap.NewDocLoader.DocumentLevel;
    using Soap.NewDocLoader.Explorer;
    using MelreNix.Model;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Supplies the counterpart data for syncing a primary document with another document or store.
    /// </summary>
    public interface ISyncDataProvider
    {
        /// <summary>
        /// Dispatcher and RevitDocument must be set before items are filled.
        /// </summary>
        Dispatcher Dispatcher { get; set; }

        Document RevitDocument { get; set; }

        IEnumerable<IPropertyItem> PrimaryPropertyListRef { get; set; }

        /// <summary>
        /// With awaitAll set, the returned task finishes only after every item has been filled.
        /// </summary>
        Task PopulateSyncItems(IEnumerable<IPropertyItem> propertyItems, bool awaitAll = false);

        // should be a safe call as Dispatcher is always initialized and RevitDocument is set to elementDocument always
        void PopulateSyncItem(IPropertyItem propertyItem);

        /// <summary>
        /// If the optional arguments are null, the counterparts and cloud property are looked up by
        /// the provider.
        /// </summary>
        void PopulateDuplicateCounterPartItems(IPropertyItem propertyItem, IEnumerable<IPropertyItem> allCounterEntities = null, Soap.Models.CloudProperty relevantCloudProperty = null);

        IEnumerable<IPropertyItem> GetAllDestinationItems(PropertyType forPropertyType);

        /// <summary>
        /// Returns a message about the name in the primary document. The secondary variant checks
        /// the other side.
        /// </summary>
        string ValidateNewPropertyNameInPrimaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper);

        string ValidateNewPropertyNameInSecondaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper);

        // Get All items/entities which are either already synced with, or should be synced with
        IEnumerable<IPropertyItem> GetPrimayItemsSyncedWith(string cloudGuid);

        bool CheckIfPrimaryItemIsValid(IPropertyItem propertyItem);

        /// <summary>
        /// meant for external family creation, addition in other doc is assumed to be successfull,
        /// hance we proceed to adding to primary DOc and returning
        /// </summary>
        IPropertyItem AddToSecondaryDocUponSuccess(object dataObject);

        IPropertyItem AddToPrimaryDocLoader(object dataObject);

        /// <summary>
        /// Looks up an existing item, whereas AddToPrimaryDocLoader creates one.
        /// </summary>
        IPropertyItem GetItemFromPrimaryDocLoader(object dataObject);

        IPropertyItem RefreshDestinationElementByName(string propertyName, int propertyType);

        /// <summary>
        /// Reports whether the destination item was found and removed.
        /// </summary>
        bool RemoveInvalidDestinationItem(string propertyId);

        /// <summary>
        /// Available as extra staff only for gdwe
        /// </summary>
        DocumentEntityManagerBase CounterpartDEM { get; }

        /// <summary>
        /// Available as extra staff only for gdwe
        /// </summary>
        PropertyExplorerContext CounterpartContext { get; }

        /// <summary>
        /// Blocks until the pending data is loaded.
        /// </summary>
        void AwaitData();

        PropertySyncOptions SyncOptions { get; set; }
    }
}
