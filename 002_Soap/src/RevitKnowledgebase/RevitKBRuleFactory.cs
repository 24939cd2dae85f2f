using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBRuleFactory
    {
        private static ElementId GetParameterValue(Element item, BuiltInParameter builtInParameter)
        {
            // Yields null when the element has no such parameter.
            return item.get_Parameter(builtInParameter)?.AsElementId();
        }

        //---- Special handling


        /// <summary>
        /// Sets a dimension type value whose parameter is locked by dependent display settings.
        /// The dependent settings are switched temporarily, the value is applied and the settings are restored.
        /// </summary>
        /// <param name="item">The dimension type element.</param>
        /// <param name="builtInParameter">Mutually dependant parameter.</param>
        /// <param name="value">The value to apply.</param>
        /// <returns>True if the value was applied without error; otherwise false.</returns>
        private static bool SetParamValue_DimensionTypeSpecialCase_MarkAndMarkDisplay(Element item, BuiltInParameter builtInParameter, ElementId value)
        {
            bool FlipMarkDisplayAndSet(Element item1, ElementId value1)
            {
                // Same pattern one level down: the original integer is kept so it can be written
                // back after the value is applied.
                Autodesk.Revit.DB.Parameter p_dimType_MarkDisplay = item1.get_Parameter(BuiltInParameter.DIM_LEADER_ARROWHEAD_PLACEMENT_INTERNAL);
                // When this setting is absent, the value is applied directly without any
                // switching.
                if (p_dimType_MarkDisplay != null)
                {
                    //flip the mark display value
                    var tmp_KbMarkDisplaySettings = p_dimType_MarkDisplay.AsInteger();
                    // The value 1 is written regardless of the current value; the saved original
                    // is restored afterwards.
                    p_dimType_MarkDisplay.Set(1);

                    //now apply the required value
                    bool applied1 = SetParamValue(item1, BuiltInParameter.DIM_LEADER_ARROWHEAD, value1);

                    //finally restore the flipped value
                    p_dimType_MarkDisplay.Set(tmp_KbMarkDisplaySettings);
                    return applied1;
                }
                else return SetParamValue(item1, BuiltInParameter.DIM_LEADER_ARROWHEAD, value1);
            }

            // The outer setting is switched first and restored last, so the inner setting is
            // switched, used and restored while the outer one still holds 1.
            try
            {
                bool applied;
                //Read KbMarkDisplaySettings
                Autodesk.Revit.DB.Parameter p_dimType_MarkDisplay = item.get_Parameter(BuiltInParameter.INTERIOR_TICK_DISPLAY);
                if (p_dimType_MarkDisplay != null)
                {
                    //flip the mark display value
                    var tmp_KbMarkDisplaySettings = p_dimType_MarkDisplay.AsInteger();
                    p_dimType_MarkDisplay.Set(1);

                    //now apply the required value
                    applied = FlipMarkDisplayAndSet(item, value);

                    //finally restore the flipped value
                    p_dimType_MarkDisplay.Set(tmp_KbMarkDisplaySettings);
                }
                else applied = FlipMarkDisplayAndSet(item, value);
                return applied;
            }
            catch { }

            return false;
        }

        private static bool SetParamValue(Element item, BuiltInParameter builtInParameter, ElementId value)
        {
            try
            {
                var parameter = item.get_Parameter(builtInParameter);
                // A missing or read-only parameter gives false without attempting a write.
                if (parameter != null && !parameter.IsReadOnly)
                {
                    // The result of Set is passed through, so false can also come from Revit
                    // rejecting the value.
                    return parameter.Set(value);
                }
            }
            catch { }

            return false;
        }
    }
}
