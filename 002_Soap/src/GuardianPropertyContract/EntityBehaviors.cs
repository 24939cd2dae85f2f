/*
 * Defines two entity behavior contracts. The first creates, removes and detaches property mappings
 * through a GuardianPropertyManager. The second resets sync items, syncs a property to another
 * item and removes a sync link through an ISyncDataProvider. The two create methods share the same
 * parameter list, and RemoveMapping is overloaded on whether a list of MappingInfo is passed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.Explorer;

namespace Soap.GuardianPropertyContract
{
    public interface IEntityMappingBehavior
    {
        MappingContainer CreateMappingByPropertyIdentifier(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction, Nullable<int> actionType, Window ownerWindow, bool skipIfMappingConflict);

        MappingContainer CreateMappingTo(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction, Nullable<int> actionType, Window ownerWindow, bool skipIfMappingConflict);

        void RemoveMapping(GuardianPropertyManager guardianPropertyManager, bool withoutSettingDeleteFlag, bool resetCheckState, bool propagating);

        void RemoveMapping(GuardianPropertyManager guardianPropertyManager, IList<MappingInfo> mappingList, bool keepInMappings, bool propagating);

        void DetachMapping(GuardianPropertyManager guardianPropertyManager, bool setAllowThisTime, bool propagating);
    }

    public interface IEntitySyncBehavior
    {
        void ResetSyncItems(bool resetSyncCounterpart = true, bool resetWithoutSyncCounterpart = true);

        /// <summary>
        /// Returns a Task for the caller to await. The caller chooses whether a new transaction
        /// starts and supplies a callback that takes two property items and returns bool;
        /// associatedPropertyItems is optional and defaults to null.
        /// </summary>
        Task SyncProperty_woLinking(PropertyExplorerContext Context, IPropertyItem syncToItem, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, Window ownerWindow, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback, List<IPropertyItem> associatedPropertyItems = null);

        void RemoveSyncLink(ISyncDataProvider syncDataProvider);
    }
}
