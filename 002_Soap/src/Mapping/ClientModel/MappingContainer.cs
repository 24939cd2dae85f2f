/*
 * Wraps a MappingInfo model as a bindable view model. Its properties read and write through to the
 * model and raise change notifications, and a handler on the model's PropertyChanged event turns
 * model-side property names into refreshes of the derived display properties. New mappings come
 * from Create, which checks the destination name, builds a fresh MappingInfo, subscribes to it and
 * copies the source and destination identifiers into it. The static SetSourceProperty and
 * SetDestinationProperty copy an identifier field by field and mark the model dirty only when
 * something differed, and they work on a bare MappingInfo. The instance overloads add read-only
 * handling, create the model when it is missing and refresh the UI. A mapping with no destination
 * identifier is a cleanup mapping; otherwise it is transitive.
 */
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.ComponentModel;
using System.Linq;

namespace Soap.Mapping.ClientModel
{
    /// <summary>
    /// This class acts as the View(Client side) model for the Mapping tree item. It binds the MappingInfo with the view
    /// </summary>
    public class MappingContainer : NotifyPropertyBase, IMappingContainer
    {
        #region Private Fields

        private MappingInfo _MappingInfo;
        private bool? _isRenameCandidate;

        #endregion Private Fields

        #region Public Properties

        public MappingInfo MappingInfo
        {
            get { return _MappingInfo; }
            // Only the constructors and CreateMappingInfo assign this. The setter does not move
            // the PropertyChanged subscription, so each caller calls
            // RegisterForMappingInfoPropertyChange after assigning.
            private set
            {
                // Skips the notifications when the same instance, or an Equals-equal one, is
                // assigned again.
                if (Equals(_MappingInfo, value))
                {
                    return;
                }

                _MappingInfo = value;
                // Every derived property is refreshed because each one reads through MappingInfo.
                // IsDirty is refreshed here and by its own setter; the change handler never
                // refreshes it.
                RefreshProperty((nameof(IsDirty)));
                RefreshProperty(nameof(IsOneTimeMapping));
                RefreshProperty(nameof(MappingId));
                RefreshProperty(nameof(IsDeleted));
                RefreshProperty(nameof(IsTransitiveMapping));
                RefreshProperty(nameof(IsCleanupMapping));
                RefreshProperty(nameof(DestinationPropertyDescription));
                RefreshProperty(nameof(DestinationPropertyAnnotation));
                RefreshProperty(nameof(SourcePropertyDescription));
                RefreshProperty(nameof(MappingInfo));
            }
        }

        public bool IsDirty
        {
            get
            {
                // With no model the container reads as clean. The flag lives in
                // MappingInfo.IsModelDirty, not in this container.
                return MappingInfo?.IsModelDirty ?? false;
            }
            set
            {
                if (IsDirty == value)
                {
                    return;
                }
                // Without a model the value is dropped, but the notification still fires, so
                // bindings re-read false.
                if (MappingInfo != null)
                {
                    MappingInfo.IsModelDirty = value;
                }
                RefreshProperty(nameof(IsDirty));
            }
        }

        public bool IsOneTimeMapping
        {
            get { return MappingInfo?.IsOneTimeMapping ?? false; }
            set
            {
                if (IsOneTimeMapping == value)
                {
                    return;
                }
                if (MappingInfo != null)
                {
                    MappingInfo.IsOneTimeMapping = value;
                }
                RefreshProperty(nameof(IsOneTimeMapping));
            }
        }

        public int? MappingId
        {
            get { return MappingInfo?.MappingId; }
            set
            {
                if (Nullable.Equals(MappingId, value))
                {
                    return;
                }
                // The dirty mark is set only when a model exists to take the new id, whereas
                // IsDeleted below marks dirty even without one.
                if (MappingInfo != null)
                {
                    MappingInfo.MappingId = value;
                    // SetDirty goes through the IsDirty setter, so the mark lands in
                    // MappingInfo.IsModelDirty.
                    this.SetDirty();
                }
                RefreshProperty(nameof(MappingId));
            }
        }

        public bool? IsDeleted
        {
            get { return MappingInfo?.IsDeleted; }
            set
            {
                if (Nullable.Equals(IsDeleted, value))
                {
                    return;
                }
                if (MappingInfo != null)
                {
                    MappingInfo.IsDeleted = value;
                }
                this.SetDirty();
                RefreshProperty(nameof(IsDeleted));
            }
        }

