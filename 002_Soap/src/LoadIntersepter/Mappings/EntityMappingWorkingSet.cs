/*
 * Keeps one mapping set's working state for a property tree: a MappingWorkingSet holding the
 * stored mappings, the GuardianPropertyManager whose mapped items make up the session mappings,
 * and optional secondary sets kept in step with it. Entities receive mappings through the apply
 * methods, which run compatibility and validity checks before RevitEntity applies the container.
 * Each change or removal goes to the stored set first and is then replayed onto every secondary
 * set not locked for the current project admin. Saving, buffer merging and restoring start at the
 * stored set and fan out to each secondary, while AcquireModifiedMappings_woTransitiveCheck pulls
 * dirty and deleted mappings in from another working set.
 */
using Autodesk.Revit.DB;
using FastCloner.Code;
using Newtonsoft.Json;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Windows;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using Color = Autodesk.Revit.DB.Color;
using ComboBox = System.Windows.Controls.ComboBox;
using MappingInfo = Soap.Models.MappingInfo;
using MappingSet = Soap.Models.MappingSet;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using Point = System.Windows.Point;
using PropertyIdentifier = Soap.Models.PropertyIdentifier;
using Soap.Models.Enums;
namespace Soap.LoadIntersepter.Mappings
{
    public partial class EntityMappingWorkingSet : NotifyPropertyBase
    {
        /// <summary>
        /// This set itself; the change notifications below name their properties through it.
        /// </summary>
        private EntityMappingWorkingSet Instance => this;

        #region GuardianPropertyManager

        GuardianPropertyManager _guardianPropertyManager;

        /// <summary>
        /// Session mappings come from the items themselves: the manager's mappable entities
        /// filtered to those flagged IsMapped, built into a new list on each read, or null when
        /// there is no manager.
        /// </summary>
        List<IPropertyItem> LocalMappedEntitiesList
        {
            get
            {
              return  this.GuardianPropertyManager?.GetAllMappablePropertyTypeEntitites()?
                    .Where(x => x.IsMapped)?
                    .ToList();
            }
        }

        GuardianPropertyManager GuardianPropertyManager
        {

            get
            {
                return _guardianPropertyManager;
            }
            set
            {
                if (Equals(_guardianPropertyManager, value))
                    return;

                _guardianPropertyManager = value;
                // LocalMappedEntitiesList has no setter and is computed from the manager, so its
                // listeners are notified here whenever the manager is replaced.
                OnPropertyChanged(() => Instance.LocalMappedEntitiesList);
                OnPropertyChanged(() => Instance.GuardianPropertyManager);
            }

        }

        #endregion

        #region SecondaryMappingSets
        /// <summary>
        /// Other working sets that mirror this set's stored mappings;
        /// UpdateSecondayMapsetsForMappings rebuilds them, and save, merge and restore calls are
        /// passed on to each.
        /// </summary>
        private List<EntityMappingWorkingSet> _secondaryMappingSets;

        public List<EntityMappingWorkingSet> SecondaryMappingSets
        {

            get
            {
                return _secondaryMappingSets;
            }
            set
            {
                if (Equals(_secondaryMappingSets, value))
                    return;

                _secondaryMappingSets = value;
                OnPropertyChanged(() => Instance.SecondaryMappingSets);
            }

        }

        #endregion

        public string Caption => PermanentMappingSet.Caption;

        public EntityMappingWorkingSet(GuardianPropertyManager guardianPropertyManager, MappingWorkingSet permanentMappingWorkingSet) 
        {
            GuardianPropertyManager = guardianPropertyManager;
            PermanentMappingSet = permanentMappingWorkingSet;
        }
        /// <summary>
        /// Wraps a plain MappingSet in a new MappingWorkingSet, whereas the other constructor takes
        /// an existing working set as is.
        /// </summary>
        public EntityMappingWorkingSet(GuardianPropertyManager guardianPropertyManager,
            MappingSet mappingSetInfo)
        {
            GuardianPropertyManager = guardianPropertyManager;
            PermanentMappingSet = new MappingWorkingSet(mappingSetInfo);
        }

        #region PermanentMappingSet
        private MappingWorkingSet _permanentMappingSet;

        private MappingWorkingSet PermanentMappingSet
        {

            get
            {
                return _permanentMappingSet;
            }
            set
            {
                if (Equals(_permanentMappingSet, value))
                    return;

                _permanentMappingSet = value;
                // Caption is read from the stored set, so it changes whenever that set is
                // replaced.
                OnPropertyChanged(() => Instance.Caption);
                OnPropertyChanged(() => Instance.PermanentMappingSet);
            }

        }

