/*
 * Contract for the root of the property tree. It covers mapping status queries, applying a working
 * set of mappings, building and pruning dependencies, marking items in hard use, reassessing
 * rename candidates, and setting cleanup mappings on unmapped items.
 */
using System.Collections.ObjectModel;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.Explorer;

namespace Soap.GuardianPropertyContract.Behaviors;

/// <summary>
/// Internal, unlike the public behavior interfaces beside it, so only this assembly sees it.
/// </summary>
internal interface IPropertyTreeRootBehavior
{
    ObservableCollection<IPropertyBaseItem> DependenciesSkipLevel { get; }
    bool HasItems { get; }
    bool HasItemsExceptOthers { get; }
    bool HasTransitiveMapping { get; }
    bool HasCleanupMapping { get; }
    bool HasAnyMapping { get; }
    void ApplyMapping(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, bool reassessAllElementsForRename);
    void EnsureAllDependencies();
    bool IsEntityDestinationToAnyMapping(PropertyIdentifier propertyIdentifier);
    List<Tuple<IPropertyItem, bool>> MarkItemsForHardUse_all(PropertyExplorerUISettings uiSettings, IEnumerable<IPropertyItem> limitedList);
    void MarkItemsForHardUse_quick(PropertyExplorerUISettings uiSettings, bool incomingOnly);
    void ReassessRenameCandidates(List<IPropertyItem> renameCandidates, List<IPropertyBaseItem> forSubset);
    void RemoveEmptyDependencies();
    /// <summary>
    /// oneTimeMapping defaults to true when a caller omits it.
    /// </summary>
    void SetAllUnmappedToCleanupMapping(GuardianPropertyManager gpm, bool oneTimeMapping = true);
    void EmptyAllDependenciesExceptSystemTypes();
}