        /// <summary>
        /// Both flags come from the same null test, so exactly one of them is true. With no
        /// MappingInfo, null-propagation yields null, which makes IsCleanupMapping true and
        /// IsTransitiveMapping false.
        /// </summary>
        public bool IsTransitiveMapping => MappingInfo?.DestinationPropertyIdentifier != null;

        public bool IsCleanupMapping => MappingInfo?.DestinationPropertyIdentifier == null;

        /// <summary>
        /// This is the property that will be used to show in the UI Description for Source Side
        /// </summary>
        public string SourcePropertyDescription => MappingInfo?.SourcePropertyIdentifier?.ToString() ?? string.Empty;

        /// <summary>
        /// Passes IsCleanupMapping so that the static helper and this property classify the mapping
        /// the same way.
        /// </summary>
        public string DestinationPropertyDescription => GetDestinationPropertyDescription(MappingInfo, IsCleanupMapping);

        public string DestinationPropertyAnnotation => GetDestinationPropertyAnnotation(MappingInfo, IsCleanupMapping);

        /// <summary>
        /// Returns a short form of the destination shared-parameter GUID for transitive mappings
        /// whose source property is a shared parameter, and an empty string otherwise. The test is
        /// on the source property type. Callers must pass a non-null mappingInfo when
        /// isCleanupMapping is false, because SourcePropertyIdentifier is read without a null
        /// check.
        /// </summary>
        public static string GetDestinationPropertyAnnotation(MappingInfo mappingInfo, bool isCleanupMapping)
        {
            if (!isCleanupMapping)
            {
                if (mappingInfo.SourcePropertyIdentifier.PropertyType == (int)PropertyType.PT_SHARED)
                {
                    return RevitUtils.SharedParams.GetShortGuid(mappingInfo?.DestinationPropertyIdentifier?.GuidValue);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Cleanup mappings get one of two resource hints, transitive mappings get the destination
        /// identifier's text, and a null model gives an empty string.
        /// </summary>
        public static string GetDestinationPropertyDescription(MappingInfo mappingInfo, bool isCleanupMapping)
        {
            if (mappingInfo != null)
            {
                if (isCleanupMapping)
                {
                    int? destinationPropertyType = mappingInfo.SourcePropertyIdentifier?.PropertyType;

                    // The shared-parameter hint needs the source type to be a defined PropertyType
                    // value; any other value falls through to the generic cleanup hint.
                    if (Enum.IsDefined(typeof(MelreNix.Model.PropertyType), destinationPropertyType))
                    {
                        // Example: a shared-parameter source with a null ActionType shows the
                        // shared-parameter hint, and so does any source whose ActionType is
                        // IgnoreSourceCloudProperty. A shared source with some other action type
                        // shows the generic hint.
                        if ((destinationPropertyType.Value == (int)PropertyType.PT_SHARED && mappingInfo.ActionType == null)
                            || mappingInfo.ActionType == (int)MappingActionType.IgnoreSourceCloudProperty)
                        {
                            return Resources.ContentLoader_View_CleanupMappingClueForSharedParam;
                        }
                    }

                    return Resources.ContentLoader_View_CleanupMappingClue;
                }

                // Reached only for transitive mappings, where the destination identifier is
                // non-null whenever isCleanupMapping was derived from this same model.
                return mappingInfo.DestinationPropertyIdentifier.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// This is a flag used for rename rule to indicate that this property is a rename candidate. This flag is not
        /// yet serialized or has any relationship with mapping model
        /// </summary>
        public bool? IsRenameCandidate
        {
            get
            {
                return _isRenameCandidate;
            }
            set
            {
                if (Nullable.Equals(_isRenameCandidate, value))
                {
                    return;
                }
                _isRenameCandidate = value;
                RefreshProperty(nameof(IsRenameCandidate));
                RefreshProperty(nameof(IsRenameCandidate));
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Wraps an existing model. mappingInfo must be non-null, because the subscription step
        /// dereferences it. The IsDirty assignment runs before the model is attached, so it leaves
        /// the model's IsModelDirty untouched.
        /// </summary>
        public MappingContainer(MappingInfo mappingInfo)
        {
            IsDirty = false;
            MappingInfo = mappingInfo;
            RegisterForMappingInfoPropertyChange();
        }

        private void RegisterForMappingInfoPropertyChange()
        {
            // Removing the handler before adding it keeps a single subscription, even if this runs
            // again for the same model. Removing a handler that is not attached does nothing for
            // .NET events.
            this.MappingInfo.PropertyChanged -= MappingInfo_PropertyChanged;
            this.MappingInfo.PropertyChanged += MappingInfo_PropertyChanged;
        }

        /// <summary>
        /// Maps a model-side property name to the container properties that depend on it. Names not
        /// matched by any branch cause no refresh.
        /// </summary>
        private void MappingInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool suppressPropertyChangedEventTracing = false;
            if (MappingInfo != null)
            {
                // While the model suppresses events, nothing is refreshed here. A
                // SupressPropertyChangedEvent notification that arrives once the flag is false
                // triggers the full refresh below, which catches up on changes skipped in the
                // meantime.
                if (MappingInfo.SupressPropertyChangedEvent)
                {
                    suppressPropertyChangedEventTracing = true;
                }
            }

            if (!suppressPropertyChangedEventTracing)
            {
                // allpropertydummy is the name the static SetDestinationProperty passes to
                // mappingInfo.RefreshProperty, asking for every derived property to be re-read.
                if (string.Equals(e.PropertyName, "SupressPropertyChangedEvent") || string.Equals(e.PropertyName, "allpropertydummy"))
                {
                    RefreshProperty(nameof(DestinationPropertyDescription));
                    RefreshProperty(nameof(DestinationPropertyAnnotation));
                    RefreshProperty(nameof(MappingInfo));
                    RefreshProperty(nameof(IsDeleted));
                    RefreshProperty(nameof(SourcePropertyDescription));
                    RefreshProperty(nameof(IsOneTimeMapping));
                    RefreshProperty(nameof(MappingId));
                    RefreshProperty(nameof(IsTransitiveMapping));
                    RefreshProperty(nameof(IsCleanupMapping));
                }
                else if (
                    string.Equals(e.PropertyName, "CreatedByName")
                    || string.Equals(e.PropertyName, "CreatedDate")
                    || string.Equals(e.PropertyName, "CreatedDateLocalTime")
                    || string.Equals(e.PropertyName, "CreatedFriendlyDate")
                    || string.Equals(e.PropertyName, "DevCaption")
                    || string.Equals(e.PropertyName, "IsModelDirty")
                    || string.Equals(e.PropertyName, "IsRenamedByUser")
                    || string.Equals(e.PropertyName, "MappingPropertyType")
                    || string.Equals(e.PropertyName, "ModifiedByName")
                    || string.Equals(e.PropertyName, "ModifiedDate")
                    || string.Equals(e.PropertyName, "ModifiedDateLocalTime")
                    || string.Equals(e.PropertyName, "ModifiedFriendlyDate")
                    || string.Equals(e.PropertyName, "VersionNo")
                    || string.Equals(e.PropertyName, "ActionType")
                    || string.Equals(e.PropertyName, "History")
                    )
                {
                }
                else if (string.Equals(e.PropertyName, "DestinationPIDescription") || string.Equals(e.PropertyName, "DestinationPropertyIdentifier"))
                {
                    // Metadata names such as CreatedDate, ActionType and IsModelDirty fall into
                    // the empty branch above and refresh nothing. A destination change affects
                    // both the text and the shared-parameter annotation.
                    this.RefreshProperty(nameof(DestinationPropertyDescription));
                    this.RefreshProperty(nameof(DestinationPropertyAnnotation));
                    this.RefreshProperty(nameof(MappingInfo));
                }
                else if (string.Equals(e.PropertyName, "IsDeleted"))
                {
                    // Deletion refreshes both descriptions and the annotation as well as the flag,
                    // so that views bound to them re-evaluate.
                    this.RefreshProperty(nameof(IsDeleted));
                    this.RefreshProperty(nameof(SourcePropertyDescription));
                    this.RefreshProperty(nameof(DestinationPropertyDescription));
                    this.RefreshProperty(nameof(DestinationPropertyAnnotation));
                    this.RefreshProperty(nameof(MappingInfo));
                }
                else if (string.Equals(e.PropertyName, "IsOneTimeMapping"))
                {
                    this.RefreshProperty(nameof(IsOneTimeMapping));
                    this.RefreshProperty(nameof(MappingInfo));
                }
                else if (string.Equals(e.PropertyName, "MappingId"))
                {
                    this.RefreshProperty(nameof(MappingId));
                    this.RefreshProperty(nameof(MappingInfo));
                }
                else if (string.Equals(e.PropertyName, "SourcePropertyIdentifier"))
                {
                    this.RefreshProperty(nameof(SourcePropertyDescription));
                    this.RefreshProperty(nameof(MappingInfo));
                }
            }
        }

        /// <summary>
        /// Detaches the handler so the model's event no longer holds a reference to this container.
        /// MappingInfo must be non-null.
        /// </summary>
        public void UnregisterForMappingInfoPropertyChange()
        {
            this.MappingInfo.PropertyChanged -= MappingInfo_PropertyChanged;
        }

        /// <summary>
        /// Returns null when the destination name is rejected, and otherwise a new container with a
        /// fresh model. The check runs only when both propertyItemForValidation and destProperty
        /// are given.
        /// </summary>
        public static MappingContainer Create(IPropertyItem propertyItemForValidation, PropertyIdentifier sourceProperty, PropertyIdentifier destProperty, bool oneTimeMapping, GuardianInteractionMode interactionMode_Mapping,
            int? newActionType)
        {
            bool canDestPropertyBeMapped = true;
            if (propertyItemForValidation != null && destProperty != null)
            {
                string destName = destProperty.ItemName;
                // A name that IsValidRevitName accepts passes directly. An invalid one passes only
                // if it matches, ignoring case, one of the names GetOtherTakenNames returns; a
                // null list rejects it. Example: destination "Area" judged invalid with a taken
                // list of ["area"] gives true, so the container is built.
                if (!RevitUtils.IsValidRevitName(destName, propertyItemForValidation.PropertyType, propertyItemForValidation.IsBuiltInCategotyItem))
                {
                    canDestPropertyBeMapped = propertyItemForValidation.GetOtherTakenNames(propertyItemForValidation.DocumentEntityManager)?
                        .OrderBy(x => x)
                        .Any<string>(x => string.Equals(x, destName, StringComparison.InvariantCultureIgnoreCase)) ?? false;
                }
            }
            if (!canDestPropertyBeMapped)
            {
                return null;
            }
            else
            {
                return new MappingContainer(sourceProperty, destProperty, oneTimeMapping, interactionMode_Mapping, newActionType);
            }
        }

        private MappingContainer(PropertyIdentifier sourceProperty, PropertyIdentifier destProperty, bool oneTimeMapping, GuardianInteractionMode interactionMode_Mapping,
            int? newActionType)
        {
            // Order matters: MappingInfo must exist and be subscribed before source and
            // destination are set, and the one-time flag is enforced last (read-only mapping
            // makes one-time mappings only, as CreateMappingInfo does).
            oneTimeMapping |= interactionMode_Mapping == GuardianInteractionMode.Readonly;
            this.CreateMappingInfo(oneTimeMapping, interactionMode_Mapping);
            SetSourceProperty(sourceProperty, oneTimeMapping, interactionMode_Mapping);
            SetDestinationProperty(destProperty, oneTimeMapping, false, interactionMode_Mapping, newActionType);
            if (MappingInfo.IsOneTimeMapping != oneTimeMapping)
            {
                MappingInfo.IsOneTimeMapping = oneTimeMapping;
            }

        }

        /// <summary>
        /// Routes through the IsDirty setter, so the flag is stored on MappingInfo and a
        /// notification fires.
        /// </summary>
        private void SetDirty()
        {
            this.IsDirty = true;
        }

        /// <summary>
        /// Replaces MappingInfo with a new model, sets its one-time flag (forced true in read-only
        /// mode), its id of 0 and its creator details, then subscribes. Because subscription comes
        /// last, this container's handler does not react to these initial assignments.
        /// </summary>
        private MappingInfo CreateMappingInfo(bool oneTimeMapping, GuardianInteractionMode interactionMode_Mapping)
        {
            IsDirty = true;
            // The MappingInfo setter refreshes every derived property for the new model.
            MappingInfo = Soap.Models.MappingInfo.Create();
            if (interactionMode_Mapping == GuardianInteractionMode.Readonly)
            {
                IsOneTimeMapping = true;
            }
            else
            {
                IsOneTimeMapping = oneTimeMapping;
            }
            MappingInfo.MappingId = 0;
            MappingInfo.CreatedByName = SoapApplication.LicenseInfo?.UserName;
            // Creation time is stored in UTC.
            MappingInfo.CreatedDate = DateTime.UtcNow;
            RegisterForMappingInfoPropertyChange();
            return MappingInfo;
        }

        /// <summary>
        /// Copies newSourceProperty into the model's existing source identifier field by field
        /// instead of replacing the object, so anything holding that identifier sees the new
        /// values. A null argument clears the source and always counts as a change. IsModelDirty is
        /// set when any field differed, but it is never cleared here.
        /// </summary>
        public static PropertyIdentifier SetSourceProperty(MappingInfo mappingInfo, PropertyIdentifier newSourceProperty)
        {
            bool isChanged = false;
            if (newSourceProperty != null)
            {
                if (mappingInfo.SourcePropertyIdentifier == null)
                {
                    mappingInfo.SourcePropertyIdentifier = new PropertyIdentifier();
                    isChanged = true;
                }
                var sourcePropertyIdentifier = mappingInfo.SourcePropertyIdentifier;
                // Null and 0 category ids compare equal. When the category changes, the parent
                // name is copied along with it, so the later ParentName test finds the two equal.
                if ((sourcePropertyIdentifier?.CategoryId ?? 0) != (newSourceProperty.CategoryId ?? 0))
                {
                    sourcePropertyIdentifier.CategoryId = newSourceProperty.CategoryId;
                    sourcePropertyIdentifier.ParentName = newSourceProperty.ParentName;
                    isChanged = true;
                }
                if (sourcePropertyIdentifier.ItemForgeTypeId != newSourceProperty.ItemForgeTypeId)
                {
                    sourcePropertyIdentifier.ItemForgeTypeId = newSourceProperty.ItemForgeTypeId;
                    isChanged = true;
                }
                if (sourcePropertyIdentifier.ItemName != newSourceProperty.ItemName)
                {
                    sourcePropertyIdentifier.ItemName = newSourceProperty.ItemName;
                    isChanged = true;
                }
                if (sourcePropertyIdentifier.ParentName != newSourceProperty.ParentName)
                {
                    sourcePropertyIdentifier.ParentName = newSourceProperty.ParentName;
                    isChanged = true;
                }
                if (sourcePropertyIdentifier.PropertyType != newSourceProperty.PropertyType)
                {
                    sourcePropertyIdentifier.PropertyType = newSourceProperty.PropertyType;
                    isChanged = true;
                }
                if (sourcePropertyIdentifier.GuidValue != newSourceProperty.GuidValue)
                {
                    sourcePropertyIdentifier.GuidValue = newSourceProperty.GuidValue;
                    isChanged = true;
                }
                // Shared-parameter info is replaced unless the current value reports AreEqual with
                // the new one. When both are null nothing is written, so a null/null pair is not a
                // change.
                if (!(sourcePropertyIdentifier.SharedParameterInfo?.AreEqual(newSourceProperty.SharedParameterInfo) == true))
                {
                    if (sourcePropertyIdentifier.SharedParameterInfo != null || newSourceProperty.SharedParameterInfo != null)
                    {
                        sourcePropertyIdentifier.SharedParameterInfo = newSourceProperty.SharedParameterInfo;
                        isChanged = true;
                    }
                }
                if ((sourcePropertyIdentifier?.PropertyIdentifierId ?? 0) != (newSourceProperty.PropertyIdentifierId ?? 0))
                {
                    // A null incoming id is stored as 0, matching the null-as-0 comparison above.
                    sourcePropertyIdentifier.PropertyIdentifierId = newSourceProperty.PropertyIdentifierId ?? 0;
                    isChanged = true;
                }
            }
            else
            {
                mappingInfo.SourcePropertyIdentifier = null;
                isChanged = true;
            }

            if (isChanged)
            {
                mappingInfo.IsModelDirty = true;
            }
            return mappingInfo.SourcePropertyIdentifier;
        }

        /// <summary>
        /// Treats read-only mode as one-time, creates the model when missing, hands the copy to the
        /// static overload, reapplies the one-time flag and refreshes the source text.
        /// </summary>
        private PropertyIdentifier SetSourceProperty(PropertyIdentifier newSourceProperty, bool oneTimeMapping, GuardianInteractionMode interactionMode_Mapping)
        {
            oneTimeMapping |= interactionMode_Mapping == GuardianInteractionMode.Readonly;
            if (MappingInfo == null)
            {
                this.CreateMappingInfo(oneTimeMapping, interactionMode_Mapping);
            }
            int sourcePropertyIdentifierIdBefore = 0;

            SetSourceProperty(this.MappingInfo, newSourceProperty);

            if (sourcePropertyIdentifierIdBefore != 0)
            {
                SetDirty();
            }
            // The flag is written straight to the model, so any notification for it reaches the UI
            // through MappingInfo_PropertyChanged, which refreshes IsOneTimeMapping when the model
            // raises that name.
            if (MappingInfo.IsOneTimeMapping != oneTimeMapping)
            {
                MappingInfo.IsOneTimeMapping = oneTimeMapping;
            }
            this.RefreshProperty(nameof(SourcePropertyDescription));
            return MappingInfo.SourcePropertyIdentifier;
        }

        /// <summary>
        /// Sets the destination-property for the mapping model. If newDestProperty is null, it "clears" the destination property, making it a cleanup mapping.
        /// </summary>
        public static PropertyIdentifier SetDestinationProperty(MappingInfo mappingInfo, PropertyIdentifier newDestProperty,
            bool skipRefreshingProperties, int? newActionType)
        {
            bool isChanged = false;

            if (newDestProperty != null)
            {
                if (mappingInfo.DestinationPropertyIdentifier == null)
                {
                    mappingInfo.SetDesitnation(new PropertyIdentifier(), (int)MappingActionType.Transitive);
                    isChanged = true;
                }
                // The destination is edited on a clone and written back through SetDesitnation
                // with the Transitive action type, whereas the source copy edits the stored
                // identifier in place. When no destination exists, an empty identifier is
                // installed first, which turns a cleanup mapping into a transitive one.
                PropertyIdentifier destinationPropertyIdentifier = mappingInfo.DestinationPropertyIdentifier.Clone();
                if ((destinationPropertyIdentifier?.CategoryId ?? 0) != (newDestProperty.CategoryId ?? 0))
                {
                    destinationPropertyIdentifier.CategoryId = newDestProperty.CategoryId;
                    destinationPropertyIdentifier.ParentName = newDestProperty.ParentName;
                    isChanged = true;
                }
                if (!String.Equals(destinationPropertyIdentifier.ItemForgeTypeId, newDestProperty.ItemForgeTypeId))
                {
                    destinationPropertyIdentifier.ItemForgeTypeId = newDestProperty.ItemForgeTypeId;
                    isChanged = true;
                }
                if (destinationPropertyIdentifier.ItemName != newDestProperty.ItemName)
                {
                    destinationPropertyIdentifier.ItemName = newDestProperty.ItemName;
                    isChanged = true;
                }
                if (destinationPropertyIdentifier.ParentName != newDestProperty.ParentName)
                {
                    destinationPropertyIdentifier.ParentName = newDestProperty.ParentName;
                    isChanged = true;
                }
                if (destinationPropertyIdentifier.PropertyType != newDestProperty.PropertyType)
                {
                    destinationPropertyIdentifier.PropertyType = newDestProperty.PropertyType;
                    isChanged = true;
                }
                if (destinationPropertyIdentifier.GuidValue != newDestProperty.GuidValue)
                {
                    destinationPropertyIdentifier.GuidValue = newDestProperty.GuidValue;
                    isChanged = true;
                }

                if (!(destinationPropertyIdentifier.SharedParameterInfo?.AreEqual(newDestProperty.SharedParameterInfo) == true))
                {
                    if (destinationPropertyIdentifier.SharedParameterInfo != null || newDestProperty.SharedParameterInfo != null)
                    {
                        destinationPropertyIdentifier.SharedParameterInfo = newDestProperty.SharedParameterInfo;
                        isChanged = true;
                    }
                }

                if ((destinationPropertyIdentifier?.PropertyIdentifierId ?? 0) != (newDestProperty.PropertyIdentifierId ?? 0))
                {
                    destinationPropertyIdentifier.PropertyIdentifierId = newDestProperty.PropertyIdentifierId ?? 0;
                    isChanged = true;
                }

                // A null or empty incoming CloudPropertyGuid never overwrites an existing one;
                // only a non-empty, different value is copied.
                if (!string.IsNullOrEmpty(newDestProperty?.CloudPropertyGuid)
                    && !String.Equals(destinationPropertyIdentifier.CloudPropertyGuid, newDestProperty.CloudPropertyGuid))
                {
                    destinationPropertyIdentifier.CloudPropertyGuid = newDestProperty.CloudPropertyGuid;
                    isChanged = true;
                }
                // Called whether or not any field changed.
                mappingInfo.SetDesitnation(destinationPropertyIdentifier, (int)MappingActionType.Transitive);
            }
            else
            {
                // Clearing the destination makes this a cleanup mapping with newActionType. It
                // counts as a change only when SetDesitnation returns true.
                if (mappingInfo.SetDesitnation(null, newActionType))
                {
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                mappingInfo.IsModelDirty = true;
            }
            // Unless skipped, the catch-all name makes a subscribed container refresh all of its
            // derived properties.
            if (!skipRefreshingProperties)
            {
                mappingInfo.RefreshProperty("allpropertydummy");
            }
            return mappingInfo.DestinationPropertyIdentifier;
        }

        /// <summary>
        /// Applies the same name check as Create before setting the destination. A null return can
        /// mean either a rejection or a cleared destination, because the setter returns the
        /// destination identifier, which is null for a cleanup mapping.
        /// </summary>
        public PropertyIdentifier ValidateAndSetDestinationProperty(IPropertyItem propertyItemForValidation, PropertyIdentifier newDestProperty, bool oneTimeMapping,
            bool skipRefreshingProperties, GuardianInteractionMode interactionMode_Mapping, int? newActionType)
        {
            bool canDestPropertyBeMapped = true;
            if (propertyItemForValidation != null && newDestProperty != null)
            {
                string destName = newDestProperty.ItemName;
                if (!RevitUtils.IsValidRevitName(destName, propertyItemForValidation.PropertyType, propertyItemForValidation.IsBuiltInCategotyItem))
                {
                    canDestPropertyBeMapped = propertyItemForValidation.GetOtherTakenNames(propertyItemForValidation.DocumentEntityManager)?
                        .OrderBy(x => x)
                        .Any<string>(x => string.Equals(x, destName, StringComparison.InvariantCultureIgnoreCase)) ?? false;
                }
            }
            if (!canDestPropertyBeMapped)
            {
                return null;
            }
            else
            {
                return this.SetDestinationProperty(newDestProperty, oneTimeMapping, skipRefreshingProperties, interactionMode_Mapping, newActionType);
            }
        }

        /// <summary>
        /// Instance counterpart of the static overload: read-only mode forces one-time, the model
        /// is created when missing, and the destination text is refreshed afterwards.
        /// </summary>
        private PropertyIdentifier SetDestinationProperty(PropertyIdentifier newDestProperty, bool oneTimeMapping,
            bool skipRefreshingProperties, GuardianInteractionMode interactionMode_Mapping, int? newActionType)
        {
            oneTimeMapping |= interactionMode_Mapping == GuardianInteractionMode.Readonly;
            if (MappingInfo == null)
            {
                this.CreateMappingInfo(oneTimeMapping, interactionMode_Mapping);
            }
            int destinationPropertyIdentifierIdBefore = 0;
            SetDestinationProperty(MappingInfo, newDestProperty, skipRefreshingProperties, newActionType);
            if (MappingInfo.IsOneTimeMapping != oneTimeMapping)
            {
                MappingInfo.IsOneTimeMapping = oneTimeMapping;
            }
            if (destinationPropertyIdentifierIdBefore != 0)
            {
                SetDirty();
            }
            RefreshProperty(nameof(DestinationPropertyDescription));
            return MappingInfo.DestinationPropertyIdentifier;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// With a model, the copy gets a cloned MappingInfo and its own subscription, and
        /// IsRenameCandidate starts as null. Without a model, MemberwiseClone copies the fields as
        /// they are.
        /// </summary>
        public MappingContainer Clone()
        {
            var mappingInfo = this.MappingInfo?.Clone();
            if (mappingInfo != null)
            {
                return new MappingContainer(mappingInfo);
            }

            return MemberwiseClone() as MappingContainer;
        }

        #endregion Public Methods
    }
}