        public int GetPermanentMappingSetId() => PermanentMappingSet.GetPermanentMappingSetId();

        public MappingSet GetPermanentMappingSet() => PermanentMappingSet.GetPermanentMappingSet();

        public List<MappingInfo> GetPermanentMappingList() => PermanentMappingSet.GetPermanentMappingList();

        /// <summary>
        /// While a merge is applying its extracted mappings, the temporary limited list is
        /// returned; otherwise the list comes from GetClonedMappingList of the stored set.
        /// </summary>
        public List<MappingInfo> GetMappingForAssignment()
        {
            if (limitedMappings != null)
                return limitedMappings;

            return this.PermanentMappingSet.GetClonedMappingList();
        }

        /// <summary>
        /// Takes the mapping info from each mapped item's container; the result is null when there
        /// is no manager.
        /// </summary>
        public List<MappingInfo> GetSessionMappingSet()
        {
            return this.LocalMappedEntitiesList?
               .Where(x => x.IsMapped)?
               .Select(x => x.MappingContainer.MappingInfo)?.ToList();
        }

        public bool HasPermanentMappings()
        {
            // Entries whose IsDeleted is null count as not deleted, and a null list gives false;
            // during a merge only the limited list is checked.
            return this.GetMappingForAssignment()?.Any(x => x.IsDeleted != true) ?? false;
        }

        public void AddToEntityList(IPropertyItem entity)
        {
        }

        public bool ApplyMappingToEntity(IPropertyItem entity, MappingContainer mappingContainer)
        {
            return ApplyMappingContainerToEntity(entity, mappingContainer);
        }

        public bool ApplyMappingToEntity(IPropertyItem entity, MappingInfo mappingInfo)
        {
            AddToEntityList(entity);
            return AssignMappingToEntity(entity, mappingInfo);
        }

        /// <summary>
        /// A mapping is applied only when one is given, the item's AllowThisTime flag is off, and
        /// the item's property, identified together with its element id, passes
        /// MappingHelper.IsValidForMapping; every other case returns false without touching the
        /// item.
        /// </summary>
        bool AssignMappingToEntity(IPropertyItem item, MappingInfo mappingInfo)
        {
            if (mappingInfo != null && !item.AllowThisTime)
            {
                if (MappingHelper.IsValidForMapping(
                    PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(item, item.PropertyType)))
                {
                    return ApplyMappingContainerToEntity(item, new MappingContainer(mappingInfo));
                }
            }

            return false;
        }

        bool ApplyMappingContainerToEntity(IPropertyItem entity, MappingContainer mappingContainer)
        {            
            // The family compatibility check runs without prompting the user; a null container or
            // mapping info reaches it as a null destination, and a failed check stops before
            // RevitEntity is called.
            if (!StandardEntityMappingBehavior.ValidateForFamilyMappingCompatibility(entity, mappingContainer?.MappingInfo?.DestinationPropertyIdentifier, promptToTheUser: false))
                return false;

            if (RevitEntity.ApplyMappingContainerToItem(entity, mappingContainer))
            {
                AddToEntityList(entity);
                return true;
            }
          
            return false;
        }

        /// <summary>
        /// updateSecondarySets is false when called from UpdateSecondayMapsetsForMappings, so a
        /// secondary set does not resync its own secondaries from inside that loop.
        /// </summary>
        public void HandleMappingChanged(MappingInfo mappingInfo, bool updateSecondarySets = true)
        {
            PermanentMappingSet.HandleEntityMappingChanged(mappingInfo);
            if (updateSecondarySets)
                UpdateSecondayMapsetsForMappings();
        }

        /// <summary>
        /// AcquireModifiedMappings_woTransitiveCheck picks up only mappings with IsModelDirty set,
        /// so after this call a set merging from this one takes none of these mappings while they
        /// stay clean.
        /// </summary>
        public void UnsetIsDirtForAllMappings()
        {
            var sessionMappings = GetSessionMappingSet();
            if(sessionMappings != null)
            {
                foreach(var map in sessionMappings)
                {
                    map.IsModelDirty = false;
                }
            }

            var permanentMappings = GetPermanentMappingList();

            if (permanentMappings != null)
            {
                foreach (var map in permanentMappings)
                {
                    map.IsModelDirty = false;
                }
            }
        }

