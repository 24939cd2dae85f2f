/*
 * Keeps the values entered for added elements, grouped by parameter selection setting.
 * SetOrUpdateValue writes into a list for each setting, with one entry per element Id. GetValue
 * reads back the first entry in that setting's list whose element Id matches. Both methods depend
 * on the same Id comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.Revit.Updaters;

namespace Soap.Tools.ParameterPrompt
{
    public class ParameterElementValueStore
    {
        /// <summary>
        /// Maps each setting to a list of (element info, value) pairs. Lookups inside a list
        /// compare element Ids, not the info objects themselves.
        /// </summary>
        private Dictionary<ParameterSelectionSettings, List<Tuple<ParameterPromptsUpdater.AddedElementInfo, object>>> ValueDictionary { get; set; } = new Dictionary<ParameterSelectionSettings, List<Tuple<ParameterPromptsUpdater.AddedElementInfo, object>>>();

        /// <summary>
        /// Stores a value for the setting and element, replacing an earlier value saved for the same
        /// element Id. Returns false only
        /// when the dictionary is null.
        /// </summary>
        public bool SetOrUpdateValue(ParameterSelectionSettings setting, ParameterPromptsUpdater.AddedElementInfo addedElementInfo, object value)
        {
            if (ValueDictionary != null)
            {
                var tuples = new List<Tuple<ParameterPromptsUpdater.AddedElementInfo, object>>();
                var tuple = new Tuple<ParameterPromptsUpdater.AddedElementInfo, object>(addedElementInfo, value);

                if (ValueDictionary.ContainsKey(setting))
                {
                    // Earlier entries with the same element Id are removed before the new one is
                    // added. As long as writes go through this method, each element holds at most
                    // one value per setting.
                    ValueDictionary[setting]?.RemoveAll(x => x.Item1.Element?.Id == addedElementInfo?.Element?.Id);
                    ValueDictionary[setting]?.Add(tuple);
                }
                else
                {
                    // The first value stored for a setting creates that setting's list.
                    ValueDictionary.Add(setting, new List<Tuple<ParameterPromptsUpdater.AddedElementInfo, object>>() { tuple });
                }

                return true;
            }

            return false;
        }

        public object GetValue(ParameterSelectionSettings setting, ParameterPromptsUpdater.AddedElementInfo addedElementInfo)
        {
            if (ValueDictionary.ContainsKey(setting))
            {
                // Returns null when the setting's list is null, when no entry matches the element
                // Id, or when the stored value is itself null. Callers cannot tell these cases
                // apart.
                return ValueDictionary[setting]?.FirstOrDefault(x => x.Item1.Element?.Id == addedElementInfo?.Element?.Id)?.Item2;
            }

            return null;
        }
    }
}
