/*
 * Wraps a Revit family parameter by adding instance, formula, reporting, read-only and shared
 * flags on top of the base wrapper, filled from one of three source kinds. The comparison first
 * runs the base check, then compares the flags one by one and stops at the first mismatch. It can
 * also compare values.
 */
using System;

using Autodesk.Revit.DB;

namespace Soap.NewDocLoader.FamilyMapper
{
    public class FamilyParameterWrapper : ParameterWrapper
    {
        public String ParameterFormula { get; set; } = string.Empty;
        public Boolean IsInstanceParam { get; set; }
        public Boolean IsDeterminedByFormula { get; set; } 
        public Boolean IsShared { get; set; }
        public Boolean IsReporting { get; set; }

        /// <summary>
        /// This overload leaves ParameterFormula at its empty-string default and
        /// IsDeterminedByFormula at false, because it never reads them from famParam.
        /// </summary>
        public FamilyParameterWrapper(Document document,
            FamilyType familyType, FamilyParameter famParam) : base(familyType, famParam, document)
        {
            IsInstanceParam = famParam.IsInstance;
            IsReporting = famParam.IsReporting;
            IsReadOnly = famParam.IsReadOnly;
            IsShared = famParam.IsShared;
        }

        public FamilyParameterWrapper(Document document, FamilyParameter param) : base(param, document)
        {
            IsInstanceParam = param.IsInstance;
            IsDeterminedByFormula = param.IsDeterminedByFormula;
            ParameterFormula = param.Formula;
            IsReporting = param.IsReporting;
            IsReadOnly = param.IsReadOnly;
            IsShared = param.IsShared;
        }

        /// <summary>
        /// For a plain Parameter, the instance flag comes from the caller and defaults to true. The
        /// formula fields keep their defaults.
        /// </summary>
        public FamilyParameterWrapper(Document document, Autodesk.Revit.DB.Parameter param, 
            bool isInstanceParam = true) : base(param, document)
        {
            IsInstanceParam = isInstanceParam;
            IsReadOnly = param.IsReadOnly;
            IsShared = param.IsShared;
        }

        /// <summary>
        /// Delegates only to the base comparer, so none of this class's flags take part in the
        /// result.
        /// </summary>
        public Boolean IsMatchByNameAndStorageType(FamilyParameterWrapper comparisonParameter,
            Boolean considerValue = false)
        {
            return base.ParameterComparer(comparisonParameter, false);
        }

        /// <summary>
        /// Returns true only if every listed check passes. The value check is added only when
        /// considerValue is true.
        /// </summary>
        public Boolean FamilyParameterComparer(FamilyParameterWrapper comparisonParameter, Boolean considerValue = false)
        {
            if (base.ParameterComparer(comparisonParameter, false) == false)
            {
                return false;
            }

            if (IsInstanceParam != comparisonParameter.IsInstanceParam)
            {
                return false;
            }

            if (IsDeterminedByFormula != comparisonParameter.IsDeterminedByFormula)
            {
                return false;
            }

            // The formulas are compared with string inequality, which is ordinal and
            // case-sensitive. For example, "a+b" and "A+B" count as different.
            if (ParameterFormula != comparisonParameter.ParameterFormula)
            {
                return false;
            }

            if (IsReadOnly != comparisonParameter.IsReadOnly)
            {
                return false;
            }

            if (IsReporting != comparisonParameter.IsReporting)
            {
                return false;
            }

            if (considerValue)
            {
                // The static base helper decides value equality for the two wrappers.
                if (ParameterWrapper.CompareParamWrapperValue(this, comparisonParameter) == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
