/*
 * Contract for one mapping from a source property to a destination, with one-time, cleanup,
 * transitive, dirty, deleted and rename-candidate flags and change notification.
 * ValidateAndSetDestinationProperty checks a new destination against a property item and returns a
 * nullable PropertyIdentifier.
 */
using System.ComponentModel;
using Soap.GuardianPropertyContract;
using Soap.Models;
using MelreNix.Model;

namespace Soap.Mapping.ClientModel;

public interface IMappingContainer : INotifyPropertyChanged
{
    #region Public Properties

    string DestinationPropertyDescription { get; }
    bool IsCleanupMapping { get; }
    /// <summary>
    /// IsDeleted and IsRenameCandidate are nullable, so each has a third, unset state besides true
    /// and false.
    /// </summary>
    bool? IsDeleted { get; set; }
    bool IsDirty { get; set; }
    bool IsOneTimeMapping { get; set; }
    bool? IsRenameCandidate { get; set; }
    bool IsTransitiveMapping { get; }

    int? MappingId { get; set; }
    MappingInfo MappingInfo { get; }
    string SourcePropertyDescription { get; }

    #endregion Public Properties

    #region Public Methods

    MappingContainer Clone();
    PropertyIdentifier? ValidateAndSetDestinationProperty(IPropertyItem propertyItemForValidation, PropertyIdentifier newDestProperty, bool oneTimeMapping, bool skipRefreshingProperties, GuardianInteractionMode interactionMode_Mapping, int? newActionType);
    void UnregisterForMappingInfoPropertyChange();
    void RefreshProperty(string propertyName);

    #endregion Public Methods
}
