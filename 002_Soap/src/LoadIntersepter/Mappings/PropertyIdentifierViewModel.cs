using Soap.Models;
using Soap.MVVM;
using System.Collections.Generic;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// An editable copy of a mapping's source or destination identifier, for the add/edit mapping
    /// dialog.
    /// </summary>
    public class PropertyIdentifierViewModel : NotifyPropertyBase
    {
        private KeyValuePair<string, string> _selectedParameterTypeItem;

        public PropertyIdentifier PropertyIdentifier { get; private set; }

        public static PropertyIdentifierViewModel Create(PropertyIdentifier propertyIdentifier)
        {
            return new PropertyIdentifierViewModel { PropertyIdentifier = propertyIdentifier?.Clone() ?? new PropertyIdentifier() };
        }

        public string ItemName
        {
            get => PropertyIdentifier.ItemName;
            set { PropertyIdentifier.ItemName = value; RefreshProperty(); }
        }

        public string Guid
        {
            get => PropertyIdentifier.GuidValue;
            set { PropertyIdentifier.GuidValue = value; RefreshProperty(); }
        }

        public SharedParameterInfo SharedParameterInfo
        {
            get => PropertyIdentifier.SharedParameterInfo;
            set { PropertyIdentifier.SharedParameterInfo = value; RefreshProperty(); }
        }

        public string ItemForgeTypeId
        {
            get => PropertyIdentifier.ItemForgeTypeId;
            set { PropertyIdentifier.ItemForgeTypeId = value; RefreshProperty(); }
        }

        public long? CategoryId
        {
            get => PropertyIdentifier.CategoryId;
            set { PropertyIdentifier.CategoryId = value; RefreshProperty(); }
        }

        public string ParentName
        {
            get => PropertyIdentifier.ParentName;
            set { PropertyIdentifier.ParentName = value; RefreshProperty(); }
        }

        /// <summary>
        /// The parameter type (ForgeTypeId, caption) picked for a shared parameter.
        /// </summary>
        public KeyValuePair<string, string> SelectedParameterTypeItem
        {
            get => _selectedParameterTypeItem;
            set => SetProperty(ref _selectedParameterTypeItem, value);
        }
    }
}
