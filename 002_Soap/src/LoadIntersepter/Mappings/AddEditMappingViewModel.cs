using Autodesk.Revit.DB;
using Soap.LoadIntersepter.InterseptedElements.Actions;
using Soap.Models;
using Soap.Models.Enums;
using Soap.MVVM;
using System.Collections.Generic;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Adds or edits one mapping of a mapping set: its property type, source, action and
    /// destination. The edits go to copies until the dialog is confirmed.
    /// </summary>
    public class AddEditMappingViewModel : ViewModelBase
    {
        private MelreNix.Model.PropertyType? _propertyType;
        private PropertyIdentifierViewModel _sourcePI;
        private PropertyIdentifierViewModel _destinationPI;
        private ActionType? _actionType;

        public MappingInfo MappingInfo { get; private set; }
        public List<MappingInfo> MappingList { get; private set; }
        public bool IsEdit { get; private set; }
        public RevitApplication Application { get; private set; }
        public Document Document { get; private set; }

        public ActionRelayCommand OkCommand { get; }

        private AddEditMappingViewModel()
        {
            OkCommand = new ActionRelayCommand(() => AttemptCloseAssociatedWindow(true), () => IsInValidState);
        }

        public static AddEditMappingViewModel Create(MappingInfo mappingInfo, List<MappingInfo> mappingList, bool isEdit, RevitApplication application, Document document)
        {
            var original = mappingInfo ?? MappingInfo.Create();
            return new AddEditMappingViewModel
            {
                MappingInfo = original,
                MappingList = mappingList ?? new List<MappingInfo>(),
                IsEdit = isEdit,
                Application = application,
                Document = document,
                _propertyType = original.MappingPropertyType,
                _sourcePI = PropertyIdentifierViewModel.Create(original.SourcePropertyIdentifier),
                _destinationPI = PropertyIdentifierViewModel.Create(original.DestinationPropertyIdentifier),
                _actionType = original.DestinationPropertyIdentifier != null ? Models.Enums.ActionType.Mapping
                              : original.ActionType == (int)ActionTypes.Create ? Models.Enums.ActionType.FamilyParameter
                              : original.ActionType == null ? (Models.Enums.ActionType?)null : Models.Enums.ActionType.AlwaysRemove
            };
        }

        public MelreNix.Model.PropertyType? PropertyType
        {
            get => _propertyType;
            set { if (SetProperty(ref _propertyType, value)) RefreshProperty(nameof(IsInValidState)); }
        }

        public PropertyIdentifierViewModel SourcePI
        {
            get => _sourcePI;
            set { if (SetProperty(ref _sourcePI, value)) RefreshProperty(nameof(IsInValidState)); }
        }

        public PropertyIdentifierViewModel DestinationPI
        {
            get => _destinationPI;
            set { if (SetProperty(ref _destinationPI, value)) RefreshProperty(nameof(IsInValidState)); }
        }

        public ActionType? ActionType
        {
            get => _actionType;
            set { if (SetProperty(ref _actionType, value)) RefreshProperty(nameof(IsInValidState)); }
        }

        /// <summary>
        /// A property type, a named source and an action; a mapping needs a named destination too.
        /// </summary>
        public bool IsInValidState =>
            PropertyType != null && !string.IsNullOrWhiteSpace(SourcePI?.ItemName) && ActionType != null
            && (ActionType != Models.Enums.ActionType.Mapping || !string.IsNullOrWhiteSpace(DestinationPI?.ItemName));

        /// <summary>
        /// A copy of the mapping with the dialog's values; the mapping itself is not changed.
        /// </summary>
        public MappingInfo GetUpdatedMappingInfoClone()
        {
            var clone = MappingInfo.Clone();
            ApplyTo(clone);
            return clone;
        }

        /// <summary>
        /// Writes the dialog's values into the mapping and returns it.
        /// </summary>
        public MappingInfo UpdateMappingInfo()
        {
            ApplyTo(MappingInfo);
            return MappingInfo;
        }

        private void ApplyTo(MappingInfo mappingInfo)
        {
            var source = SourcePI?.PropertyIdentifier?.Clone();
            if (source != null && PropertyType != null)
            {
                source.PropertyType = (int)PropertyType.Value;
            }

            mappingInfo.MappingPropertyType = PropertyType;
            mappingInfo.SourcePropertyIdentifier = source;
            if (ActionType == Models.Enums.ActionType.Mapping)
            {
                var destination = DestinationPI?.PropertyIdentifier?.Clone();
                if (destination != null)
                {
                    destination.PropertyType = source?.PropertyType;
                }

                mappingInfo.SetDesitnation(destination, (int)ActionTypes.Rename);
            }
            else
            {
                mappingInfo.SetDesitnation(null, ActionType == Models.Enums.ActionType.FamilyParameter ? (int)ActionTypes.Create : (int)ActionTypes.Nothing);
            }
        }
    }
}
