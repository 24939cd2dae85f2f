/*
 * Serializable, change-notifying set of flags describing one relationship between a user and a
 * used element: whether it is applied, invalid, passed by rules, bucketable or replaceable.
 * Derived flags (IsPresent, IsBucketable, IsReplacable) have no storage and are raised by the
 * setters of the flags they read, so a binding sees them change. AndFrom merges another detail
 * into this one, and the static filter delegates combine the flags to select entries from
 * collections of details, results or tuples.
 */
using Autodesk.Revit.DB;
using System;

namespace Soap.RevitKnowledgebase
{
    [Serializable]
    public class RelationDetail : Soap.MVVM.NotifyPropertyBase
    {
        private bool _isApplied;
        private bool _isInvalidEntry;
        /// <summary>
        /// Bucketing and both replaceability flags start true, and IsPassedByRules starts false, so
        /// a fresh detail fails filterForValidEntries until it is marked as passed by rules.
        /// </summary>
        private bool _isUsageValidForBucketing = true;
        private bool _isReplacable_Uncategoried = true;
        private bool _isReplacable_MappingDependent_BothInSameFamily = true;
        private bool _isPassedByRules;
        private bool _passedByDeleteAndCheck;        
        private bool _isPassedByGetDependentElementsMethod;

        /// <summary>Raises the change of the named property.</summary>
        private void NPC(string propertyName) => RefreshProperty(propertyName);

        public static RelationDetail CreateDefault()
        {
            // The Revit API returns some/all dependent elements without specifying the details.
            //  - In such cases, by default, the relation is treated as applied.
            return new RelationDetail() { IsApplied = true };
        }

        public static RelationDetail CreateForPassedByRules()
        {
            var detail = CreateDefault();
            detail.IsPassedByRules = true;
            return detail;
        }

        /// <summary>
        /// Whether the relationship is applied. Setting it also notifies a change of IsPresent.
        /// </summary>
        public bool IsApplied
        {
            get => _isApplied;
            set
            {
                if (_isApplied == value) return;

                _isApplied = value;
                                
                // IsPresent is read from IsApplied, so its change is raised here too.
                this.NPC(nameof(IsPresent));
                this.NPC(nameof(IsApplied));
            }
        }

        public bool IsPresent
        {
            get => IsApplied; 
        }

        /// <summary>
        /// True when both user and used of this tuple are valid for the purpose of bucketing.
        /// </summary>
        private bool IsUsageValidForBucketing
        {
            get => _isUsageValidForBucketing;
            // Within this class the only writers are SetUsageInvalidForBucketing and AndFrom,
            // which can only clear the flag, so once false it stays false.
            set
            {
                if (_isUsageValidForBucketing == value) return;

                _isUsageValidForBucketing = value;
                // IsBucketable has no setter, so its change is raised from here and from
                // IsInvalidEntry.
                this.NPC(nameof(IsBucketable));
                this.NPC(nameof(IsUsageValidForBucketing));
            }
        }

        public bool IsInvalidEntry
        {
            get => _isInvalidEntry;
            set
            {
                if (_isInvalidEntry == value) return;

                _isInvalidEntry = value;
                this.NPC(nameof(IsBucketable));
                this.NPC(nameof(IsInvalidEntry));
                RefreshProperty(nameof(IsInvalidEntry));
            }
        }

        public bool IsPassedByRules
        {
            get => _isPassedByRules;
            set
            {
                if (_isPassedByRules == value) return;

                _isPassedByRules = value;
                this.NPC(nameof(IsPassedByRules));
            }
        }

        public bool PassedByDeleteAndCheck
        {
            get => _passedByDeleteAndCheck;
            set
            {
                if (_passedByDeleteAndCheck == value) return;

                _passedByDeleteAndCheck = value;
                this.NPC(nameof(PassedByDeleteAndCheck));
            }
        }

        public bool IsPassedByGetDependentElementsMethod
        {
            get => _isPassedByGetDependentElementsMethod;
            set
            {
                if (_isPassedByGetDependentElementsMethod == value) return;

                _isPassedByGetDependentElementsMethod = value;
                this.NPC(nameof(IsPassedByGetDependentElementsMethod));
            }
        }

        public bool IsBucketable
        {
            get 
            {
                // True with the defaults; it turns false once the entry is marked invalid or
                // SetUsageInvalidForBucketing has been called.
                return !IsInvalidEntry && IsUsageValidForBucketing;
            }
        }

        public bool IsReplacable
        {
            // False if either replaceability check fails; both setters raise IsReplacable.
            get => IsReplacable_Uncategoried && IsReplacable_MappingDependent_BothInSameFamily;
        }

