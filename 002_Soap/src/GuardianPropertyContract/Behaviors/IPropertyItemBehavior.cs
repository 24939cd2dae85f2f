/*
 * Contract for spreading a nullable check state from a property item. It covers previewing the
 * affected items, applying the state to selected elements through a GuardianPropertyManager,
 * optionally as a one-time mapping, and pushing it to parents.
 */
using Soap.NewDocLoader.Explorer;

namespace Soap.GuardianPropertyContract.Behaviors;

public interface IPropertyItemBehavior
{
    List<IPropertyBaseItem> PreviewPropagate(IPropertyItem soapElement, IEnumerable<IPropertyBaseItem>? selectedElements, bool? check);
    void Propagate(GuardianPropertyManager guardianPropertyManager, IEnumerable<IPropertyBaseItem>? selectedElements, bool? check, bool oneTimeMapping);
    void PropagateToParents();
    void PropagateExternalFamily(bool? propertyItemIsAllowed, GuardianPropertyManager guardianPropertyManager, IEnumerable<IPropertyBaseItem> entitiesToPropagateFor, bool? check, bool oneTimeMapping);
}
