/*
 * Backs a dialog for merging one mapping set into others. The constructor records the source set,
 * gets the basic data from the session cache and builds the destination list from it. That list
 * excludes the source by name and any deleted set. The view binds the user's chosen destinations
 * to MergeSelectedMappingsetInto, which enables MergeMappingCommand. Running the command loads,
 * one set at a time, the mappings of each chosen destination that has none yet, then refreshes the
 * selection binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;
using Soap.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    public class MergeMappingViewModel : ViewModelBase
    {
        #region Ctor
        public MergeMappingViewModel(MappingSet selectedMapset)
        {
            // The command is enabled only once at least one destination is selected; a null
            // selection compares as false, so it stays disabled.
            MergeMappingCommand = new ActionRelayCommand(MergeMappings, () => this.MergeSelectedMappingsetInto?.Count > 0);
            this.MergeSelectedMappingsetFrom = selectedMapset;            
            LocalBasicData = SessionLightCacheSync.Instance.CloneBasicData();
            // The source must be assigned first, because the destination filter reads its name to
            // leave it out of the list.
            this.RepopulateMapsetList(LocalBasicData?.MappingSetList);
        }
        #endregion

        #region Properties
        public ActionRelayCommand MergeMappingCommand { get; }
        /// <summary>
        /// Blocks the calling thread on each fetch in turn rather than awaiting.
        /// </summary>
        private void MergeMappings()
        {
            foreach (var mapset in this.MergeSelectedMappingsetInto)
            {
                // An item that is not a MappingSet becomes null here, and FetchMappingsetDetails
                // does nothing for null.
                var p = mapset as MappingSet;
                // Each fetch completes before the loop moves on, so the sets hold their mappings
                // when the command returns and the dialog closes.
                this.FetchMappingsetDetails(p).ConfigureAwait(false).GetAwaiter().GetResult();
                System.Threading.Thread.Sleep(500);
            }
            this.RefreshProperty(nameof(MergeSelectedMappingsetInto));
        }

        private MappingSet _mergeSelectedMappingsetFrom;
        public MappingSet MergeSelectedMappingsetFrom
        {
            get => _mergeSelectedMappingsetFrom;
            set
            {
                if (Equals(_mergeSelectedMappingsetFrom, value)) return;
                _mergeSelectedMappingsetFrom = value;
                RaisePropertyChanged(nameof(SourceSelectedMappingSetList));
                RaisePropertyChanged(nameof(MergeSelectedMappingsetFrom));
                RefreshProperty(nameof(MergeSelectedMappingsetFrom));
            }
        }

        /// <summary>
        /// Wraps the single source in a one-item list so a list control can bind to it; with no
        /// source, the list holds one null entry.
        /// </summary>
        public IEnumerable<MappingSet> SourceSelectedMappingSetList => new System.Collections.Generic.List<MappingSet>() { this.MergeSelectedMappingsetFrom };

        private System.Collections.IList _mergeSelectedMappingsetInto;
        public System.Collections.IList MergeSelectedMappingsetInto
        {
            get => _mergeSelectedMappingsetInto;
            set
            {
                if (Equals(_mergeSelectedMappingsetInto, value)) return;
                _mergeSelectedMappingsetInto = value;
                RaisePropertyChanged(nameof(MergeSelectedMappingsetInto));
                RefreshProperty(nameof(MergeSelectedMappingsetInto));
            }
        }

        private BasicCacheData _LocalBasicData;

        public BasicCacheData LocalBasicData
        {
            get { return _LocalBasicData; }
            set
            {
                if (Equals(_LocalBasicData, value)) return;
                _LocalBasicData = value;
                RaisePropertyChanged(nameof(LocalBasicData));
            }
        }

        private IEnumerable<MappingSet> __destinationMappingsetList;

        /// <summary>
        /// A private wrapper property whose setter raises change notification for the public
        /// DestinationMappingsetList, so both setters notify.
        /// </summary>
        private IEnumerable<MappingSet> _destinationMappingsetList
        {
            get { return __destinationMappingsetList; }
            set
            {
                if (Equals(__destinationMappingsetList, value)) return;
                __destinationMappingsetList = value;
                RaisePropertyChanged(nameof(DestinationMappingsetList));
                RaisePropertyChanged(nameof(_destinationMappingsetList));
            }
        }

        public IEnumerable<MappingSet> DestinationMappingsetList
        {
            get => _destinationMappingsetList;
            set
            {
                // Compares through the getter, so assigning the current sequence again raises
                // nothing.
                if (Equals(DestinationMappingsetList, value)) return;
                _destinationMappingsetList = value;
                RefreshProperty(nameof(DestinationMappingsetList));
                RaisePropertyChanged(nameof(DestinationMappingsetList));
            }
        }
        #endregion

        #region Public Methods
        private void RepopulateMapsetList(IList<MappingSet> results)
        {
            // Keeps sets whose name differs from the source's and whose IsDeleted is false or
            // null, sorted by name. For example, with sets C, A and B, where B is deleted and C is
            // the source, the result is just A. A null input leaves the list null.
            this.DestinationMappingsetList = results?.Where(x =>
                    !string.Equals(x.Name, this.MergeSelectedMappingsetFrom?.Name) && !x.IsDeleted.GetValueOrDefault(false))
                ?.OrderBy(x => x?.Name);
            this.RefreshAllProperties();
        }
        #endregion

        #region Private Methods
        /// <summary>
        ///	Retrive Mapset details
        /// </summary>
        private async Task FetchMappingsetDetails(MappingSet mappingSet)
        {
            // Fetches only for a positive Id and not-yet-loaded Mappings, so repeated merges don't
            // refetch; a null Id compares as false.
            if (mappingSet?.Id > 0 && null == mappingSet?.Mappings)
            {
                mappingSet.Mappings =
                    (await MelreNixAppHelper.Instance.GetMapsetWithDetailsWithHistoryAsync(mappingSet.Id.GetValueOrDefault(0)).ConfigureAwait(false)).Mappings;
            }
        }
        #endregion
    }
}