        /// <summary>
        /// The main save is started first. Secondary saves are started after it and are awaited
        /// after the main save, so their failures surface here. The return value is always 1.
        /// </summary>
        public async Task<int> SavePermanentMappings(bool bufferChanges = false)
        {
            // Secondary saves are started before the main task is awaited, so they can overlap
            // with the main save.
            var mainTask = PermanentMappingSet.SavePermanentMappings(bufferChanges).ConfigureAwait(false);
            var secondaryTasks = new List<Task<int>>();
            if(SecondaryMappingSets?.Any() == true)
            {
                foreach(var set in SecondaryMappingSets)
                {
                   secondaryTasks.Add(set.SavePermanentMappings(bufferChanges));
                }
            }            
            // Because the main task carries ConfigureAwait(false), the code after this await may
            // continue off the caller's synchronization context, such as the WPF dispatcher
            // thread.
            await mainTask;
            await Task.WhenAll(secondaryTasks).ConfigureAwait(false);
            return 1;
        }

        public void MergeBufferredMappings()
        {
            PermanentMappingSet.MergeBufferredMappings();
            if (SecondaryMappingSets?.Any() == true)
            {
                foreach (var set in SecondaryMappingSets)
                {
                    set.MergeBufferredMappings();
                }
            }
        }

        public void RestoreUnmodifiedMappings()
        {
            PermanentMappingSet.RestoreUnmodifiedMappings();
            // Null entries in the secondary list are skipped.
            SecondaryMappingSets?.ForEach(x => x?.RestoreUnmodifiedMappings());
        }

        #endregion PermanentMappingSet

        #region RecordSessionMappings

        /// <summary>
        /// When on, HandleMappingRemoved keeps a clone of each removed mapping in
        /// DeletedSessionMappings, and another set merging from this one replays those removals.
        /// </summary>
        private bool _recordSessionMappings;
        public bool RecordSessionMappings
        {
            get { return _recordSessionMappings; }
            set
            {
                if (_recordSessionMappings == value)
                    return;

                _recordSessionMappings = value;
                OnPropertyChanged(() => Instance.RecordSessionMappings);
            }
        }
        private List<MappingInfo> _deletedSessionMappings;

        private List<MappingInfo> DeletedSessionMappings
        {

            get
            {
                return _deletedSessionMappings;
            }
            set
            {
                if (Equals(_deletedSessionMappings, value))
                    return;

                _deletedSessionMappings = value;
                OnPropertyChanged(() => Instance.DeletedSessionMappings);
            }

        }

        /// <summary>
        /// The removal is recorded first, then passed to the stored set, and only then are the
        /// secondaries rebuilt from the updated stored list; the record list is created on the
        /// first removal.
        /// </summary>
        internal void HandleMappingRemoved(MappingInfo mappingInfo, bool oneTime = false)
        {
            if (this.RecordSessionMappings)
            {
                if (DeletedSessionMappings == null)
                    DeletedSessionMappings = new List<MappingInfo>();

                DeletedSessionMappings.Add(mappingInfo.Clone());
            }

            PermanentMappingSet.HandleMappingRemoved(mappingInfo, oneTime);
            UpdateSecondayMapsetsForMappings();
        }

        /// <summary>
        /// Only the first mapped item whose source property conceptually equals the given one is
        /// unmapped.
        /// </summary>
        internal void RemoveMappingFromSessionSet(MappingInfo mappingInfo, bool oneTime)
        {
            if (mappingInfo == null)
                return;

            var oldMappedItem = LocalMappedEntitiesList.FirstOrDefault(x => x.IsMapped && x.MappingContainer.MappingInfo.SourcePropertyIdentifier?.AreConceptuallyEqual(mappingInfo?.SourcePropertyIdentifier) == true);
            oldMappedItem?.RemoveMapping(withoutSettingDeleteFlag: false, resetCheckState: false, propagating: false);
        }
        #endregion RecordSessionMappings

        #region Merge

        private List<MappingInfo> _limitedMappings;

