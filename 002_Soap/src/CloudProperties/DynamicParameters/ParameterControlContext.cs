using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Soap.CloudProperties.DynamicParameters
{
    /// <summary>
    /// What the dynamic parameter control shows: the selected property items, their parameters
    /// by property column, and the rows built from them.
    /// </summary>
    public class ParameterControlContext
    {
        public IList SelectedItems { get; private set; }

        public List<IDictionary<string, object>> KeyValuePropertyItems { get; private set; }

        public ObservableCollection<DynamicRow> DynamicDataCollection { get; set; }

        /// <summary>
        /// None without a selection.
        /// </summary>
        public static ParameterControlContext CreateControlContext(IList selectedItems, List<IDictionary<string, object>> keyValuePropertyItems)
        {
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return null;
            }

            return new ParameterControlContext
            {
                SelectedItems = selectedItems,
                KeyValuePropertyItems = keyValuePropertyItems ?? new List<IDictionary<string, object>>()
            };
        }
    }
}
