/*
 * Contract for an item that groups property items: applying working-set mappings to them,
 * flattening them, and giving Revit element ids to clean up after processing.
 */
using Autodesk.Revit.DB;
using Soap.NewDocLoader.Processor;

namespace Soap.GuardianPropertyContract.Behaviors;

public interface IGroupItemBehavior
{
    void AcquireImageAndName();
    void ApplyMappingFromMapset(Soap.LoadIntersepter.Mappings.EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems);
    IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult);
    IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true);
}
