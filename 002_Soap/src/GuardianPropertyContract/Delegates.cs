/*
 * Defines the callback shapes for the sync-finished, item-mapping and parent-propagation events
 * that the item interfaces declare.
 */
namespace Soap.GuardianPropertyContract
{
    public delegate void PropagateItemMappingHandler(PropagateItemMappingArgs args);

    public delegate void PropagateToParentHandler(IPropertyBaseItem sourceItem);

    public delegate void SyncAttemptFinishedHandler(IPropertyItem senderPropertyItem);
}
