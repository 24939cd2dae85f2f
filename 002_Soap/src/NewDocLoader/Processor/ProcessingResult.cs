/*
 * Collects what a processing run did: destination ids, deleted, modified and added items, families
 * that were not updated, and whether the work was committed and edited the document. Results are
 * merged into a new object with Combine, or in place with AcquiredFrom, which also accepts the
 * lighter PropertyItemProcessingDetails. Merges OR the flags and take the set union of the lists,
 * so duplicates disappear and the entries of the first sequence come first.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.Models;

namespace Soap.NewDocLoader.Processor
{
    public class ProcessingResult
    {

        //..........Props..........................

        public List<string> FamiliesNotUpdated { get; set; } = new List<string>();
        /// <summary>
        /// Numeric destination ids. AllDestinationIdStringList holds the ids as text and is merged
        /// the same way.
        /// </summary>
        public List<long> AllDestinationIdList { get; set; } = new List<long>();
        public List<string> AllDestinationIdStringList { get; set; } = new List<string>();
        public bool CommittedSuccessfully { get; set; }
        public bool WasDocumentEdited { get; set; }
        /// <summary>
        /// True only when the work was both committed and actually changed the document; a
        /// committed run with no edits reports false.
        /// </summary>
        public bool ProcessingSuccessful => CommittedSuccessfully && WasDocumentEdited;

        public List<IPropertyItem> DeletedItems { get; set; } = new List<IPropertyItem>();
        public List<IPropertyItem> ModifiedItems { get; set; } = new List<IPropertyItem>();
        /// <summary>
        /// The cloud lists have no initializer and stay null unless a caller sets them; none of the
        /// merges here fills them.
        /// </summary>
        public List<CloudPropertyChangesetV2> CloudChangesets { get; set; }
        public List<CloudProperty> AffectedCloudProperties { get; set; }

        public List<ElementId> AddedItemIds { get; set; } = new List<ElementId>();


        //..........Methods........................

        public void FilterAllForDistincts()
        {
            // Distinct uses the item types' own equality. DeletedItems and ModifiedItems must be
            // non-null here, the other lists may be null, and AffectedCloudProperties is left
            // unchanged.
            this.DeletedItems = this.DeletedItems.Distinct().ToList();
            this.ModifiedItems = this.ModifiedItems.Distinct().ToList();
            this.CloudChangesets = this.CloudChangesets?.Distinct().ToList();
            this.FamiliesNotUpdated = this.FamiliesNotUpdated?.Distinct().ToList();
            this.AllDestinationIdList = this.AllDestinationIdList?.Distinct().ToList();
            this.AllDestinationIdStringList = this.AllDestinationIdStringList?.Distinct().ToList();
            this.AddedItemIds = this.AddedItemIds?.Distinct().ToList();
        }

        /// <summary>
        /// Union keeps the first occurrence and its order: ids [1,2,2] and [2,3] merge to [1,2,3].
        /// A flag that is set in either input is set in the result.
        /// </summary>
        public static ProcessingResult Combine(ProcessingResult one, ProcessingResult two)
        {
            // The merged result leaves the cloud lists null. Both arguments
            // and their lists must be non-null.
            return new ProcessingResult
            {
                CommittedSuccessfully = one.CommittedSuccessfully || two.CommittedSuccessfully,
                WasDocumentEdited = one.WasDocumentEdited || two.WasDocumentEdited,
                AllDestinationIdList = one.AllDestinationIdList.Union(two.AllDestinationIdList).Distinct().ToList(),
                AllDestinationIdStringList = one.AllDestinationIdStringList.Union(two.AllDestinationIdStringList).Distinct().ToList(),

                FamiliesNotUpdated = one.FamiliesNotUpdated.Union(two.FamiliesNotUpdated).Distinct().ToList(),
                DeletedItems = one.DeletedItems.Union(two.DeletedItems).Distinct().ToList(),
                ModifiedItems = one.ModifiedItems.Union(two.ModifiedItems).Distinct().ToList(),
                AddedItemIds = one.AddedItemIds.Union(two.AddedItemIds).Distinct().ToList()
            };
        }

        public void AcquiredFrom(ProcessingResult other)
        {
            // A null source is ignored. A non-null source must have non-null lists.
            if (other == null) return;
            // Flags only ever switch on here: a true from either side stays true.
            this.CommittedSuccessfully = other.CommittedSuccessfully || this.CommittedSuccessfully;
            this.WasDocumentEdited = other.WasDocumentEdited || this.WasDocumentEdited;

            // The source's entries come first in each merged list. This object's cloud lists are
            // kept unchanged.
            this.FamiliesNotUpdated = other.FamiliesNotUpdated.Union(this.FamiliesNotUpdated).Distinct().ToList();
            this.DeletedItems = other.DeletedItems.Union(this.DeletedItems).Distinct().ToList();
            this.ModifiedItems = other.ModifiedItems.Union(this.ModifiedItems).Distinct().ToList();
            this.AllDestinationIdList = other.AllDestinationIdList.Union(this.AllDestinationIdList).Distinct().ToList();
            this.AllDestinationIdStringList = other.AllDestinationIdStringList.Union(this.AllDestinationIdStringList).Distinct().ToList();
            this.AddedItemIds = other.AddedItemIds.Union(this.AddedItemIds).Distinct().ToList();
        }

        public void AcquiredFrom(PropertyItemProcessingDetails other, bool isForMainDocument = true)
        {
            if (other == null) return;
            // HasMappingEdits counts as editing the document. CommittedSuccessfully is never
            // changed by details.
            this.WasDocumentEdited = other.HasMappingEdits || this.WasDocumentEdited;

            // For any other document only the edit flag is taken over, and the lists stay as they
            // are.
            if (isForMainDocument)
            {
                this.DeletedItems = other.DeletedItems.Union(this.DeletedItems).Distinct().ToList();
                this.ModifiedItems = other.ModifiedItems.Union(this.ModifiedItems).Distinct().ToList();
                // No Distinct follows here, but Union already drops duplicate ids: [5,5] with [5]
                // gives [5].
                this.AllDestinationIdList = other.AllDestinationIdList.Union(this.AllDestinationIdList).ToList();
                this.AllDestinationIdStringList = other.AllDestinationIdStringList.Union(this.AllDestinationIdStringList).Distinct().ToList();
                this.AddedItemIds = other.AddedItemIds.Union(this.AddedItemIds).Distinct().ToList();
            }
        }
    }


    /// <summary>
    /// A lighter record with no commit flag and no families list, merged into a ProcessingResult
    /// through AcquiredFrom.
    /// </summary>
    public class PropertyItemProcessingDetails
    {
        public bool HasMappingEdits { get; set; }
        public List<long> AllDestinationIdList { get; set; } = new List<long>();
        public List<string> AllDestinationIdStringList { get; set; } = new List<string>();
        public List<IPropertyItem> DeletedItems { get; set; } = new List<IPropertyItem>();
        public List<IPropertyItem> ModifiedItems { get; set; } = new List<IPropertyItem>();

        public List<ElementId> AddedItemIds { get; set; } = new List<ElementId>();



        /// <summary>
        /// AddedItemIds from both details are carried over into the combined details.
        /// </summary>
        public static PropertyItemProcessingDetails Combine(PropertyItemProcessingDetails one, PropertyItemProcessingDetails two)
        {
            // The same set-union merge as ProcessingResult.Combine. Both inputs and their lists
            // must be non-null.
            return new PropertyItemProcessingDetails
            {
                HasMappingEdits = one.HasMappingEdits || two.HasMappingEdits,
                AllDestinationIdList = one.AllDestinationIdList.Union(two.AllDestinationIdList).ToList(),
                AllDestinationIdStringList = one.AllDestinationIdStringList.Union(two.AllDestinationIdStringList).ToList(),
                DeletedItems = one.DeletedItems.Union(two.DeletedItems).ToList(),
                ModifiedItems = one.ModifiedItems.Union(two.ModifiedItems).ToList(),
                AddedItemIds = one.AddedItemIds.Union(two.AddedItemIds).ToList()
            };
        }
    }
}
