/*
 * Defines the data transfer contracts for Guardian properties: cloud property associations,
 * parameterized properties with their parameter lists, drop-down items, property associations,
 * typed parameter values and a UV origin. Most values are nullable primitives, so each one can be
 * unset on its own. The two update methods on ICloudPropertyDetails take an Action<string, object>
 * callback that the caller supplies alongside the cloud properties involved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using Soap.CloudProperties.Models;
using Soap.GuardianLists;
using Soap.GuardianProperties;
using Soap.GuardianProperties.TaskDialogs;
using Soap.Models;
using Soap.MVVM.Converters;
using MelreNix.Model;
using System.Windows;
using System.Xml.Serialization;
using Soap.CustomControls;
using System.Windows.Controls;
using Soap.MVVM;

namespace Soap.GuardianDTOContract
{
    public interface ICloudPropertyDetails
    {
        IEnumerable<string> GetAssociatedCloudPropertiesGuids();

        void SetAssociatedProperties(IEnumerable<CloudProperty> cloudProperties);

        /// <summary>
        /// Unlike UpdateCloudPropertyDetails, this returns a bool, which gives the caller an
        /// outcome to branch on.
        /// </summary>
        bool UpdateAssociatedPropertyGuid(CloudProperty sourceCloudProperty, string destinationCloudPropertyGuid, Action<string, object> updateAction);

        void UpdateCloudPropertyDetails(CloudProperty sourceCloudProperty, CloudProperty destinationCloudProperty, Action<string, object> updateAction);
    }

    public interface IParameterizedProperty
    {
        string PropertyName { get; }
        string PropertyColumnName { get; set; }
        LoadIntersepter.ElementIdWrapper ElementIDWrapper { get;  }
        CloudProperty CloneGuardianCloudProperty { get; set; }

        IList<GuardianParameter> GuardianPropertyParameters { get; }
        IList<GuardianParameter> DefaultParameterCollection { get; }

        void ManageParameterAction(object parameter, object newSelectedValue);

        /// <summary>
        /// dropDownSelectionItem defaults to null, so a caller may pass only the new parameter
        /// value.
        /// </summary>
        void UpdateParameterValue(GuardianParameter newParameterValue, object dropDownSelectionItem=null);
    }


    public interface IDropDownItem
    {
        System.Nullable<int> ItemValue { get; set; }
        System.String DisplayValue { get; set; }

    }

    public interface IPropertyAssociation
    {
        System.Nullable<long> AssociatedElementId { get; set; }
        string AssociatedPropertyGuid { get; }
        string AssociatedPropertyName { get; set; }

        /// <summary>
        /// AssociatedPropertyGuid has no setter on this interface, so SetAssociatedGuid below is
        /// the only way to change it here; these Set methods return bool, unlike the plain property
        /// setters.
        /// </summary>
        bool SetAssociatedPropertyName(string value);

        System.Nullable<int> AssociatedPropertyType { get; set; }

        bool SetAssociatedGuid(string value);

        bool SetAssociatedElementId(long elementIdValue);

        void SetAssociatedProperty(CloudProperty cloudProperty, string associatedCloudGuid);

        List<ElementParameterWrapper> AssociatedProperties { get; set; }
    }

    /// <summary>
    /// Holds one parameter in typed slots: a nullable storage type number, plus separate nullable
    /// long, double, string and element id values, so any slot can stay unset.
    /// </summary>
    public interface IPropertyTypeParameter
    {
        string ParameterName { get; set; }
        System.Nullable<int> ParameterStorageType { get; set; }
        System.Nullable<long> ParemeterValue_Long { get; set; }
        System.Nullable<double> ParameterValue_Double { get; set; }
        string ParameterValue_String { get; set; }
        System.Nullable<int> ParameterValue_ElementID { get; set; }
        System.Nullable<bool> IsReadOnly { get; set; }
    }

    /// <summary>
    /// U and V are plain doubles and not nullable, so every origin carries both coordinates.
    /// </summary>
    public interface IUVOrigin
    {
        double U { get; set; }
        double V { get; set; }
    }



}
