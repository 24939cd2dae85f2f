/*
 * Converts dimension equality label settings between Revit's DimensionEqualityLabelFormatting
 * objects and the guardian DimensionEqualityFormula model, and builds a one-line text caption from
 * the guardian list. SetDimensionEqualityFormula reads Revit entries into a GuardianParameter and
 * PrepareDimensionEqualityFromGuardianParameter turns guardian entries back into Revit objects.
 * Format options in both directions go through FormatOptionAdapter. UpdateGuardianEqualityFormula
 * fills missing count ids and recomputes the ValidFormatOption flag from whether format details
 * are present.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.Models.Enums;
using DimensionEqualityLabelFormatting = Autodesk.Revit.DB.DimensionEqualityLabelFormatting;
using LabelType = Autodesk.Revit.DB.LabelType;
using Resource = Soap.Properties.Resources;

namespace Soap.ClientModel.SpecialParameters
{
    /// <summary>
    /// Handle CRUD opreations for guardian dimension equality formula. 
    /// </summary>
    public class DimensionEqualityFormulaAdapter
    {
        private const string Caption_Space = " ";
        /// <summary>
        /// These resource captions are read once, when the class is first initialised, so later
        /// calls keep the values loaded at that moment.
        /// </summary>
        private static readonly string Caption_TotalLength = Resource.Caption_TotalLength;
        private static readonly string Caption_NumberWitnessLines = Resource.Caption_WitnessLines;
        private static readonly string Caption_NumberSegment = Resource.Caption_Quantity;
        private static readonly string Caption_LengthSegment = Resource.Caption_Length;

        /// <summary>
        /// Prepare label types for guardian dimension equility formula as per revit order. 
        /// 1) Length of Segements 
        /// 2) Number of Segments 
        /// 3) Number of Witness Lines 
        /// 4) Total Length 
        /// </summary>
        public static List<DropDownItem> GetParameterLabelTypesOrderAsPerRevit()
        {
            // The list order is fixed here; ItemValue carries the enum's integer value and
            // DisplayValue its description.
            return new List<DropDownItem>
            {
                new DropDownItem
                {
                    ItemValue    = (int) ParameterLabelType.LengthOfSegment,
                    DisplayValue = ParameterLabelType.LengthOfSegment.GetDescription()
                },
                new DropDownItem
                {
                    ItemValue    = (int) ParameterLabelType.NumberOfSegments,
                    DisplayValue = ParameterLabelType.NumberOfSegments.GetDescription()
                },
                new DropDownItem
                {
                    ItemValue    = (int) ParameterLabelType.NumberOfWitnessLines,
                    DisplayValue = ParameterLabelType.NumberOfWitnessLines.GetDescription()
                },
                new DropDownItem
                {
                    ItemValue    = (int) ParameterLabelType.TotalLength,
                    DisplayValue = ParameterLabelType.TotalLength.GetDescription()
                }
            };
        }

        /// <summary>
        /// Prepare equility formula label from list of guardian dimension equility formula.
        /// </summary>
        public static string GetEqualityFormualCaption(IList<DimensionEqualityFormula> equalityFormulas)
        {
            string caption = string.Empty;

            // A null or empty list yields an empty string.
            if (equalityFormulas != null && equalityFormulas.Any())
            {
                // Entries are appended in list order, not in the dropdown order; an entry whose
                // label type matches none of the four checks adds nothing.
                foreach (DimensionEqualityFormula equityFormula in equalityFormulas)
                {
                    if (equityFormula.LabelTypeEnum == ParameterLabelType.TotalLength)
                    {
                        caption += PrepareCaption(equityFormula, Caption_TotalLength);
                    }

                    if (equityFormula.LabelTypeEnum == ParameterLabelType.NumberOfWitnessLines)
                    {
                        caption += PrepareCaption(equityFormula, Caption_NumberWitnessLines);
                    }

                    if (equityFormula.LabelTypeEnum == ParameterLabelType.NumberOfSegments)
                    {
                        caption += PrepareCaption(equityFormula, Caption_NumberSegment);
                    }

                    if (equityFormula.LabelTypeEnum == ParameterLabelType.LengthOfSegment)
                    {
                        caption += PrepareCaption(equityFormula, Caption_LengthSegment);
                    }
                }
            }

            // When any entry was appended, the result ends with a single trailing space left by
            // PrepareCaption.
            return caption;
        }

        /// <summary>
        /// Prepare dimension equility formula label as per prefix/suffix.
        /// </summary>
        private static string PrepareCaption(DimensionEqualityFormula equalityFormula,
                                             string captionContent)
        {
            string caption = string.Empty;
            // Null, empty or whitespace-only prefixes and suffixes are dropped, while the caption
            // text is always kept. With Prefix "[" and Suffix "]", the result is "[" + caption +
            // "] ".
            if (!string.IsNullOrWhiteSpace(equalityFormula?.Prefix))
            {
                caption = equalityFormula.Prefix;
            }

            caption += captionContent;

            if (!string.IsNullOrWhiteSpace(equalityFormula?.Suffix))
            {
                caption += equalityFormula.Suffix;
            }

            // The trailing space separates entries once several captions are joined by
            // GetEqualityFormualCaption.
            caption += Caption_Space;

            return caption;
        }

        /// <summary>
        /// Set dimension equility label from revit to guardian dimension equility formual. 
        /// </summary>
        public static void SetDimensionEqualityFormula(GuardianParameter                  parameter,
                                                       IList<DimensionEqualityLabelFormatting> revitDimensionEqualityLabelFormatting)
        {
            // Any existing list is replaced, so entries from earlier calls are discarded rather
            // than merged.
            parameter.DimensionEqualityFormulaDetails = new List<DimensionEqualityFormula>();
            var id = 0;
            foreach (var revitDimensionEquality in revitDimensionEqualityLabelFormatting)
            {
                // Ids are 1-based, so the third Revit entry gets CountId 3 and Order 3.
                id++;
                var equityFormula = new DimensionEqualityFormula
                {
                    CountId          = id,
                    LabelTypeId      = (int) revitDimensionEquality.LabelType,
                    LeadingSpace     = revitDimensionEquality.LeadingSpaces,
                    Order            = id,
                    Prefix           = revitDimensionEquality.Prefix,
                    Suffix           = revitDimensionEquality.Suffix,
                    ValidFormatOption = revitDimensionEquality.IsValidFormatOptions()
                };

                // Only entries that Revit reports as having valid format options get format
                // details; the others keep FormatOptionDetails null.
                if (equityFormula.ValidFormatOption)
                {
                    var formatOptions = revitDimensionEquality.GetFormatOptions();

                    // This initial info is replaced on the next lines by the adapter's result.
                    equityFormula.FormatOptionDetails = new FormatOptionInfo
                    {
                        SpecTypeIdStringValue = parameter.SpecTypeIdString,
                        UseDefault            = formatOptions?.UseDefault ?? false,
                    };
                    // Set before the FormatOptionAdapter call, which receives the parameter. With
                    // several valid entries it ends up pointing at the last one.
                    parameter.CurrentSelectedEqualityFormula = equityFormula;
                    equityFormula.FormatOptionDetails = FormatOptionAdapter.PrepareGuardianFormatOptionInfoFromRevit(parameter, formatOptions);

                }

                parameter.DimensionEqualityFormulaDetails.Add(equityFormula);
            }
        }

        /// <summary>
        /// Prepare revit dimension equility from guardian dimension equility formual. 
        /// </summary>
        public static IList<DimensionEqualityLabelFormatting> PrepareDimensionEqualityFromGuardianParameter(IList<DimensionEqualityFormula> equalityFormulas)
        {
            var            revitDimentionEquilities = new List<DimensionEqualityLabelFormatting>();
            // Declared outside the loop, so once an entry sets it, later entries reuse it,
            // including entries whose ValidFormatOption is false.
            FormatOptions? formatOption             = null;

            foreach (var equalityFormula in equalityFormulas)
            {
                if (equalityFormula.ValidFormatOption)
                {
                    formatOption = FormatOptionAdapter.PrepareFormatOptionFromGuardianParameter(equalityFormula.FormatOptionDetails);
                }

                // Length-of-segment and total-length entries are written only when a format option
                // exists. The other label types are always written, with a default FormatOptions
                // when none has been set yet.
                if ((equalityFormula.LabelTypeEnum != ParameterLabelType.LengthOfSegment && equalityFormula.LabelTypeEnum != ParameterLabelType.TotalLength) || formatOption != null)
                {
                    if (formatOption == null)
                    {
                        formatOption = new FormatOptions();
                    }

                    // LeadingSpace and LabelTypeId are nullable, and .Value throws
                    // InvalidOperationException if either is null. The label type is cast straight
                    // to Revit's LabelType, so the stored id must be a valid LabelType value.
                    var revitDimentionEquilty = new DimensionEqualityLabelFormatting(equalityFormula.LeadingSpace.Value,
                                                                                     equalityFormula.Prefix,
                                                                                     (LabelType) equalityFormula.LabelTypeId.Value,
                                                                                     equalityFormula.Suffix,
                                                                                     formatOption);
                    revitDimentionEquilities.Add(revitDimentionEquilty);
                }
            }

            return revitDimentionEquilities;
        }

        /// <summary>
        /// update guardian dimension equility formual for valid format option. 
        /// </summary>
        public static void UpdateGuardianEqualityFormula(IList<DimensionEqualityFormula> equalityFormulas)
        {
            // A null or empty list is left untouched.
            if (equalityFormulas != null && equalityFormulas.Any())
            {
                var id = 0;

                foreach (var equalityFormula in equalityFormulas)
                {
                    id++;
                    // Only entries with CountId 0 get their 1-based position. Non-zero ids are
                    // kept even when they differ from the entry's position.
                    if (equalityFormula.CountId == 0)
                    {
                        equalityFormula.CountId = id;
                    }

                    // ValidFormatOption is recomputed from whether format details exist,
                    // overriding any earlier value, and only entries that have details are passed
                    // to FormatOptionAdapter.
                    if (equalityFormula.FormatOptionDetails == null)
                    {
                        equalityFormula.ValidFormatOption = false;
                    } else
                    {
                        equalityFormula.ValidFormatOption = true;
                        FormatOptionAdapter.UpdateFormatOptionInfo(equalityFormula?.FormatOptionDetails);
                    }
                }
            }
        }
    }
}
