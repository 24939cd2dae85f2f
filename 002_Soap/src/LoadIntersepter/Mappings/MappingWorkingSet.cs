/*
 * Keeps an editable working copy of a mapping set's mappings next to an unedited snapshot of the
 * mappings as loaded. SetMappingset (run by the public constructor) rebuilds every list from the
 * set; edits then go only to the working list through the entity-change handlers. Permanent
 * changes are merged in, one-time choices revert an entry to its snapshot values, and removals
 * mark entries deleted. SavePermanentMappings sends the working list to the cloud, then either
 * merges the returned changes at once or buffers them until MergeBufferredMappings. Merging
 * reloads the set from SessionLightCache, which rebuilds all lists.
 */
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.LoadIntersepter.Mappings
{
    public class MappingWorkingSet : NotifyPropertyBase
    {
        /// <summary>
        /// The working list that every edit in this class targets; after SetMappingset it is never
        /// null, even for a set without mappings.
        /// </summary>
        private List<MappingInfo> _permanentMappingInfoList;
        private List<MappingInfo> PermanentMappingInfoList { get => _permanentMappingInfoList; 
            set => SetProperty(ref _permanentMappingInfoList, value); }
        /// <summary>
        /// This is an immutable list of the cloned mappings from mapset at the time of assigning 
        /// new mapset from cache
        /// </summary>
        private List<MappingInfo> _mapsetMappingsClonedList;
        /// <summary>
        /// Built as a clone of the working list right after loading, so it starts equal to it;
        /// nothing in this class updates it afterwards.
        /// </summary>
        private List<MappingInfo> MapsetMappingsClonedList { get => _mapsetMappingsClonedList; set => SetProperty(ref _mapsetMappingsClonedList, value); }
        /// <summary>
        /// Snapshot of the set's mappings as loaded, used as the reference for resets and for
        /// comparison with the cloud; null when the set or its mappings are null.
        /// </summary>
        private List<MappingInfo> _mapsetMappingsClonedList_ReadOnly;
        private List<MappingInfo> MapsetMappingsClonedList_ReadOnly { get => _mapsetMappingsClonedList_ReadOnly; set => SetProperty(ref _mapsetMappingsClonedList_ReadOnly, value); }
        private MappingSet _mappingSetInfo;
        /// <summary>
        /// Setting the set also raises a change notification for Caption, since Caption derives
        /// from it.
        /// </summary>
        private MappingSet MappingSetInfo { get => _mappingSetInfo; set => SetProperty(ref _mappingSetInfo, value, () => RefreshProperty(nameof(Caption))); }
        /// <summary>
        /// A null set, a null Id or Id 0 shows "&lt;in-session&gt;"; a set with Id 5 shows its
        /// Name.
        /// </summary>
        public string Caption { get => (MappingSetInfo?.Id ?? 0) == 0 ? "<in-session>" : MappingSetInfo.Name; }

        /// <summary>
        /// Used only by Clone, which fills the lists through an object initializer.
        /// </summary>
        private MappingWorkingSet() { }
        public MappingWorkingSet(MappingSet mappingSetInfo)
        {
            this.SetMappingset(mappingSetInfo);
        }
        public void SetMappingset(MappingSet mappingSetInfo)
        {
            this.MappingSetInfo = mappingSetInfo;
            // Rebuilding the lists here means any working edits not yet saved are discarded
            // whenever a set is assigned.
            RestoreUnmodifiedMappings();
        }

        public void RestoreUnmodifiedMappings()
        {
            // Each list comes from its own Clone() pass, so the three lists do not hold the same
            // entry references as the set or as each other.
            this.MapsetMappingsClonedList_ReadOnly = this.MappingSetInfo?.Mappings?.Select(x => x.Clone())?.ToList();
            // Only this list falls back to an empty list; the other two stay null when there are
            // no mappings.
            this.PermanentMappingInfoList = this.MappingSetInfo?.Mappings?.Select(x => x.Clone())?.ToList() ?? new List<MappingInfo>();
            this.MapsetMappingsClonedList = this.PermanentMappingInfoList?.Select(x => x.Clone())?.ToList();
        }

        public int GetPermanentMappingSetId()
        {
            // 0 stands for a set that has no persisted Id.
            return this.MappingSetInfo?.Id ?? 0;
        }
        public MappingSet GetPermanentMappingSet()
        {
            return this.MappingSetInfo;
        }

        public List<MappingInfo> GetPermanentMappingList()
        {
            return this.PermanentMappingInfoList;
        }
        public List<MappingInfo> GetClonedMappingList()
        {
            return this.MapsetMappingsClonedList;
        }
        /// <summary>
        /// The copy has no mapping set, so its Caption is "&lt;in-session&gt;", its Id is 0 and
        /// SavePermanentMappings does nothing on it; its cloned list is left null.
        /// </summary>
        public MappingWorkingSet Clone()
        {
            var mappingWorkingSet = new MappingWorkingSet()
            {
                MappingSetInfo = null,
                PermanentMappingInfoList = this.PermanentMappingInfoList?.Select(x=>x.Clone())?.ToList() ?? new List<MappingInfo>(),
                /// readony list
                MapsetMappingsClonedList_ReadOnly = this.MapsetMappingsClonedList_ReadOnly?.Select(x=>x.Clone())?.ToList()
            };
            if (mappingWorkingSet.PermanentMappingInfoList != null)
            {
                /// This is to prevent the user from reverting when refreshing since the purpose of this function is -
                /// to save the changes made by the user. And since it was just saved, the latter is now no longer a dirty change
                /// and the competition with the cloned version already saved is to equate IsModelDirty to false
                foreach (MappingInfo mappingWorking in mappingWorkingSet.PermanentMappingInfoList)
                {
                    // Clears the dirty flag on every copied working entry.
                    mappingWorking.IsModelDirty = false;
                }
            }
            return mappingWorkingSet;
        }

        /// <summary>
        /// Save permanent mappings from the revit process to cloud. 
        /// </summary>
        /// <param name="bufferChanges"> bufferChanges must not be true when saving Revit side updated mappings to cloud since revit is the source of truth.</param>
        public async Task<int> SavePermanentMappings(bool bufferChanges = false)
        {
            // A null set or a null Id makes this comparison false, so nothing is sent; the method
            // returns 1 in every case.
            if(this.MappingSetInfo?.Id > 0)
            {
                // ConfigureAwait(false) lets the rest of the method, including the merge and its
                // property notifications, run off the calling thread.
                var changedMappings = await MappingHelper.UpdateMappingInCloudAsync((int)this.MappingSetInfo.Id, this.PermanentMappingInfoList).ConfigureAwait(false);
                if (bufferChanges)
                {
                    /// we buffer these changes to apply whenever the uiBtnRefreshCommand is executed
                    if (changedMappings != null)
                    {
                        // The new changes replace any earlier buffer rather than adding to it; a
                        // null result clears the buffer instead.
                        BufferChanges(changedMappings);
                    }
                    else
                    {
                        EmptyBuffer();
                    }
                }
                else
                {
                    /// for external changes, just merge it otherwise there's no point saving them to cloud because it makes
                    /// and extra and unnecessary round trip
                    if (changedMappings != null)
                    {
                        MergeChangedMappings(changedMappings);
                    }
                }
            }
            
            return 1;
        }
        private IList<MappingInfo> _bufferredChanges;
        private IList<MappingInfo> BufferredChanges { 
            get => this._bufferredChanges; 
            set => SetProperty(ref this._bufferredChanges, value); 
        }
        private void EmptyBuffer()
        {
            BufferredChanges = null;
        }
        private void BufferChanges(IList<MappingInfo> bufferredChanges)
        {
            this.BufferredChanges = bufferredChanges;
        }

        /// <summary>
        /// Immediately merges the changes to working mapping set after saving to cloud - merging
        /// is usually required when saving changes from the revit side.
        /// </summary>
        public void MergeBufferredMappings()
        {
            // With an empty buffer the merge does nothing, and the buffer is cleared either way.
            MergeChangedMappings(this.BufferredChanges);
            EmptyBuffer();
        }

        public void MergeChangedMappings(IList<MappingInfo> changedMappings)
        {
            /// merge updated mapping
            if (changedMappings != null)
            {
                // A cache miss leaves the working set untouched; on a hit the changes are applied
                // to the cached set and SetMappingset rebuilds every list from it.
                var mapSet = SessionLightCache.Instance.GetMapset(MappingSetInfo.Id.GetValueOrDefault(), true);
                if (mapSet != null)
                {
                    mapSet.UpdateForModifiedMappings(changedMappings);
                    this.SetMappingset(mapSet);
                }
            }
        }

        public void AddToMappingToList(MappingInfo mappingInfo)
        {
            // The match is found by conceptual equality before any transitive step runs.
            var dupMapping = PermanentMappingInfoList.FirstOrDefault(x => MappingInfo.AreConceptuallyEqual(x, mappingInfo, true));

            // A deleted mapping is never added; it only flags an existing conceptual match as
            // deleted.
            if (mappingInfo.IsDeleted == true)
            {
                /// working changes
                if (dupMapping != null)
                {
                    dupMapping.IsDeleted = true;
                }
            }
            else
            {
                var transitiveMappingCases = MappingHelper.CheckForTransitiveMappingCases(PermanentMappingInfoList, mappingInfo);
                if (transitiveMappingCases.IsTransitiveCase)
                {
                    transitiveMappingCases.ApplyTransitiveEffect();
                }
                if (dupMapping == null)
                {
                    // The passed instance itself is added, not a clone, and only when no
                    // conceptual match existed.
                    PermanentMappingInfoList.Add(mappingInfo);
                }
            }
        }

        /// <summary>
        /// Empty overload; a call whose argument has the static type MappingInfo binds to the
        /// overload that does the work.
        /// </summary>
        public void HandleEntityMappingChanged(IPropertyItem entity)
        {
        }

        public void HandleEntitySetToOneTime(PropertyIdentifier propertyIdentifier)
        {
            ResetMappingToOriginal(propertyIdentifier);
        }
        public void HandleEntitySetToAllowThisTime(PropertyIdentifier propertyIdentifier)
        {
            ResetMappingToOriginal(propertyIdentifier);
        }
        /// <summary>
        /// Entries with MappingId above 0 came from the set and take back their snapshot values
        /// after the snapshot entry's transitive effect is applied; any other entry is removed
        /// outright. For example, MappingId 12 is restored, while MappingId 0 is dropped. A
        /// persisted entry with no snapshot match stays as it is.
        /// </summary>
        private void ResetMappingToOriginal(PropertyIdentifier propertyIdentifier)
        {
            var dupMapping = EntityMappingWorkingSet.GetMatchingMappingInfo(PermanentMappingInfoList, propertyIdentifier);
            if (dupMapping != null)
            {
                if (dupMapping.MappingId > 0)
                {
                    var origMapping = EntityMappingWorkingSet.GetMatchingMappingInfo(this.MapsetMappingsClonedList_ReadOnly, propertyIdentifier);

                    // begin: Apply news mapping based on transitive rules
                    if (origMapping != null)
                    {
                        var transitiveMappingCases = MappingHelper.CheckForTransitiveMappingCases(PermanentMappingInfoList, origMapping);
                        if (transitiveMappingCases.IsTransitiveCase)
                        {
                            transitiveMappingCases.ApplyTransitiveEffect();
                        }
                    }
                    // end: Apply news mapping based on transitive rules

                    if (origMapping != null)
                    {
                        dupMapping.AcquireValues(origMapping);
                    }
                }
                else
                {
                    PermanentMappingInfoList.Remove(dupMapping);
                }
            }
        }
        private void RemoveMapping(PropertyIdentifier propertyIdentifier)
        {
            var dupMapping = EntityMappingWorkingSet.GetMatchingMappingInfo(PermanentMappingInfoList, propertyIdentifier);
            if (dupMapping != null)
            {
                // The entry stays in the list with its deleted flag set, unlike the removal done
                // for entries not yet persisted.
                dupMapping.SetIsDeleted(true);
            }
        }
        public void HandleEntityMappingChanged(MappingInfo mappingInfo)
        {
            if(mappingInfo != null)
            {
                AccomodateChangesInPermanentList(mappingInfo);
            }
        }

        /// <summary>
        /// A permanent mapping overwrites the values of the existing entry for its source, or, if
        /// there is none, is added as a clone after its transitive effect is applied. A one-time
        /// mapping reverts an existing entry to its original and is ignored otherwise.
        /// </summary>
        private void AccomodateChangesInPermanentList(MappingInfo mappingInfo)
        {
            if (mappingInfo?.SourcePropertyIdentifier != null)
            {
                var dupMapping = EntityMappingWorkingSet.GetMatchingMappingInfo(PermanentMappingInfoList, mappingInfo.SourcePropertyIdentifier);
                if (!mappingInfo.IsOneTimeMapping)
                {
                    if (dupMapping != null)
                    {
                        dupMapping.AcquireValues(mappingInfo);
                    }
                    else
                    {
                        var transitiveMappingCases = MappingHelper.CheckForTransitiveMappingCases(PermanentMappingInfoList, mappingInfo.Clone());
                        if (transitiveMappingCases.IsTransitiveCase)
                        {
                            transitiveMappingCases.ApplyTransitiveEffect();
                        }
                        // Looked up again after the transitive step so a clone is added only if
                        // the list still has no entry for this source.
                        dupMapping = EntityMappingWorkingSet.GetMatchingMappingInfo(PermanentMappingInfoList, mappingInfo.SourcePropertyIdentifier);
                        if (dupMapping == null)
                        {
                            /// there is no existing mapping, so add this mapping 
                            PermanentMappingInfoList.Add(mappingInfo.Clone());
                        }
                    }
                }
                else if (dupMapping != null)
                {
                    HandleEntitySetToOneTime(mappingInfo?.SourcePropertyIdentifier);
                }
            }
        }

        /// <summary>
        /// A one-time removal reverts the entry to its snapshot values; any other removal marks it
        /// deleted.
        /// </summary>
        internal void HandleMappingRemoved(MappingInfo mappingInfo, bool oneTime)
        {
            if (mappingInfo != null)
            {
                if (oneTime == true)
                {
                    HandleEntitySetToOneTime(mappingInfo?.SourcePropertyIdentifier);
                }
                else
                {
                    this.RemoveMapping(mappingInfo?.SourcePropertyIdentifier);
                }
            }
        }
        /// <summary>
        /// Compares against the loaded snapshot, not the working list; one-time mappings and
        /// sources missing from the snapshot give false.
        /// </summary>
        public bool IsConceptuallySameAsInCloud(MappingInfo mappingInfo)
        {
            if (!mappingInfo.IsOneTimeMapping)
            {
                var dupMapping = EntityMappingWorkingSet.GetMatchingMappingInfo(this.MapsetMappingsClonedList_ReadOnly, mappingInfo.SourcePropertyIdentifier);
                if (dupMapping != null)
                {
                    return MappingInfo.AreConceptuallyEqual(mappingInfo, dupMapping, true);
                }
            }
            return false;
        }
    }
}
