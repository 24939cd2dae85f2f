using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace Soap.CloudProperties.DynamicParameters
{
    /// <summary>
    /// One row of the dynamic parameter grid: one cell per column name (the parameter column and
    /// one column for each compared property), read by the grid as dynamic members.
    /// </summary>
    public class DynamicRow : DynamicObject, INotifyPropertyChanged
    {
        private string _dynamicGroupName;
        private bool _dynamicParameterRowVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        public IDictionary<string, object> DynamicData { get; } = new Dictionary<string, object>();

        public object this[string columnName]
        {
            get => DynamicData.TryGetValue(columnName, out var value) ? value : null;
            set
            {
                DynamicData[columnName] = value;
                OnPropertyChanged(columnName);
            }
        }

        public string DynamicGroupName
        {
            get => _dynamicGroupName;
            set
            {
                if (_dynamicGroupName == value) return;
                _dynamicGroupName = value;
                OnPropertyChanged(nameof(DynamicGroupName));
            }
        }

        public bool DynamicParameterRowVisible
        {
            get => _dynamicParameterRowVisible;
            set
            {
                if (_dynamicParameterRowVisible == value) return;
                _dynamicParameterRowVisible = value;
                OnPropertyChanged(nameof(DynamicParameterRowVisible));
            }
        }

        public void DeleteDynamicKey(string columnName)
        {
            if (DynamicData.Remove(columnName))
            {
                OnPropertyChanged(columnName);
            }
        }

        public void ResetDynamicData()
        {
            DynamicData.Clear();
        }

        public override IEnumerable<string> GetDynamicMemberNames() => DynamicData.Keys;

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = this[binder.Name];
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[binder.Name] = value;
            return true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