        public bool IsReplacable_Uncategoried
        {
            get => _isReplacable_Uncategoried;
            set
            {
                if (_isReplacable_Uncategoried == value) return;

                _isReplacable_Uncategoried = value;
                this.NPC(nameof(IsReplacable));
                this.NPC(nameof(IsReplacable_Uncategoried));
                RefreshProperty(nameof(IsReplacable));
            }
        }

        public bool IsReplacable_MappingDependent_BothInSameFamily
        {
            get => _isReplacable_MappingDependent_BothInSameFamily;
            set
            {
                if (_isReplacable_MappingDependent_BothInSameFamily == value) return;

                _isReplacable_MappingDependent_BothInSameFamily = value;
                this.NPC(nameof(IsReplacable));
                this.NPC(nameof(IsReplacable_MappingDependent_BothInSameFamily));
                RefreshProperty(nameof(IsReplacable));
            }
        }

        public override string ToString()
        {
            // Builds a compact debug string; flags in their usual state add an empty token, so the
            // spaces between words remain.
            return $"rd: " +
                $"{(IsApplied ? "applied" : "present")} " +
                $"{(IsInvalidEntry ? "invalid" : "")} " +
                $"{(!IsPassedByRules ? "!pass" : "")} " +
                $"{(IsBucketable ? "" : "!bkt")} " +
                $"{(IsReplacable ? "" : "!proc")}";
        }

        public void SetUsageInvalidForBucketing()
        {
            IsUsageValidForBucketing = false;
        }

        /// <summary>
        /// Shallow copy; the fields declared here are all bool, so the copy's flags change
        /// independently of this one.
        /// </summary>
        public RelationDetail Clone() => this.MemberwiseClone() as RelationDetail;   

        public enum ReadOnlyType
        {
            ElementRelated_Checkedout,

            ElementRelated_InsideGroup,
        }

        /// <summary>
        /// Merges another detail: IsApplied and IsPassedByRules become true if either side has
        /// them, while IsInvalidEntry, both replaceability flags and bucketing validity stay true
        /// only if both sides have them. Example: this invalid and not applied, other valid and
        /// applied, gives valid and applied. PassedByDeleteAndCheck and
        /// IsPassedByGetDependentElementsMethod are left as they are.
        /// </summary>
        internal void AndFrom(RelationDetail relationDetail)
        {
            IsApplied = IsApplied || relationDetail.IsApplied;
            IsInvalidEntry = IsInvalidEntry && relationDetail.IsInvalidEntry;
            IsPassedByRules = IsPassedByRules || relationDetail.IsPassedByRules;            
            IsReplacable_MappingDependent_BothInSameFamily = IsReplacable_MappingDependent_BothInSameFamily && relationDetail.IsReplacable_MappingDependent_BothInSameFamily;
            IsReplacable_Uncategoried = IsReplacable_Uncategoried && relationDetail.IsReplacable_Uncategoried;
            // Going through the private setter means a change still raises IsBucketable.
            IsUsageValidForBucketing = IsUsageValidForBucketing && relationDetail.IsUsageValidForBucketing;
        }

        /// <summary>
        /// A valid entry is one not marked invalid and passed by rules.
        /// </summary>
        public static Func<RelationDetail, bool> filterForValidEntries = x => !x.IsInvalidEntry && x.IsPassedByRules;
        /// <summary>
        /// Also admits entries that failed the rules when the user is a family and the used element
        /// is a FamilySymbol; a null Used or RevitObject makes that branch false.
        /// </summary>
        public static Func<RelationResult, bool> filterForPassedORFamEntries = x => !x.RelationDetail.IsInvalidEntry && (x.RelationDetail.IsPassedByRules || (x.RelationTuple.User.IsFamily && x.RelationTuple.Used?.RevitObject?.Element is FamilySymbol));
        /// <summary>
        /// Same test as the previous filter, applied to a tuple that carries its own detail.
        /// </summary>
        public static Func<RelationshipTuple, bool> filterForPassedValidORFamEntries_tuple = x => !x.RelationDetail.IsInvalidEntry && (x.RelationDetail.IsPassedByRules || (x.User.IsFamily && x.Used?.RevitObject?.Element is FamilySymbol));
        public static Func<RelationDetail, bool> filterForBucketable = x => filterForValidEntries(x) && x.IsBucketable;
        public static Func<RelationDetail, bool> filterForProcessable = x => filterForValidEntries(x) && x.IsReplacable;
        /// <summary>
        /// Same as filterForValidEntries plus IsApplied; a detail from CreateForPassedByRules
        /// passes it.
        /// </summary>
        public static Func<RelationDetail, bool> filterForIsApplied = x => !x.IsInvalidEntry && x.IsPassedByRules && x.IsApplied;
    }    
}
