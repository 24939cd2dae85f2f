/*
 * Builds the data for a parameter grid in which each selected property item becomes a column and
 * each distinct parameter name becomes a row. InitializePropertyParameterDataContext has to run
 * first. It stores the selection, drops the columns of items that are no longer selected, and
 * prepares each item's parameters with the explorer context and document references. It also
 * records one key-value entry per column, with the parameter-name column placed first.
 * InitializeParameterControlContext then turns those entries into DynamicRow objects, adding cells
 * to existing rows instead of creating duplicates. The row collection and key-value list persist
 * across calls until ResetParameterAdapter clears them, and the next initialization recreates
 * them.
 */
#region

using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.CustomControls;
using Soap.GuardianDTOContract;
using Soap.GuardianProperties;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models;
using Soap.NewDocLoader;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

#endregion

namespace Soap.CloudProperties.DynamicParameters
{
    public class PropertyTypeParameterAdapter
    {
        #region Public Members

        private static PropertyTypeParameterAdapter _instance;
        /// <summary>
        /// Lazily creates a single adapter with compare mode off on first access. The constructor
        /// stays public, so compare-mode adapters are created as separate instances.
        /// </summary>
        public static PropertyTypeParameterAdapter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PropertyTypeParameterAdapter();
                }
                return _instance;
            }
        }

        #endregion

        #region Private Members

        private static readonly string ParameterColumnName = Resources.Caption_Parameter;
        /// <summary>
        /// Rows persist across selection changes so that existing rows can gain or lose columns
        /// instead of being rebuilt. This is null only after ResetParameterAdapter has run on a
        /// non-empty collection.
        /// </summary>
        private ObservableCollection<DynamicRow> DynamicRowData { get; set; } = null!;

        private IList SelectedItemCollection { get; set; } = null!;

        /// <summary>
        /// Each dictionary holds a single entry mapping a column name to that column's
        /// GuardianParameter collection. The parameter-name column is kept at index 0.
        /// </summary>
        private List<IDictionary<string, object>> KeyValuePropertyItems { get; set; } = null!;

        private bool IsCompareMode { get; set; }

        #endregion

        #region Constructors

        public PropertyTypeParameterAdapter(bool isCompareMode = false)
        {
            IsCompareMode = isCompareMode;
            InitializeProperties();
        }

        /// <summary>
        /// Recreates whichever collection ResetParameterAdapter set to null, and leaves existing
        /// collections and their contents untouched.
        /// </summary>
        private void InitializeProperties()
        {
            if (DynamicRowData == null)
            {
                DynamicRowData = new ObservableCollection<DynamicRow>();
            }

            if (KeyValuePropertyItems == null)
            {
                KeyValuePropertyItems = new List<IDictionary<string, object>>();
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the factory yields no context. Otherwise the context's
        /// DynamicDataCollection is the adapter's own persistent row collection, not a copy.
        /// </summary>
        public ParameterControlContext? InitializeParameterControlContext()
        {
            var controlContext = ParameterControlContext.CreateControlContext(SelectedItemCollection, KeyValuePropertyItems);
            if (controlContext != null)
            {
                controlContext.DynamicDataCollection = ConvertKeyValuesIntoDynamicRowObject();
                return controlContext;
            }
            return null!;
        }

        public void InitializePropertyParameterDataContext(IList selectedItemList, PropertyExplorerContext propertyExplorerContext,
            bool isSelectionChanged = false)
        {
            // A null list makes the comparison false, so a null or empty selection takes the reset
            // path.
            if (selectedItemList?.Count > 0)
            {
                // Needed because a previous reset may have set the collections to null.
                InitializeProperties();

                SelectedItemCollection = selectedItemList;

                // Invoke blocks until the delegate has run. Removal must come before the rebuild
                // because it compares the columns left over from the previous selection against
                // the new one.
                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    RemoveUnselectedProperties();

                    InitializeKeyValueConvertingProcess(propertyExplorerContext, isSelectionChanged);
                });
            }
            else
            {
                ResetParameterAdapter();
            }
        }

        /// <summary>
        /// Collections are set to null only when they hold items. An empty collection stays in
        /// place, and InitializeProperties recreates only the null ones.
        /// </summary>
        public void ResetParameterAdapter()
        {
            if (KeyValuePropertyItems?.Any() is true)
            {
                KeyValuePropertyItems.Clear();
                KeyValuePropertyItems = null!;
            }

            if (DynamicRowData?.Any() is true)
            {
                foreach (DynamicRow row in DynamicRowData)
                {
                    // Each row's data is reset before the collection itself is cleared.
                    row.ResetDynamicData();
                }
                DynamicRowData.Clear();
                DynamicRowData = null!;
            }
        }

        #region Private Methods

        private void InitializeKeyValueConvertingProcess(PropertyExplorerContext propertyExplorerContext, bool isSelectionChanged = false)
        {
            // Every selected item must implement IParameterizedProperty, or the cast throws. Items
            // that are neither RevitEntity nor CloudEntity get no cloud property, so they are
            // skipped and add no column.
            foreach (object selectedItem in SelectedItemCollection)
            {
                IParameterizedProperty propertyItem = (IParameterizedProperty)selectedItem;

                CloudProperty? guardianCloudProperty = null;
                if (selectedItem is RevitEntity revitEntity)
                {
                    guardianCloudProperty = revitEntity.GuardianPropertyRepresentation;
                }
                else if (selectedItem is CloudEntity cloudEntity)
                {
                    guardianCloudProperty = cloudEntity.GuardianPropertyRepresentation;
                }

                if (guardianCloudProperty != null)
                {
                    // A fresh deep clone is made when none exists, when the call is not a
                    // selection change, or in compare mode. So a plain selection change in normal
                    // mode keeps the earlier clone.
                    if (propertyItem.CloneGuardianCloudProperty == null || !isSelectionChanged || IsCompareMode)
                    {
                        propertyItem.CloneGuardianCloudProperty = SoapCommonUtils.DeepClone(guardianCloudProperty);
                    }
                    var wrapper = (selectedItem as IPropertyItem)?.DocumentEntityManager?.DocumentWrapper;
                    foreach (var parameter in propertyItem.GuardianPropertyParameters)
                    {
                        if (parameter is not null)
                        {
                            parameter.PropertyExplorerContext = propertyExplorerContext;
                            if (parameter.DocumentWrapper == null && wrapper != null)
                            {
                                parameter.DocumentWrapper = wrapper;
                            }
                            var documents = InitializeParameterFactory.GetDocuments(parameter.DocumentWrapper!);
                            if (parameter.RevitDocument is null)
                            {
                                // Item1 of the returned pair fills a missing Revit document.
                                if (documents?.Item1 is not null) parameter.RevitDocument = documents?.Item1;
                            }
                            if (parameter.CloudDocument is null)
                            {
                                // When a cloud document is available, the Revit document is
                                // replaced by the sync provider's document, which may be null.
                                // This happens even if it was set just above.
                                if (documents?.Item2 is not null)
                                {
                                    parameter.RevitDocument = propertyExplorerContext.GuardianPropertyManager.SyncDataProvider?.RevitDocument;
                                    parameter.CloudDocument = documents?.Item2;
                                }
                            }
                        }
                    }
                    AddDynamicKeyValues(propertyItem);
                }
            }
            // Runs after all item columns are added so that the parameter column can be inserted
            // in front of them.
            AddDefaultParameterKeyValue();
        }

        /// <summary>
        /// Does nothing if a parameter column already exists. This relies on a non-empty selection,
        /// because the first item is dereferenced without a null check.
        /// </summary>
        private void AddDefaultParameterKeyValue()
        {
            if (!KeyValuePropertyItems.Any(x => x.Keys.Contains(ParameterColumnName)))
            {
                var firstParameters = SelectedItemCollection.Cast<IParameterizedProperty>().FirstOrDefault()!.DefaultParameterCollection!;
                if (IsCompareMode)
                {
                    // In compare mode, parameters from the in-cloud item whose names are missing
                    // from the first item's defaults are appended to that collection. For example,
                    // first-item names A,B and in-cloud names B,C give A,B,C. Because this name
                    // query is re-read on each check, a repeated in-cloud name is added only once.
                    var parameterNames = firstParameters!.Select(x => x.Name);

                    // incloud parameters 
                    var incloudParams = SelectedItemCollection.Cast<IParameterizedProperty>().Where(x =>
                        x.PropertyColumnName == SyncDifferenceCompareHandler.InCloudColumnName)
                        .FirstOrDefault()?.DefaultParameterCollection?.Where(x => !parameterNames.Contains(x.Name));
                    if (incloudParams is not null && incloudParams.Any())
                    {
                        foreach (var incloudParam in incloudParams)
                        {
                            firstParameters!.Add(incloudParam);
                        }
                    }
                }
                var dict = new Dictionary<string, object>();
                dict.Add(ParameterColumnName, firstParameters!);
                // Inserting at index 0 makes the parameter column the first key seen when rows are
                // built.
                KeyValuePropertyItems.Insert(0, dict);
            }
        }

        /// <summary>
        /// Adds one column per distinct PropertyColumnName. A later item with the same name, or an
        /// entry kept from an earlier call, is not replaced, so the first collection recorded wins.
        /// </summary>
        private void AddDynamicKeyValues(IParameterizedProperty item)
        {
            string propertyName = item.PropertyColumnName;
            if (!KeyValuePropertyItems.Any(x => x.ContainsKey(propertyName)))
            {
                Dictionary<string, object> dynamicKeyValuePair = new Dictionary<string, object>();
                dynamicKeyValuePair.Add(propertyName, item.GuardianPropertyParameters);
                KeyValuePropertyItems.Add(dynamicKeyValuePair);
            }
        }

        private void RemoveUnselectedProperties()
        {
            // On the first call the row collection is empty, so nothing is removed.
            var removedPropertyNames = DynamicRowData.SelectMany(x => x.DynamicData.Keys)
                .Where(x => !x.Equals(ParameterColumnName)).Distinct();
            if (removedPropertyNames is not null && removedPropertyNames.Any())
            {
                var removedProperties = new List<string>();
                var currentPropertyCast = SelectedItemCollection.Cast<IParameterizedProperty>();
                // The names are gathered into a list before any row is modified, since this lazy
                // query reads the rows' keys.
                foreach (string column in removedPropertyNames)
                {
                    if (!currentPropertyCast.Any(x => x.PropertyColumnName.Equals(column)))
                    {
                        removedProperties.Add(column);
                    }
                }

                if (removedProperties.Any())
                {
                    List<IDictionary<string, object>> deletedKeyValueProperties = new List<IDictionary<string, object>>();
                    // Each stale column is deleted from every row, and then its key-value entry is
                    // removed, so the grid loses the column everywhere.
                    removedProperties.ForEach(column =>
                    {
                        foreach (DynamicRow row in DynamicRowData)
                        {
                            row.DeleteDynamicKey(column);
                        }

                        var keyValueProperty = KeyValuePropertyItems.FirstOrDefault(x => x.ContainsKey(column));
                        if (keyValueProperty?.Any() is true)
                        {
                            deletedKeyValueProperties.Add(keyValueProperty);
                        }
                    });
                    deletedKeyValueProperties.ForEach(remove =>
                    {
                        KeyValuePropertyItems.Remove(remove);
                    });
                }
            }
        }

        private ObservableCollection<DynamicRow> ConvertKeyValuesIntoDynamicRowObject()
        {
            // All column collections are flattened into one sequence. Every value must be an
            // IList<GuardianParameter>, because a value of another type becomes null and
            // SelectMany over it throws.
            IEnumerable<GuardianParameter> parameterRows = KeyValuePropertyItems?.Where(x => x?.Values?.AnyNN() is true)
                .SelectMany(p => p.Values.SelectMany(r => r as IList<GuardianParameter>))!;
            // Column order follows the key-value list, with the parameter column first.
            IEnumerable<string> propertyColumns = KeyValuePropertyItems!.SelectMany(c => c.Keys);
            IEnumerable<string> parameterNames = parameterRows?.Select(p => p.Name)?.Distinct()!;
            if (parameterNames?.Any() is true)
            {
                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    foreach (string parameter in parameterNames!)
                    {
                        var newDynamicRowData = new DynamicRow();
                        // True when an existing row already holds a parameter with this name. In
                        // that case new cells are appended to that row instead of a new row being
                        // created.
                        var visibilityCheck = DynamicRowData.Any(z => z.DynamicData.Values.Any(c => ((GuardianParameter)c).Name.Equals(parameter)));
                        foreach (string columnName in propertyColumns)
                        {
                            // A cell matches only a parameter whose own PropertyColumnName equals
                            // the column, so parameters are placed only in the column they belong
                            // to.
                            var param = parameterRows!.FirstOrDefault(r => !string.IsNullOrWhiteSpace(r.PropertyColumnName)
                                && r.PropertyColumnName.Equals(columnName) && r.Name.Equals(parameter));

                            if (param != null)
                            {
                                if (!visibilityCheck)
                                {
                                    // These are overwritten for each matching column, so the group
                                    // name and visibility come from the last column that matched.
                                    newDynamicRowData.DynamicGroupName = param.GroupName;
                                    newDynamicRowData.DynamicParameterRowVisible = param.ParameterVisible.GetValueOrDefault();
                                    newDynamicRowData[columnName] = param;
                                }
                                else
                                {
                                    // Existing rows already have their parameter-name cell, so
                                    // only property columns are appended.
                                    if (!columnName.Equals(ParameterColumnName))
                                    {
                                        AppendDynamicRowData(columnName, param);
                                    }
                                }
                            }
                        }

                        if (!visibilityCheck)
                        {
                            DynamicRowData.Add(newDynamicRowData);
                        }
                    }
                });
            }
            // Returns the same persistent collection, so a bound view sees the added rows.
            return DynamicRowData;
        }

        /// <summary>
        /// Appends a cell to the first row containing a parameter with the same name. It skips the
        /// cell if any row already has one for this column and name, and then recomputes the row's
        /// visibility.
        /// </summary>
        private void AppendDynamicRowData(string newColumnName, GuardianParameter newGuardianParam)
        {
            if (!string.IsNullOrWhiteSpace(newColumnName) && newGuardianParam != null)
            {
                // Every cell value is assumed to be a GuardianParameter, because the cast throws
                // otherwise.
                Func<object, bool> parameterNameCheckFunc = (param) => ((GuardianParameter)param).Name.Equals(newGuardianParam.Name);
                var parameterDynamicRow = DynamicRowData.FirstOrDefault(z => z.DynamicData.Values.Any(parameterNameCheckFunc));
                if (parameterDynamicRow?.DynamicData?.Any() is true)
                {
                    Func<object, bool> propertyAndParameterNameCheckFunc =
                        (param) => ((GuardianParameter)param).PropertyColumnName.Equals(newColumnName)
                        && ((GuardianParameter)param).Name.Equals(newGuardianParam.Name);

                    var checkForDuplication = DynamicRowData.Any(z => z.DynamicData.Values.Any(propertyAndParameterNameCheckFunc));
                    if (!checkForDuplication)
                    {
                        parameterDynamicRow[newColumnName] = newGuardianParam;
                    }

                    var removeBlankRows = parameterDynamicRow.DynamicData?.Where(x => x.Key != Resources.Caption_Parameter && x.Value is not null)?
                        .Select(x => x.Value as GuardianParameter)!;

                    // The row is flagged visible only when no non-parameter cell has both
                    // ControlVisible and ParameterVisible false. The flag is recomputed each
                    // time a cell is appended.
                    parameterDynamicRow.DynamicParameterRowVisible = removeBlankRows?.Any(x => x?.ControlVisible == false && x?.ParameterVisible == false) is not true;
                }
            }
        }

        #endregion
    }
}
