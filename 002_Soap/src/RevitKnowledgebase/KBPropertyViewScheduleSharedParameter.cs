/*
 * Lists and rewrites the parameters that a schedule depends on. GetValues collects parameter ids
 * from each column, from each part of combined columns, from the column a percentage field refers
 * to, and from the column behind each schedule filter, then drops duplicates. ReplaceMatching
 * moves the schedule from a source shared parameter to a destination one. It first ensures a
 * destination column exists at the source column's position, then re-points filters and percentage
 * references to it, then removes the source column. Finally it rewrites combined columns that
 * contain the source parameter. Filters and percentages are re-pointed before the removal because
 * they find the source column by its field id.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Unlike the view-filter variant, this class reads and edits the schedule definition: columns,
    /// combined columns, filters and percentage references.
    /// </summary>
    public class KBPropertyViewScheduleSharedParameter<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
        where ConsumedType : SharedParameterElement
        where ConsumerType : ViewSchedule
    {
        public static KBPropertyViewScheduleSharedParameter<ConsumedType, ConsumerType> Create() => new KBPropertyViewScheduleSharedParameter<ConsumedType, ConsumerType>();

        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        /// <summary>
        /// Returns an empty list when the schedule or its definition is null.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            List<ElementId> values = new List<ElementId>();

            if (targetElement?.Definition is ScheduleDefinition scheduleDefinition)
            {
                // Check fields
                for (int i = 0; i < scheduleDefinition.GetFieldCount(); i++)
                {
                    ScheduleField field = scheduleDefinition.GetField(i);

                    // get field param id
                    ElementId paramId = field.ParameterId;
                    // Some columns, such as count or calculated ones, are not bound to a
                    // parameter. They are skipped so only real parameter ids are returned.
                    if (paramId != null && paramId != ElementId.InvalidElementId)
                    {
                        values.Add(field.ParameterId);
                    }

                    // Check combined field
                    if (field.IsCombinedParameterField)
                    {
                        // A combined column joins several parameters into one cell. Each part's
                        // parameter counts as a dependency too.
                        IList<TableCellCombinedParameterData> combinedArray = field.GetCombinedParameters();
                        foreach (TableCellCombinedParameterData combined in combinedArray)
                        {
                            paramId = combined.ParamId;
                            if (paramId != null && paramId != ElementId.InvalidElementId)
                            {
                                values.Add(paramId);
                            }
                        }
                    }

                    // Check Calculated Value
                    if (field.IsCalculatedField && field.PercentageOf != null && field.PercentageOf.IntegerValue != -1)
                    {
                        ScheduleField percField = targetElement.Definition.GetField(field.PercentageOf);
                        paramId = percField?.ParameterId;
                        if (paramId != null && paramId != ElementId.InvalidElementId)
                        {
                            values.Add(paramId);
                        }
                    }
                }

                // Check filters
                IList<ScheduleFilter> filters = targetElement.Definition.GetFilters();
                if (filters != null && filters.Any())
                {
                    foreach (ScheduleFilter filter in filters)
                    {
                        // A filter points at a column by field id. The dependency is that column's
                        // parameter, so a filter on a hidden or unbound column adds nothing.
                        ScheduleField filterField = targetElement.Definition.GetField(filter.FieldId);
                        if (filterField != null)
                        {
                            ElementId paramId = filterField?.ParameterId;
                            if (paramId != null && paramId != ElementId.InvalidElementId)
                            {
                                values.Add(filterField.ParameterId);
                            }
                        }
                    }
                }
            }

            // ElementId compares by value, so a parameter used both as a column and in a filter
            // appears once.
            values = values.Distinct().ToList();
            return values;
        }

        /// <summary>
        /// Puts the destination parameter in place of the source one. Returns true when a plain
        /// column was swapped or a combined field changed.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            bool isReplaced = false;

            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                SharedParameterElement sourceSP = sourceWrapper.Element as SharedParameterElement;
                SharedParameterElement destSP = destWrapper.Element as SharedParameterElement;
                ScheduleDefinition definition = targetElement.Definition;

                if (definition != null)
                {
                    // Columns in display order. This list is captured before any change and reused
                    // for the combined-field pass below.
                    IList<ScheduleField> scheduleFields = definition.GetFieldOrder().Select(x => definition.GetField(x))?.ToList();
                    if (scheduleFields != null && scheduleFields.Any())
                    {
                        // Change scheule field parameters to the new parameters
                        ScheduleField sourceScheduleField = scheduleFields?.FirstOrDefault(x => x.ParameterId == sourceSP.Id);
                        if (sourceScheduleField != null)
                        {
                            ScheduleField destScheduleField = scheduleFields.FirstOrDefault(x => x.ParameterId == destSP.Id);
                            // Example: columns [A, S, B] with S on the source at index 1. D is
                            // inserted at 1, giving [A, D, S, B]. After S is removed the result is
                            // [A, D, B], so the new column takes the old one's place.
                            int fieldIndex = definition.GetFieldIndex(sourceScheduleField.FieldId);

                            // If the destination is already a column, no new column is inserted.
                            // The existing one takes over the filters, and the source column is
                            // still removed.
                            if (destScheduleField == null && fieldIndex != -1)
                            {
                                // add the dest param to the schedule
                                SchedulableField destFieldAddition = definition.GetSchedulableFields().FirstOrDefault(x => x.ParameterId == destSP.Id);
                                if (destFieldAddition != null)
                                {
                                    destScheduleField = definition.InsertField(destFieldAddition, fieldIndex);
                                }
                            }

                            // Replace the in the filter fields
                            IList<ScheduleFilter> filters = definition.GetFilters();
                            // With no destination column there is nothing for the filters to point
                            // at, so they are left alone.
                            if (destScheduleField != null && filters != null && filters.Any())
                            {
                                // Example: a filter on the source column's field id now points at
                                // the destination column's field id, keeping its condition and
                                // value.
                                IEnumerable<ScheduleFilter> relatedFilters = filters.Where(x => x.FieldId == sourceScheduleField.FieldId);
                                if (relatedFilters != null && relatedFilters.Any())
                                {
                                    foreach (ScheduleFilter filter in relatedFilters)
                                    {
                                        filter.FieldId = destScheduleField.FieldId;
                                    }
                                    // The whole list, including unchanged filters, is written back
                                    // so the definition picks up the new field ids.
                                    definition.SetFilters(filters);
                                }
                            }

                            // Update the Percentage Of value if exists
                            ReplacePercentageOfField(definition, document, sourceSP, destSP);

                            // Remove the field
                            if (destScheduleField != null)
                            {
                                // The source column is removed only once a destination column
                                // exists. This is the only path in the plain-column case that
                                // reports a replacement.
                                definition.RemoveField(sourceScheduleField.FieldId);
                                isReplaced = true;
                            }
                        }
                    }

                    // Change combine fields that incluse the source parameter
                    List<ScheduleField> combineScheduleFields = scheduleFields?.Where(x => x.IsValidObject && x.IsCombinedParameterField).ToList();
                    if (combineScheduleFields != null && combineScheduleFields.Any())
                    {
                        foreach (ScheduleField combinedField in combineScheduleFields)
                        {
                            if (ReplaceCombinedField(combinedField, document, sourceSP, destSP))
                            {
                                isReplaced = true;
                            }
                        }
                    }
                }
            }

            return isReplaced;
        }

        /// <summary>
        /// Must run while the source column still exists, because a percentage reference is
        /// resolved through it. The destination column is found by scanning column indices for the
        /// first one bound to the destination parameter.
        /// </summary>
        private bool ReplacePercentageOfField(ScheduleDefinition definition, Document document, SharedParameterElement sourceSP, SharedParameterElement destSP)
        {
            // find the new field
            ScheduleField destScheduleField = null;
            for (int i = 0; i < definition.GetFieldCount(); i++)
            {
                ScheduleField field = definition.GetField(i);
                if (field != null && field.ParameterId == destSP.Id)
                {
                    destScheduleField = field;
                    break;
                }
            }

            // If the schedule has no destination column, no percentage reference is changed.
            if (destScheduleField != null)
            {
                for (int i = 0; i < definition.GetFieldCount(); i++)
                {
                    ScheduleField field = definition.GetField(i);
                    // Every calculated field whose percentage base is a column on the source
                    // parameter is redirected. Example: a field that is a percentage of column S
                    // now becomes a percentage of column D.
                    if (field != null && field.IsCalculatedField && field.PercentageOf != null)
                    {
                        // Check Calculated Value
                        if (field.PercentageOf?.IntegerValue != -1)
                        {
                            ScheduleField percField = definition.GetField(field.PercentageOf);
                            if (percField != null && percField.ParameterId == sourceSP.Id)
                            {
                                field.PercentageOf = destScheduleField.FieldId;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a column heading from each part's schedulable name. Each part after the first is
        /// preceded by the separator of the part before it, so the last part's separator is never
        /// added. Example: (Mark, "-"), (Level, "/") gives "Mark-Level". Null data gives null, and
        /// empty data gives an empty string.
        /// </summary>
        private static string GetCombinedFieldCaption(Document document, ScheduleField combinedField, IList<TableCellCombinedParameterData> data)
        {
            if (data != null)
            {
                string scheduleName = string.Empty;
                string previousSepatator = string.Empty;
                foreach (TableCellCombinedParameterData item in data)
                {
                    string parameterName = GetScheduledParameterName(document, combinedField.Definition, item.ParamId);
                    // The separator is added even when the current part's name is missing. So
                    // (Mark, "-") followed by a part with no name gives "Mark-".
                    if (!string.IsNullOrEmpty(previousSepatator))
                    {
                        scheduleName += previousSepatator;
                    }
                    previousSepatator = item.Separator;
                    if (!string.IsNullOrEmpty(parameterName))
                    {
                        scheduleName += parameterName;
                    }
                }
                return scheduleName;
            }
            return null;
        }

        /// <summary>
        /// Gives the parameter's display name only if the schedule offers it as a schedulable
        /// field. Otherwise it returns null, and the caption builder leaves that part out.
        /// </summary>
        private static string GetScheduledParameterName(Document document, ScheduleDefinition scheduleDefinition, ElementId paramId)
        {
            if (scheduleDefinition == null)
                return null;

            IList<SchedulableField> allFields = scheduleDefinition.GetSchedulableFields();
            if (allFields == null)
                return null;

            SchedulableField scheduleField = allFields.FirstOrDefault(x => x.ParameterId == paramId);

            if (scheduleField == null)
                return null;

            return scheduleField.GetName(document);
        }

        /// <summary>
        /// Returns true when at least one part of the combined column was switched to the
        /// destination parameter, after writing the new parts back and renaming the heading.
        /// </summary>
        private bool ReplaceCombinedField(ScheduleField combinedField, Document document, SharedParameterElement sourceSP, SharedParameterElement destSP)
        {
            List<TableCellCombinedParameterData> fieldData = combinedField.GetCombinedParameters().ToList();
            // A shallow copy: both lists hold the same part objects, which lets IndexOf find a
            // part later even after its ParamId is changed.
            List<TableCellCombinedParameterData> newFieldData = fieldData.ToList();
            if (fieldData != null && fieldData.Any())
            {
                bool isReplaced = false;
                foreach (TableCellCombinedParameterData item in fieldData)
                {
                    if (item.ParamId != null)
                    {
                        SharedParameterElement combinedParam = document.GetElement(item.ParamId) as SharedParameterElement;
                        if (combinedParam != null)
                        {
                            // Parts are matched by shared-parameter GUID, compared as strings, not
                            // by element id. A part counts only if its element resolves to a
                            // shared parameter.
                            if (string.Equals(sourceSP.GuidValue.ToString(), combinedParam.GuidValue.ToString()))
                            {
                                // Replace parameter
                                item.ParamId = destSP.Id;

                                // Add a matching field to the copy of the list
                                int fieldIndex = newFieldData.IndexOf(item);
                                // The matched part is swapped for a freshly created one at the
                                // same position. The new part copies the category, prefix,
                                // separator and suffix and uses the destination parameter.
                                if (fieldIndex != -1)
                                {
                                    newFieldData.Remove(item);

                                    TableCellCombinedParameterData newCombined = TableCellCombinedParameterData.Create();
                                    newCombined.ParamId = destSP.Id;
                                    newCombined.CategoryId = item.CategoryId;
                                    newCombined.Prefix = item.Prefix;
                                    // The sample value is renamed only when it is exactly the
                                    // source parameter's name. Example: sample "Width" with source
                                    // "Width" and destination "Width_New" becomes "Width_New". Any
                                    // other sample is kept as is.
                                    if (string.Equals(item.SampleValue, sourceSP.GetDefinition().Name))
                                    {
                                        newCombined.SampleValue = destSP.GetDefinition().Name;
                                    }
                                    else
                                    {
                                        newCombined.SampleValue = item.SampleValue;
                                    }
                                    newCombined.Separator = item.Separator;
                                    newCombined.Suffix = item.Suffix;

                                    newFieldData.Insert(fieldIndex, newCombined);

                                    isReplaced = true;
                                }
                            }
                        }
                    }
                }

                // Nothing is written unless some part matched, so an unrelated combined column is
                // left untouched.
                if (isReplaced)
                {
                    // Update the combined field with the new data
                    combinedField.SetCombinedParameters(newFieldData);

                    // Change the caption of the combined field
                    string newFieldCaption = GetCombinedFieldCaption(document, combinedField, newFieldData);
                    // An empty caption, for example when none of the part names can be resolved,
                    // leaves the current column heading in place.
                    if (!string.IsNullOrEmpty(newFieldCaption))
                    {
                        combinedField.ColumnHeading = newFieldCaption;
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
