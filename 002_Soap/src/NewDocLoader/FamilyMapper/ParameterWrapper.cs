/*
 * Captures a Revit parameter as a comparable snapshot: its name, data type, storage type and id,
 * the value as text and, for element-id values, an identifier built from the element it points to.
 * Three constructors cover an element's Parameter, a FamilyParameter on its own with no value, and
 * a FamilyParameter read through a FamilyType. ParameterComparer matches two snapshots by name,
 * storage type and data type, and can also call CompareParamWrapperValue, which compares
 * element-id values by that identifier and all other values as text. InProjectParameterWrapper
 * only matches other project wrappers with the same read-only flag.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping;
using System;


namespace Soap.NewDocLoader.FamilyMapper
{
    public abstract partial class ParameterWrapper
    {
        public string ParameterName { get; set; }
        public ForgeTypeId ForgeParameterType { get; set; }
        /// <summary>
        /// Holds the value as text: integers and doubles through ToString, strings as stored, and
        /// element ids as their id value. It is empty when there is no value.
        /// </summary>
        public string ParameterValue_premitive { get; set; }
        /// <summary>
        /// Set only for element-id parameters that hold a valid id, from the element that id
        /// resolves to in the document. It is null otherwise, and always null from the
        /// FamilyParameter-only constructor.
        /// </summary>
        public BroadPropertyIdentifierWithItemElementId BroadParameterValuePIwId { get; set; }
        public StorageType ParameterStorageType { get; set; }
        public ElementId ParameterId { get; set; }
        public bool IsReadOnly { get; set; }
        public Document Document { get; set; }


        //.................Constructors...............................

        public ParameterWrapper(Parameter param, Document document)
        {
            this.Document = document;
            this.ParameterName = param.Definition.Name;
            this.ForgeParameterType = param.Definition.GetDataType();
            // The Parameter overloads read the storage type from the parameter itself, so setting
            // ParameterStorageType a few lines later does not affect them.
            this.ParameterValue_premitive = this.GetParameterValue(param);
            this.BroadParameterValuePIwId = this.GetParameterValue_elementId(document, param);
            this.ParameterStorageType = param.StorageType;
            this.ParameterId = param.Id;
        }


        /// <summary>
        /// Describes a family parameter without a family type, so there is no value: the text is
        /// empty and the identifier stays null. Two such element-id wrappers therefore compare as
        /// equal in value.
        /// </summary>
        public ParameterWrapper(FamilyParameter familyParameter, Document document)
        {
            this.Document = document;
            this.ParameterName = familyParameter.Definition.Name;
            this.ForgeParameterType = familyParameter.Definition?.GetDataType();
            this.ParameterValue_premitive = "";
            this.ParameterStorageType = familyParameter.StorageType;
            this.ParameterId = familyParameter.Id;
        }


        public ParameterWrapper(FamilyType familyType, FamilyParameter familyParameter, Document document)
        {
            this.Document = document;
            this.ParameterName = familyParameter.Definition.Name;
            this.ForgeParameterType = familyParameter.Definition?.GetDataType();
            // This must be set before the two value helpers below, because they switch on this
            // property and not on the parameter. If it were still at its default, the text would
            // come back empty and the identifier null.
            this.ParameterStorageType = familyParameter.StorageType;

            this.ParameterValue_premitive = this.GetParameterValue(familyType, familyParameter);
            this.BroadParameterValuePIwId = this.GetParameterValue_elementId(document, familyType, familyParameter);
            this.ParameterId = familyParameter.Id;
        }



        //.................Methods...............................

        /// <summary>
        /// Element id values are compared by what they name, because ids differ between
        /// documents; all other values are compared as text.
        /// </summary>
        public static bool CompareParamWrapperValue(ParameterWrapper one, ParameterWrapper two)
        {
            // Two nulls count as equal; one null counts as different.
            if (one == null || two == null)
                return one == two;

            // The branch follows the first wrapper's storage type only. ParameterComparer has
            // already required both storage types to match.
            if (one.ParameterStorageType == StorageType.ElementId)
            {
                var first = one.BroadParameterValuePIwId;
                var second = two.BroadParameterValuePIwId;
                if (first == null || second == null)
                    return first == null && second == null;
                // Element ids themselves are not compared. A match needs the same PropertyType,
                // ItemName and ParentName, so values from different documents can still match.
                return first.PropertyType == second.PropertyType && string.Equals(first.ItemName, second.ItemName) && string.Equals(first.ParentName, second.ParentName);
            }

            // Ordinal text match, so doubles written by ToString differ if any digit differs, e.g.
            // 1 and 1.0000001.
            return string.Equals(one.ParameterValue_premitive, two.ParameterValue_premitive);
        }

        /// <summary>
        /// Checks stop at the first mismatch: name ignoring case ("Width" matches "WIDTH"), then
        /// storage type, then data type, then the value only when asked. comparisonParameter must
        /// be non-null.
        /// </summary>
        protected bool ParameterComparer(ParameterWrapper comparisonParameter, bool considerValueAsWell)
        {
            // check parameter name
            if (!string.Equals(this.ParameterName, comparisonParameter.ParameterName, StringComparison.InvariantCultureIgnoreCase))
                return false;
            // check parameter storage type (double, string, int, elementid)
            if (this.ParameterStorageType != comparisonParameter.ParameterStorageType)
                return false;

            if (this.ForgeParameterType != comparisonParameter.ForgeParameterType)
                return false;

            // The value is checked last and only on request, so callers can match parameter
            // definitions whose values differ.
            if (considerValueAsWell && !CompareParamWrapperValue(this, comparisonParameter))
                return false;

            return true;
        }




        /// <summary>
        /// Reads the family type's current value for the parameter. A storage type outside the four
        /// cases leaves the empty string.
        /// </summary>
        private string GetParameterValue(FamilyType familyType, FamilyParameter familyParameter)
        {
            string parameterValue = string.Empty;

            switch (this.ParameterStorageType)
            {
                case StorageType.Integer:
                    parameterValue = familyType.AsInteger(familyParameter).ToString();
                    break;
                case StorageType.Double:
                    parameterValue = familyType.AsDouble(familyParameter).ToString();
                    break;
                case StorageType.String:
                    parameterValue = familyType.AsString(familyParameter);
                    break;
                case StorageType.ElementId:
                    parameterValue = familyType.AsElementId(familyParameter).GetIdValue().ToString();
                    break;
            }

            // AsString can give null, which is turned into an empty string here so that
            // comparisons always see text.
            parameterValue = parameterValue ?? string.Empty;
            return parameterValue;
        }


        private string GetParameterValue(Parameter parameter)
        {
            string parameterValue = string.Empty;
            // A parameter with no value returns an empty string before any typed read is tried.
            if (!parameter.HasValue)
                return parameterValue;

            switch (parameter.StorageType)
            {
                case StorageType.Integer:
                    parameterValue = parameter.AsInteger().ToString();
                    break;
                case StorageType.Double:
                    parameterValue = parameter.AsDouble().ToString();
                    break;
                case StorageType.String:
                    parameterValue = parameter.AsString();
                    break;
                case StorageType.ElementId:
                    parameterValue = parameter.AsElementId().GetIdValue().ToString();
                    break;
            }

            parameterValue = parameterValue ?? string.Empty;
            return parameterValue;
        }

        /// <summary>
        /// Returns null when the parameter has no value, does not store an element id, or holds the
        /// invalid id. Otherwise it looks up the element in the given document and builds its
        /// identifier.
        /// </summary>
        private BroadPropertyIdentifierWithItemElementId GetParameterValue_elementId(Document document, Parameter parameter)
        {
            if (!parameter.HasValue) return null;

            if (parameter.StorageType == StorageType.ElementId)
            {
                var elementId = parameter.AsElementId();

                if (elementId != null && elementId != ElementId.InvalidElementId)
                {
                    var elem = document.GetElement(elementId);
                    return BroadPropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(document, elem);
                }
            }

            return null;
        }

        /// <summary>
        /// Same as the overload above, but reads the value from the family type and relies on
        /// ParameterStorageType already being set.
        /// </summary>
        private BroadPropertyIdentifierWithItemElementId GetParameterValue_elementId(Document document, FamilyType familyType, FamilyParameter familyParameter)
        {
            if (this.ParameterStorageType == StorageType.ElementId)
            {
                var elementId = familyType.AsElementId(familyParameter);

                if (elementId != null && elementId != ElementId.InvalidElementId)
                {
                    var elem = document.GetElement(elementId);
                    return BroadPropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(document, elem);
                }
            }

            return null;
        }
    }



    public class InProjectParameterWrapper : ParameterWrapper
    {
        //..................Constructors................................
        public InProjectParameterWrapper(Document document, Parameter param) : base(param: param, document: document) { }


        //.................Methods.......................................

        public bool ProjectFamilyParameterComparer(ParameterWrapper parameterManager, bool compareValues)
        {
            // A wrapper of any other kind never matches, even with the same name, types and value.
            // The read-only flags must also agree before the shared checks run.
            if (parameterManager is InProjectParameterWrapper comparisonParameter)
            {
                if (this.IsReadOnly != comparisonParameter.IsReadOnly)
                    return false;

                return this.ParameterComparer(parameterManager, compareValues);
            }

            return false;
        }
    }

}
