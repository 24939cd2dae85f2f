/*
 * Groups property items that share duplicates into one bindable set, raising change notifications
 * so a view can show the group, its count and its highlight state. Sets come from Create, which
 * returns null for empty input, and shrink through RemoveReferenceWithConcreteId.
 */
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.GuardianPropertyContract
{
    public class DuplicatePropertyItemSet : NotifyPropertyBase
    {
        /// <summary>
        /// Replacing the list also raises Count, because Count is computed from it. Assigning the
        /// same reference is a no-op.
        /// </summary>
        public List<IPropertyItem> DuplicatePropertyItemReferences
        {
            get => _duplicatePropertyItemReferences;
            set
            {
                if (Equals(_duplicatePropertyItemReferences, value))
                {
                    return;
                }

                _duplicatePropertyItemReferences = value;
                RefreshProperty(nameof(Count));
                RefreshProperty(nameof(DuplicatePropertyItemReferences));
            }
        }

        /// <summary>
        /// Yields 0 unless at least one reference has a non-empty DuplicateElementIds; then it
        /// counts every reference, not only those with duplicates. Example: three references where
        /// one has two duplicate ids gives 3.
        /// </summary>
        public int Count
        {
            get
            {
                if (!(DuplicatePropertyItemReferences?.Any(x => x.DuplicateElementIds?.Count > 0) == true))
                {
                    return 0;
                }
                return DuplicatePropertyItemReferences.Count;
            }
        }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                if (_isHighlighted == value)
                {
                    return;
                }

                _isHighlighted = value;
                RefreshProperty(nameof(IsHighlighted));
                RefreshProperty(nameof(IsHighlighted));
            }
        }

        public bool IsSemiHighlighted
        {
            get => _isSemiHighlighted;
            set
            {
                if (_isSemiHighlighted == value)
                {
                    return;
                }

                _isSemiHighlighted = value;
                RefreshProperty(nameof(IsSemiHighlighted));
                RefreshProperty(nameof(IsSemiHighlighted));
            }
        }

        private List<IPropertyItem> _duplicatePropertyItemReferences;
        private bool _isHighlighted;
        private bool _isSemiHighlighted;

        /// <summary>
        /// Rebuilds the list without repeated entries, keeping only items whose concrete id is
        /// non-null and not equal to concreteId. An item with a null concrete id is dropped too,
        /// because null == false is false. A null list stays null.
        /// </summary>
        public void RemoveReferenceWithConcreteId(object concreteId)
        {
            DuplicatePropertyItemReferences =
                DuplicatePropertyItemReferences?.Distinct()?.Where(x => x.UPI.ElementIdWrapper.GetConcreteId()?.Equals(concreteId) == false)?.ToList();
            RefreshAllProperties();
        }

        /// <summary>
        /// Returns null for a null or empty input, so callers must handle a missing set. Otherwise
        /// the set holds a de-duplicated copy, and the caller's list is left as it was.
        /// </summary>
        public static DuplicatePropertyItemSet Create(List<IPropertyItem> duplicatePropertyItemReferences)
        {
            if (null != duplicatePropertyItemReferences && duplicatePropertyItemReferences.Any())
            {
                return new DuplicatePropertyItemSet
                {
                    DuplicatePropertyItemReferences = duplicatePropertyItemReferences.Distinct().ToList()
                };
            }
            return null;
        }

    }
}
