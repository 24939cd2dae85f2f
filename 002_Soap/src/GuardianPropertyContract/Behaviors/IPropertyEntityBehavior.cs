/*
 * Contract for a property entity's mapping state: its destination, its one-time and preview flags,
 * and its reactions when its mapping or mapping container changes.
 */
namespace Soap.GuardianPropertyContract.Behaviors;

public interface IPropertyEntityBehavior
{
    string MappingDestination { get; }
    bool IsAllowThisTimeOnly { get; }
    bool IsPreviewable { get; }

    string GetEntityDescription();
    void MappingContainer_PropertyChanged(object sender, string propertyName);
    void ProcessMappingChanged();
    void UpdateRelationDetailsForConstraintsDependentOnMapping();
}
