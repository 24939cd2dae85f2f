/*
 * Links one backing object, either a cloud property or a Guardian parameter, to an associated
 * element id, property name and GUID, all reached through explicit IPropertyAssociation members.
 * The constructor used decides which backing field is set; the other stays null for the object's
 * life. AssociatedPropertyType chooses where the GUID is read and written: the arrowhead kind uses
 * the parameter's ordinate dimension tick-mark details, and the line pattern kind uses the cloud
 * property's line style details. SetAssociatedProperty is the combined entry point that copies
 * line pattern details and then records the name and GUID through the other setters.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.GuardianDTOContract;
using Soap.Models;
using MelreNix.Model;
using System;
using System.Collections.Generic;

namespace Soap.Mapping.ClientModel
{
    [Serializable]
    public class PropertyAssociation : IPropertyAssociation
    {
        /// <summary>
        /// Backing object for the LinePattern kind; null when the instance was built from a
        /// GuardianParameter.
        /// </summary>
        private CloudProperty _cloudProperty;
        private long? _associatedElementId;
        private string _associatedPropertyName;
        /// <summary>
        /// Backing object for the arrowhead kind; null when the instance was built from a
        /// CloudProperty.
        /// </summary>
        private readonly GuardianParameter _guardianParameter;

        /// <summary>
        /// Skipped by JSON serialization and marked ComparerIgnore, so this list is runtime-only
        /// state.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public List<ElementParameterWrapper> AssociatedProperties { get; set; }

        public PropertyAssociation(CloudProperty cloudProperty, GuardianPropertyKinds associatedPropertyType)
        {
            _cloudProperty = cloudProperty;
            // Stored as an int to match the casts in the switches below; because the setter is
            // public, the kind can later be changed so it no longer matches the backing object.
            this.AssociatedPropertyType = (int)associatedPropertyType;
        }

        public PropertyAssociation(GuardianParameter guardianParameter, GuardianPropertyKinds associatedPropertyType)
        {
            _guardianParameter = guardianParameter;
            this.AssociatedPropertyType = (int)associatedPropertyType;
        }

        /// <summary>
        /// The interface setter stores without comparing, unlike SetAssociatedElementId, which also
        /// reports whether the value changed.
        /// </summary>
        long? IPropertyAssociation.AssociatedElementId
        {
            get => _associatedElementId;
            set => _associatedElementId = value;
        }

        string IPropertyAssociation.AssociatedPropertyName
        {
            get => _associatedPropertyName;
            set => _associatedPropertyName = value;
        }

        /// <summary>
        /// Returns the linked GUID only for ticks backed by a GuardianParameter or for line styles
        /// whose cloud property is a line style; everything else gives an empty string.
        /// </summary>
        string IPropertyAssociation.AssociatedPropertyGuid
        {
            get
            {
                if (AssociatedPropertyType != null)
                {
                    switch (AssociatedPropertyType.Value)
                    {
                        case ((int)GuardianPropertyKinds.SystemFamilyType_Arrowhead):
                            // An instance built from a CloudProperty has no parameter here, so it
                            // falls through to the empty string.
                            if (_guardianParameter != null)
                            {
                                return _guardianParameter.OrdinateDimensionSettingDetails.OriginTickMarkGuid;
                            }

                            break;

                        case ((int)GuardianPropertyKinds.LinePattern):
                            // _cloudProperty is dereferenced here without a guard, so the
                            // LinePattern kind requires the cloud-property constructor.
                            if (_cloudProperty.PropertyType is (int)PropertyType.PT_LINESTYLE)
                            {
                                // If LineStyleDetails is missing, this returns null rather than
                                // the empty string.
                                return _cloudProperty?.LineStyleDetails?.LinePatternCloudPropertyGuid;
                            }

                            break;
                    }
                }

                return string.Empty;
            }
        }

        public int? AssociatedPropertyType { get; set; }

        /// <summary>
        /// Always returns true, whether or not anything was written.
        /// </summary>
        bool IPropertyAssociation.SetAssociatedGuid(string value)
        {
            if (AssociatedPropertyType != null)
            {
                switch (AssociatedPropertyType.Value)
                {
                    case ((int)GuardianPropertyKinds.SystemFamilyType_Arrowhead):
                        if (_guardianParameter != null)
                        {
                            // OrdinateDimensionSettingDetails must be non-null for the tick kind.
                            if (!Equals(_guardianParameter.OrdinateDimensionSettingDetails.OriginTickMarkGuid, value))
                            {
                                _guardianParameter.OrdinateDimensionSettingDetails.OriginTickMarkGuid = value;
                            }
                        }
                        break;

                    case ((int)GuardianPropertyKinds.LinePattern):
                        {
                            if (_cloudProperty.PropertyType is (int)PropertyType.PT_LINESTYLE)
                            {
                                // LineStyleDetails must be non-null here, because the assignment
                                // below dereferences it.
                                if (!Equals(_cloudProperty?.LineStyleDetails.LinePatternCloudPropertyGuid, value))
                                {
                                    _cloudProperty.LineStyleDetails.LinePatternCloudPropertyGuid = value;
                                }
                            }

                            break;
                        }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the stored id actually changed.
        /// </summary>
        bool IPropertyAssociation.SetAssociatedElementId(long elementIdValue)
        {
            // A nullable compared with a plain long: a stored null differs from every value, so
            // the first call returns true; for example, a stored 5 with an incoming 5 returns
            // false.
            if (_associatedElementId != elementIdValue)
            {
                _associatedElementId = elementIdValue;
                return true;
            }
            return false;
        }

        bool IPropertyAssociation.SetAssociatedPropertyName(string propertyName)
        {
            // object.Equals treats two nulls as equal, so setting null over null reports no
            // change.
            if (!Equals(_associatedPropertyName, propertyName))
            {
                _associatedPropertyName = propertyName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null associated property is ignored; an empty associatedCloudGuid falls back to that
        /// property's own GUID.
        /// </summary>
        void IPropertyAssociation.SetAssociatedProperty(CloudProperty associatedCloudProperty, string associatedCloudGuid)
        {
            if (associatedCloudProperty != null)
            {
                if (associatedCloudProperty.PropertyType == 105)
                {
                    if (_cloudProperty.PropertyType == (int)PropertyType.PT_LINESTYLE)
                    {
                        var lineStylePropertyDetails = this._cloudProperty?.LineStyleDetails;
                        if (lineStylePropertyDetails == null)
                        {
                            // A line style without details cannot receive the line pattern, so
                            // this fails loudly instead of dropping it.
                            throw new InvalidOperationException("_lineStylePropertyDetails is null");
                        }
                        // The line style takes both the pattern details and the pattern's display
                        // name before the GUID is recorded.
                        lineStylePropertyDetails.LinePattern = associatedCloudProperty.LinePatternDetails;
                        lineStylePropertyDetails.LinePatternName = associatedCloudProperty.PropertyBasicInfo.PropertyName;
                    }
                }
                ((IPropertyAssociation)this).SetAssociatedPropertyName(
                    associatedCloudProperty.PropertyBasicInfo.PropertyName);
                ((IPropertyAssociation)this).SetAssociatedGuid(
                    String.IsNullOrEmpty(associatedCloudGuid) ? associatedCloudProperty.CloudPropertyGuid : associatedCloudGuid);
            }
        }
    }
}
