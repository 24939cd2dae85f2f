using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.Utils;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// View model of <see cref="SelectSharedParameterView"/>: the shared parameters of the shared
    /// parameter file, of the given parameter type when one is given, to pick one for a mapping.
    /// </summary>
    public class SelectSharedParameterViewModel : ViewModelBase
    {
        private SharedParameterElementInfo _selectedSharedParameter;

        public SelectSharedParameterViewModel(Autodesk.Revit.ApplicationServices.Application application, Document document, IEnumerable<MappingInfo> mappingList, string parameterTypeForgeTypeId, string parameterTypeCaption)
        {
            var sharedParameters = RevitUtils.SharedParams.LoadSharedParameterFile(application) ?? new List<SharedParameterElementInfo>();
            SharedParameters = new ObservableCollection<SharedParameterElementInfo>(sharedParameters
                .Where(x => x != null)
                .Where(x => string.IsNullOrEmpty(parameterTypeForgeTypeId)
                            || string.Equals(x.SharedParameterInfo?.ParameterTypeForgeTypeId, parameterTypeForgeTypeId, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.Name));

            SelectSharedParameterCommand = new ActionRelayParameterCommand(_ => SelectedSharedParameterElementInfo = SelectedSharedParameter, _ => SelectedSharedParameter != null);
        }

        public ObservableCollection<SharedParameterElementInfo> SharedParameters { get; }

        public SharedParameterElementInfo SelectedSharedParameter
        {
            get => _selectedSharedParameter;
            set
            {
                if (Equals(_selectedSharedParameter, value))
                {
                    return;
                }

                _selectedSharedParameter = value;
                OnPropertyChanged(nameof(SelectedSharedParameter));
            }
        }

        /// <summary>
        /// The parameter picked when the dialog was confirmed; none while nothing was picked.
        /// </summary>
        public SharedParameterElementInfo SelectedSharedParameterElementInfo { get; private set; }

        public ActionRelayParameterCommand SelectSharedParameterCommand { get; }
    }
}