        /// <summary>
        /// While non-null, this replaces the list returned by GetMappingForAssignment; the merge
        /// sets it only around ApplyMapSetToContentTree and clears it straight after.
        /// </summary>
        private List<MappingInfo> limitedMappings
        {
            get
            {
                return _limitedMappings;
            }
            set
            {
                if (Equals(_limitedMappings, value))
                    return;

                _limitedMappings = value;
                OnPropertyChanged(() => Instance.limitedMappings);
            }
        }
        #region AcquireModifiedMappings
        /// <summary>
        /// Merges the other set into this one in four passes: replay its recorded session removals,
        /// merge its dirty session mappings and apply them to the tree, merge its dirty stored
        /// mappings, then merge dirty stored mappings of secondary sets paired by stored set id.
        /// </summary>
        public void AcquireModifiedMappings_woTransitiveCheck(EntityMappingWorkingSet other)
        {
            List<MappingInfo> extractedSet = new List<MappingInfo>();

            var thisMappings = this.GetSessionMappingSet();
            var thisStaticMappings = GetPermanentMappingList();

            var otherMappings = other.GetSessionMappingSet();
            var otherDeletedMappings = other.DeletedSessionMappings;

            // Each recorded removal unmaps the first mapped item here whose source property
            // conceptually equals it.
            if (otherDeletedMappings != null)
            {
                foreach (var deletedMapping in otherDeletedMappings)
                {
                    RemoveMappingFromSessionSet(deletedMapping, false);
                }
            }

            // Only dirty mappings are taken; each is matched by id or source through
            // GetMatchingMappingInfo, and a match takes the other's values in place.
            foreach (var v2 in otherMappings.Where(x => x.IsModelDirty))
            {
                var matchedItem = GetMatchingMappingInfo(thisMappings, v2);

                if (matchedItem != null)
                {
                    matchedItem.AcquireValues(v2);
                    extractedSet.Add(matchedItem);
                }
                else
                {
                    var newMap = v2.Clone();
                    extractedSet.Add(newMap);

                    // thisMappings is a new list built by GetSessionMappingSet, so adding here
                    // maps no entity; it lets a later dirty mapping with the same id or source
                    // find and update this clone instead of cloning again.
                    thisMappings.Add(newMap);
                }
            }

            // Distinct drops repeats, for example the same matched item added for two incoming
            // mappings yields one entry; the tree apply then sees only these extracted mappings
            // through GetMappingForAssignment.
            limitedMappings = extractedSet?.Distinct().ToList();
            GuardianPropertyManager.ApplyMapSetToContentTree(true);
            limitedMappings = null;

            // A matching stored mapping takes the other's values even when the incoming one is
            // deleted, while an unmatched deleted mapping is not added.
            foreach (var v2 in other.GetPermanentMappingList()?.Where(x => x.IsModelDirty))
            {
                var matchedItem = GetMatchingMappingInfo(thisStaticMappings, v2);

                if (matchedItem != null)
                {
                    matchedItem.AcquireValues(v2);
                }
                else
                if (v2.IsDeleted != true)
                {
                    {
                        var newMap = v2.Clone();
                        thisStaticMappings.Add(newMap);
                    }
                }
            }

            if (other.SecondaryMappingSets?.Any() == true)
            {

                foreach (var otherMappingWorkingSet in other.SecondaryMappingSets)
                {
                    // A secondary of the other with no counterpart of the same stored set id here
                    // is skipped, and so is any pair where either list is null or empty.
                    var thisMappingWorkingSet = SecondaryMappingSets?.Where(x => x.GetPermanentMappingSetId() == otherMappingWorkingSet.GetPermanentMappingSetId())?.FirstOrDefault();
                    if (thisMappingWorkingSet != null)
                    {
                        var thisMappingList = thisMappingWorkingSet.GetPermanentMappingList();
                        var otherMappingList = otherMappingWorkingSet.GetPermanentMappingList();

                        if (thisMappingList != null && thisMappingList.Any() == true
                            && otherMappingList != null && otherMappingList.Any() == true)
                        {
                            foreach (var v2 in otherMappingList.Where(x => x.IsModelDirty))
                            {
                                var matchedItem = GetMatchingMappingInfo(thisMappingList, v2);

                                if (matchedItem != null)
                                {
                                    matchedItem.AcquireValues(v2);
                                }
                                else
                                if (v2.IsDeleted != true)
                                {
                                    {
                                        var newMap = v2.Clone();
                                        thisMappingList.Add(newMap);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With a positive MappingId the match is by id alone; otherwise it is by conceptual
        /// source, limited to entries also lacking a positive id. Example: an incoming mapping with
        /// id 7 matches only a non-deleted entry with id 7, while one with no id and source S skips
        /// a saved entry with id 5 and source S.
        /// </summary>
        public static MappingInfo GetMatchingMappingInfo(List<MappingInfo> lookupMappings, MappingInfo mapping)
        {        
            MappingInfo matchedMap;
            if(mapping.MappingId.GetValueOrDefault() > 0)
            {
                matchedMap = lookupMappings.FirstOrDefault(x => x.IsDeleted != true &&
                          x.MappingId == mapping.MappingId);
            }
            else
            {
                matchedMap = lookupMappings.FirstOrDefault(x => x.IsDeleted != true &&
                    x.SourcePropertyIdentifier.AreConceptuallyEqual(mapping.SourcePropertyIdentifier) == true &&
                    x.MappingId.GetValueOrDefault() <= 0);
            }
            return matchedMap;
        }
        /// <summary>
        /// Matches on conceptual source only, ignoring MappingId, among non-deleted entries; a null
        /// list gives null.
        /// </summary>
        public static MappingInfo GetMatchingMappingInfo(List<MappingInfo> lookupMappings,
                PropertyIdentifier sourcePropertyIdentifier)
        {
            if (lookupMappings == null)
                return null;
            MappingInfo matchedMap = lookupMappings.FirstOrDefault(x => x.IsDeleted != true &&
                      x.SourcePropertyIdentifier.AreConceptuallyEqual(sourcePropertyIdentifier));
            return matchedMap;
        }
        #endregion AcquireModifiedMappings

        /// <summary>
        /// TransitiveMappingCases works on the session list built from the mapped items, after
        /// which the secondaries are rebuilt from the stored list.
        /// </summary>
        internal void DeleteMatchingOlderMappings(MappingInfo mappingInfo)
        {            
            TransitiveMappingCases.DeleteMatchingOlderMappings(mappingInfo, GetSessionMappingSet());
            UpdateSecondayMapsetsForMappings();
        }

        #endregion Merge

        /// <summary>
        /// The clone's secondaries are rebuilt from clones of each secondary's MappingSet with no
        /// manager, so they carry no session mappings and no secondaries of their own; secondaries
        /// whose MappingSet is null are left out.
        /// </summary>
        public EntityMappingWorkingSet Clone(GuardianPropertyManager clonedGuardianPropertyManager)
        {
            var entityMappingWorkingSet = new EntityMappingWorkingSet(clonedGuardianPropertyManager, PermanentMappingSet?.Clone());
            if (SecondaryMappingSets != null)
            {
                entityMappingWorkingSet.SecondaryMappingSets = new List<EntityMappingWorkingSet>();
                foreach (var set in SecondaryMappingSets)
                {
                    var map = set.GetPermanentMappingSet();
                    if (map != null)
                    {
                        var clonedMapSet = new EntityMappingWorkingSet(null, map.Clone());
                        entityMappingWorkingSet.SecondaryMappingSets.Add(clonedMapSet);
                    }
                }
            }
            return entityMappingWorkingSet;
        }

        public bool IsConceptuallySameAsInCloud(MappingInfo mappingInfo)
        {
            return PermanentMappingSet.IsConceptuallySameAsInCloud(mappingInfo);
        }

        public bool AreMappingConfigsLockedForCurrentProjectAdmin()
        {
            // With secondaries present only they decide, and the primary's own lock is not
            // consulted. Example: three secondaries with two locked gives 2 != 3, so false; a null
            // entry or one without a stored set also counts as unlocked.
            if (SecondaryMappingSets?.Count > 0)
            {
                return SecondaryMappingSets
                    .Count(x => x != null && x.GetPermanentMappingSet() != null &&
                    x.GetPermanentMappingSet().IsMappingConfigLockedForCurrentProjectAdmin()) == SecondaryMappingSets.Count;
            }
            var permanentMappingSet = GetPermanentMappingSet();
            return permanentMappingSet?.IsMappingConfigLockedForCurrentProjectAdmin() == true;
        }

        /// <summary>
        /// Rebuilds every unlocked secondary from this set's stored mappings; locked secondaries
        /// are left as they are.
        /// </summary>
        public void UpdateSecondayMapsetsForMappings()
        {
            if (SecondaryMappingSets?.Any() == true)
            {
                foreach (var set in SecondaryMappingSets)
                {
                    if (set.GetPermanentMappingSet()?.IsMappingConfigLockedForCurrentProjectAdmin() != true)
                    {
                        // The secondary's RestoreUnmodifiedMappings runs before the replay, so the
                        // replay builds on its restored state rather than on earlier replays.
                        set.RestoreUnmodifiedMappings();
                        var permanentMappings = GetPermanentMappingList();
                        // One-time and deleted mappings are not replayed, and each replay passes
                        // updateSecondarySets false so the secondary does not cascade further.
                        foreach (var entryMap in permanentMappings.Where(x => x.IsOneTimeMapping == false && x.IsDeleted != true))
                        {
                            set.HandleMappingChanged(entryMap, updateSecondarySets: false);
                        }
                    }
                }
            }
        }
    }
}
