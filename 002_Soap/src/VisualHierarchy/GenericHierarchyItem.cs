/*
 * Wraps one payload object as a node of a bindable tree, adding visibility, expansion, selection
 * and a three-state allowed value (true, false or null for indeterminate). Children sit in an
 * ObservableCollection whose default CollectionView is filtered by IsItemVisible and sorted by
 * CaptionSortValue; setters raise change notifications for every computed property that reads
 * them. A click goes through CheckItem, which previews the affected items and then calls
 * Propagate: the clicked value is pushed down through visible descendants, may be turned into null
 * by locked or indeterminate descendants, and is then derived upwards through each ancestor by
 * PerformPropagateToParents. Filtering sets TemporaryVisible bottom-up and refreshes each parent's
 * view. The removal methods delete matching nodes and then climb, deleting parents left with no
 * children.
 */
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using System.Windows.Threading;

namespace Soap.VisualHierarchy
{
    /// <summary>
    /// Represents a hierarchy item.
    /// </summary>
    public class GenericHierarchyItem : NotifyPropertyBase, ITreeTraversable<GenericHierarchyItem>, IVisualHierarchyItem
    {

        //===========================================================================================
        //
        //  I N S T A N C E   F I E L D S
        //
        //===========================================================================================

        private GenericHierarchyDisplayContext _DisplayContext; 
        /// <summary>
        /// The wrapped data object; Caption, CaptionSortValue and IsLocked read straight through
        /// it.
        /// </summary>
        private IGenericHierarchyBaseData _Payload;
        /// <summary>
        /// Cached cast of the payload to the concrete interface, null when the payload does not
        /// implement it; the Payload setter keeps it in step.
        /// </summary>
        private IGenericHierarchyConcreteData _PayloadAsConcreteItem;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isLastSelectedItem;
        private ObservableCollection<GenericHierarchyItem> _children;
        /// <summary>
        /// Allowed state for payloads that are not concrete; null means indeterminate.
        /// </summary>
        private bool? _IsAllowed;
        /// <summary>
        /// Set to true by CheckItem only while a click is being propagated; it changes how
        /// IsAllowedVisual shows a null state.
        /// </summary>
        private bool _IsAllowedActiveOperation;
        /// <summary>
        /// Visible returns the AND of this filter flag and the persistent flag below; both start
        /// true, so a new item is visible.
        /// </summary>
        private bool _temporaryVisible = true;
        private bool visible = true;
        private GenericHierarchyItem _Parent;
        /// <summary>
        /// Built lazily by ChildrenCollectionView and rebuilt whenever Children is replaced.
        /// </summary>
        private CollectionView _childrenCollectionView;


        //===========================================================================================
        //
        //  C O N S T R U C T O R S
        //
        //===========================================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericHierarchyItem"/> class.
        /// </summary>
        /// <param name="payload">The payload.</param>
        /// <param name="displayContext">The display context.</param>
        public GenericHierarchyItem
        (
            IGenericHierarchyBaseData   payload,
            GenericHierarchyDisplayContext displayContext
        )
        {
            // When payload is null the Payload setter returns early on its equality check, so both
            // payload fields stay null.
            Payload = payload;
            // The Payload setter already derives this value, so this assignment hits the equality
            // guard and raises nothing further.
            PayloadAsConcreteItem = payload as IGenericHierarchyConcreteData;
            DisplayContext = displayContext;
        }

        //===========================================================================================
        //
        //  P R O P E R T I E S
        //
        //===========================================================================================

        public GenericHierarchyDisplayContext DisplayContext

        {

            get => _DisplayContext;

            set
            {
                // The guard keeps an identical assignment from raising change notifications.
                if (Equals(_DisplayContext, value)) return;

                _DisplayContext = value;

                // IsItemVisible reads DisplayContext.AllowEmptyParents, so a new context can
                // change whether an empty parent is shown.
                RefreshProperty(nameof(this.IsItemVisible));
                RefreshProperty(nameof(DisplayContext));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="GenericHierarchyItem"/> is payload concrete item.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is concrete item; otherwise, <c>false</c>.
        /// </value>
        public bool IsPayloadConcreteItem
        {
            // Tests the current Payload, not the cached cast.
            get =>
                (Payload is IGenericHierarchyConcreteData);
        }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>
        /// The payload.
        /// </value>
        public IGenericHierarchyBaseData Payload
        {
            get => _Payload;
            set
            {
                if (Equals(_Payload, value)) return;

                _Payload = value;
                PayloadAsConcreteItem = value as IGenericHierarchyConcreteData;

                // Every property below is computed from the payload, so each must be re-notified
                // when the payload object changes.
                RefreshProperty(nameof(this.IsPayloadConcreteItem));
                RefreshProperty(nameof(IsAllowed));
                RefreshProperty(nameof(IsAllowedVisual));
                RefreshProperty(nameof(Caption));
                RefreshProperty(nameof(CaptionSortValue));
                RefreshProperty(nameof(IsLocked));
                RefreshProperty(nameof(IsUnLocked));
                RefreshProperty(nameof(Payload));
            }
        }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>
        /// The payload.
        /// </value>
        public IGenericHierarchyConcreteData PayloadAsConcreteItem
        {
            get => _PayloadAsConcreteItem;
            private set
            {
                if (Equals(_PayloadAsConcreteItem, value)) return;

                _PayloadAsConcreteItem = value;


                RefreshProperty(nameof(IsAllowed));
                RefreshProperty(nameof(IsAllowedVisual));
                RefreshProperty(nameof(PayloadAsConcreteItem));
            }
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>
        /// The caption.
        /// </value>
        public string Caption
        {
            // Caption, CaptionSortValue and IsLocked dereference Payload, so they throw a
            // NullReferenceException while the payload is null.
            get => Payload.Caption;
        }

        public string CaptionSortValue
        {
            // The sort key that UpdateChildrenCollectionView gives to the children view.
            get => Payload.CaptionSortValue;
        }

        public bool IsUnLocked
        {
            get => !IsLocked;
        }


        /// <summary>
        /// Gets a value indicating whether this instance is locked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocked
        {
            get => Payload.IsLocked;
        }

        public bool IsItemVisible
        {
            get
            {
                // A leaf, or a node whose children collection is null, is shown exactly when its
                // own Visible is true.
                if (Children == null || Children.Count == 0)
                {
                    return Visible;
                }

                if (Visible)
                {
                    // With AllowEmptyParents a visible parent is shown even if none of its
                    // children are.
                    if (DisplayContext != null && DisplayContext.AllowEmptyParents) return Visible;
                    if (Children?.Any() == true)
                    {
                        // Otherwise a visible parent is shown only if at least one child is
                        // visible down the same rule; for example, a visible parent whose two leaf
                        // children both failed the filter returns false and drops out of its own
                        // parent's view.
                        foreach (var child in Children)
                        {
                            if (child.Visible && child.IsItemVisible) return true;
                        }
                    }
                    return false;
                }
                // A hidden item stays hidden whatever its children are, so a parent that fails the
                // filter also hides children that passed it.
                return Visible;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is temporary visible.
        /// This temporary visibility should be used by the Filtering of the Tree.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is temporary visible; otherwise, <c>false</c>.
        /// </value>
        public bool TemporaryVisible
        {
            get { return _temporaryVisible; }
            set
            {
                // Filter results are often reapplied with the same value; the guard skips all
                // notifications in that case.
                if (_temporaryVisible == value) return;

                _temporaryVisible = value;

                // Visible, IsItemVisible and HasVisibleDependencies all read this flag, so each is
                // re-notified.
                RefreshProperty(nameof(this.Visible));
                RefreshProperty(nameof(this.IsItemVisible));

                RefreshProperty(nameof(this.HasVisibleDependencies));

                RefreshProperty(nameof(this.TemporaryVisible));

                RefreshProperty(nameof(TemporaryVisible));
                // The parent's view filters on this item's IsItemVisible but re-evaluates only
                // when refreshed, so the refresh makes the change show in the tree.
                SoapCommonUtils.RefreshIfNotDeferred(Parent?.ChildrenCollectionView);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GenericHierarchyItem"/> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible
        {
            // Effective visibility: setting Visible to true while the filter flag is false stores
            // true but the getter still returns false.
            get => visible && TemporaryVisible;
            set
            {
                // The guard compares the persistent flag only, not the combined getter value.
                if (visible == value) return;

                visible = value;

                RefreshProperty(nameof(this.IsItemVisible));
                RefreshProperty(nameof(this.HasVisibleDependencies));

                RefreshProperty(nameof(this.Visible));
                RefreshProperty(nameof(Visible));
                // Same reason as in TemporaryVisible: the parent's filtered view must be refreshed
                // to add or drop this item.
                SoapCommonUtils.RefreshIfNotDeferred(Parent?.ChildrenCollectionView);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value) return;

                // Virtual so derived items can react, though the change of state is applied here
                // before the payload is consulted.
                _isExpanded = value;

                RefreshProperty(nameof(this.IsExpanded));

                // Runs on both expanding and collapsing; the payload decides whether the children
                // are rebuilt.
                HandleExpandedChanged();
                RefreshProperty(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Selection is a plain flag here; no other member of this class reads it.
                if (_isSelected == value) return;

                _isSelected = value;

                RefreshProperty(nameof(this.IsSelected));
                RefreshProperty(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is last selected item.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is last selected item; otherwise, <c>false</c>.
        /// </value>
        public bool IsLastSelectedItem
        {
            get => _isLastSelectedItem;
            set
            {
                // Another plain flag with no logic attached in this class.
                if (_isLastSelectedItem == value) return;

                _isLastSelectedItem = value;

                RefreshProperty(nameof(this.IsLastSelectedItem));
                RefreshProperty(nameof(IsLastSelectedItem));
            }
        }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>

        public ObservableCollection<GenericHierarchyItem> Children
        {
            get => _children;
            set
            {
                // Reference equality: assigning the same collection again does not rebuild the
                // view.
                if (Equals(_children, value)) return;

                _children = value;

                // The view is rebuilt before the notifications below, so bindings to
                // ChildrenCollectionView pick up the view of the new collection.
                UpdateChildrenCollectionView();

                RefreshProperty(nameof(this.IsItemVisible));
                RefreshProperty(nameof(this.Dependencies));
                RefreshProperty(nameof(this.HasDependencies));
                RefreshProperty(nameof(this.HasVisibleDependencies));
                RefreshProperty(nameof(this.TreeChildren));
                RefreshProperty(nameof(ChildrenCollectionView));
                RefreshProperty(nameof(VisualChildrenCollectionView));
                // Raised by string because no member of that name is declared in this class.
                RefreshProperty("SelectedSubItem");
                RefreshProperty(nameof(Children));
            }
        }

        /// <summary>
        /// Gets or sets the dependencies.
        /// </summary>
        /// <value>
        /// The dependencies.
        /// </value>
        public ObservableCollection<GenericHierarchyItem> Dependencies
        {
            // Dependencies is only another name for Children; every member that works on the tree
            // uses it.
            get => Children;
            set
            {
                // The setter goes through Children, so assigning here raises the full set of
                // child-related notifications.
                if (Equals(Dependencies, value)) return;

                Children = value;
                RefreshProperty(nameof(Dependencies));
            }
        }

        /// <summary>
        /// True for any child at all, visible or not; HasVisibleDependencies is the filtered
        /// counterpart.
        /// </summary>
        public bool HasDependencies
        {
            get
            {
                if (Children is null) return false;
                if (Children.Count == 0) return false;
                return true;
            }
        }

        /// <summary>
        /// Exposes the children for tree traversal under ITreeTraversable.
        /// </summary>
        public IEnumerable<GenericHierarchyItem> TreeChildren => Children;
        /// <summary>
        /// Storage used by IsAllowed only when the payload is not concrete.
        /// </summary>
        private bool? IsAllowedHierarchyItem
        {
            get => _IsAllowed;
            set
            {
                if (Nullable.Equals(_IsAllowed, value)) return;
                _IsAllowed = value;

                RefreshProperty(nameof(IsAllowed));
                RefreshProperty(nameof(IsAllowedVisual));
                RefreshProperty(nameof(this.IsAllowedHierarchyItem));
            }
        }

        public bool? IsAllowed
        {
            get
            {
                // For concrete payloads the payload itself owns the allowed state, so the local
                // field is ignored.
                if (IsPayloadConcreteItem)
                {
                    return PayloadAsConcreteItem.IsAllowed;
                }
                else
                {
                    return IsAllowedHierarchyItem;
                }
            }
            set
            {
                // Compares with the effective value, so a repeated assignment does nothing.
                if (Nullable.Equals(IsAllowed, value)) return;

                if (IsPayloadConcreteItem)
                {
                    if (PayloadAsConcreteItem.IsAllowed != value)
                    {
                        // True is written only when the payload is checkable; false and null are
                        // always written. A non-checkable concrete item asked to become true
                        // therefore keeps its old value.
                        if (value == true)
                        {
                            if (Payload.IsCheckableItem)
                            {
                                PayloadAsConcreteItem.IsAllowed = value;
                            }
                        }
                        else
                        {
                            PayloadAsConcreteItem.IsAllowed = value;
                        }

                        RefreshProperty(nameof(IsAllowed));
                        RefreshProperty(nameof(IsAllowedVisual));
                    }

                }
                else
                {
                    // Non-concrete payloads keep the value in the local field, whose own setter
                    // raises notifications as well.
                    if (IsAllowedHierarchyItem != value)
                    {
                        this.IsAllowedHierarchyItem = value;

                        RefreshProperty(nameof(IsAllowed));
                        RefreshProperty(nameof(IsAllowedVisual));
                    }
                }
                // Raised even when the payload refused the value, so a bound check box snaps back
                // to the real state.
                RefreshProperty(nameof(IsAllowedVisual));
                RefreshProperty(nameof(IsAllowed));
            }
        }

        /// <summary>
        /// Read only by IsAllowedVisual; CheckItem sets it around a propagation.
        /// </summary>
        public bool IsAllowedActiveOperation
        {
            get => _IsAllowedActiveOperation;
            set
            {
                if (_IsAllowedActiveOperation == value) return;

                _IsAllowedActiveOperation = value;

                RefreshProperty(nameof(IsAllowedVisual));
                RefreshProperty(nameof(this.IsAllowedActiveOperation));
            }
        }

        public bool? IsAllowedVisual
        {
            get
            {
                // Outside a click this is IsAllowed; during one a null state is shown as true. For
                // example, an indeterminate parent being clicked shows as checked while the change
                // propagates.
                return (IsAllowedActiveOperation == false) ? IsAllowed : (IsAllowed == null) ? true : IsAllowed;
            }
        }
        public GenericHierarchyItem Parent
        {
            get => _Parent;
            set
            {
                if (Equals(_Parent, value)) return;

                _Parent = value;
                // Raised by string because no member of that name is declared in this class.
                RefreshProperty("HasVisibleParent");
                RefreshProperty(nameof(Parent));
            }
        }

        public CollectionView ChildrenCollectionView
        {
            get
            {
                // The view is created on first use; it stays null if the default view is not a
                // CollectionView.
                if (_childrenCollectionView == null)

                {
                    UpdateChildrenCollectionView();
                }

                return _childrenCollectionView;
            }
        }

        /// <summary>
        /// The visual parent of the interface is the same Parent object.
        /// </summary>
        IVisualHierarchyItem IVisualHierarchyItem.VisualParent => Parent;

        /// <summary>
        /// Both interface views return the same filtered and sorted view as ChildrenCollectionView.
        /// </summary>
        public System.ComponentModel.ICollectionView VisualChildrenCollectionView => ChildrenCollectionView;

        System.ComponentModel.ICollectionView ITraversable<GenericHierarchyItem>.ChildrenCollectionView => ChildrenCollectionView;

        public bool HasVisibleDependencies
        {
            get
            {
                // Unlike IsItemVisible, this ignores AllowEmptyParents and judges only the
                // children's own state.
                if (Children is null) return false;

                foreach (var d in Children)
                {
                    // A child with children of its own counts only if it is visible and at least
                    // one of its children counts in turn. For example, a visible child whose
                    // children are all hidden does not count, while a visible leaf child does.
                    var hasVisibleChildren = d.HasDependencies ? d.Visible && d.HasVisibleDependencies : d.Visible;
                    if (hasVisibleChildren) return true;
                }
                return false;
            }
        }
        //===========================================================================================
        //
        //  P U B L I C   M E T H O D S
        //
        //===========================================================================================

        public void Propagate(IEnumerable<GenericHierarchyItem> allOtherItemsToBeAffected, bool? check)
        {
            // Instance wrapper that runs the static propagation from this item.
            GenericHierarchyItem.performPropagate(this, allOtherItemsToBeAffected, check);
        }

        /// <summary>
        /// Applies a click to clickedItem: sets its value, pushes it down to visible descendants,
        /// changes it to null if a descendant blocks the change, and then updates ancestors for the
        /// clicked item and for any other affected items.
        /// </summary>
        public static void performPropagate(GenericHierarchyItem clickedItem, IEnumerable<GenericHierarchyItem> allOtherItemsToBeAffected, bool? check)
        {

            //initialization of propagation
            var payload = clickedItem.Payload;
            var itemAsConcrete = clickedItem.PayloadAsConcreteItem;
            // A locked item ignores the click entirely; neither its children nor its parents are
            // touched.
            if (clickedItem.IsLocked) return;

            if (allOtherItemsToBeAffected != null)
            {
                // Removing duplicates and building a list up front lets the later Contains and
                // Where calls run over one fixed snapshot.
                allOtherItemsToBeAffected = allOtherItemsToBeAffected.Distinct().ToList();
            }
            else
            {
                // A null list is treated as an empty one, so the selection branch below is
                // skipped.
                allOtherItemsToBeAffected = new List<GenericHierarchyItem>();
            }

            //Set IsAllowed
            if (check.HasValue)
            {
                // The setter may refuse true for a non-checkable concrete payload, so later steps
                // read back clickedItem.IsAllowed and do not use check.
                clickedItem.IsAllowed = check;
            }
            else
            {
                // Without an explicit value the state toggles: null or false becomes true, and
                // true becomes false.
                if (clickedItem.IsAllowed is null || clickedItem.IsAllowed == false)
                {
                    clickedItem.IsAllowed = true;
                }
                else
                {
                    clickedItem.IsAllowed = false;
                }
            }

            //Propagate to children
            if (clickedItem.Dependencies?.Any(x => x.IsItemVisible) == true)
            {
                // Only visible children receive the value and pass it on; children hidden by the
                // filter keep their state.
                foreach (var d in clickedItem.Dependencies.Where(x => x.IsItemVisible))
                {
                    d.IsAllowed = clickedItem.IsAllowed;
                    PropagateToDependencies(d);
                }
            }
            //if the current item is not allowed, then check the status of dependencies
            if (clickedItem.IsAllowed != true)
            {
                // When the result is false or null, the visible descendants are reset to false,
                // and any locked or indeterminate one turns the clicked item into null.
                if (clickedItem.Dependencies?.Any(x => x.IsItemVisible) == true)
                {
                    foreach (var d in clickedItem.Dependencies.Where(x => x.IsItemVisible))
                    {
                        if (CheckAllDependeciesForIndeterminated(d)) //if any childs indeterminated
                        {
                            clickedItem.IsAllowed = null;
                            // Stops at the first such child, so the remaining visible children are
                            // not examined or reset here.
                            break;
                        }
                    }
                }
            }


            //Check if the current item is in the selection, if so, Propagage/PerformPropagateToParents from every item in selection
            if (allOtherItemsToBeAffected != null && allOtherItemsToBeAffected.Contains(clickedItem))
            {
                // The ancestors of the clicked item are derived from their children first.
                PerformPropagateToParents(clickedItem);
                // Every other affected visible item that is not a direct child of the clicked item
                // gets the clicked item's final value; direct children were already set above.
                foreach (var x in (allOtherItemsToBeAffected.Where(x => x != clickedItem && clickedItem.Dependencies?.Any(y => y == x) != true)).ToList().Where(x => x.IsItemVisible))
                {
                    if (x != clickedItem)
                    {
                        x.IsAllowed = clickedItem.IsAllowed;
                        // This item's ancestors are updated before its own descendants receive the
                        // value.
                        PerformPropagateToParents(x);
                        if (x.Dependencies?.Any(x => x.IsItemVisible) == true)
                        {
                            // The value is pushed down from the selected item so that its whole
                            // visible subtree matches.
                            foreach (var y in x.Dependencies.Where(x => x.IsItemVisible))
                            {
                                y.IsAllowed = clickedItem.IsAllowed;
                                PropagateToDependencies(y);
                            }
                        }
                    }
                }
            }
            else
            {
                // With no selection containing the clicked item, only its own ancestors need
                // updating.
                PerformPropagateToParents(clickedItem);
            }
        }

        /// <summary>
        /// Returns true if this item or any visible descendant is locked or indeterminate; on the
        /// way down it sets every unlocked, non-null item to false.
        /// </summary>
        private static bool CheckAllDependeciesForIndeterminated(GenericHierarchyItem hierarchyItem)
        {
            bool match = false; //if there are any matches to be null
            // Locked items and items already null are left unchanged and count as a match.
            if (hierarchyItem.Payload.IsLocked == false && hierarchyItem.IsAllowed != null)
            {
                hierarchyItem.IsAllowed = false;
            }
            else
            {
                match = true;
            }
            if (hierarchyItem.Dependencies?.Any(x => x.IsItemVisible) == true)
            {
                foreach (var d in hierarchyItem.Dependencies.Where(x => x.IsItemVisible))
                {
                    // A matching child makes this item null as well. For example, a locked child
                    // holding true makes its parent null, and that null result is reported further
                    // up.
                    if (CheckAllDependeciesForIndeterminated(d))
                    {
                        match = true;
                        hierarchyItem.IsAllowed = null;
                    }
                    else
                    {
                        // The child is false already from its own call; the assignment leaves that
                        // state unchanged.
                        d.IsAllowed = false; //if not match, assign false
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// Generate a preview of the Allowed/False to visual manager what to be changed.
        /// </summary>
        /// <param name="selectedElements"></param>
        /// <param name="check"></param>
        /// <returns></returns>
        public List<GenericHierarchyItem> PreviewPropagate(IEnumerable<GenericHierarchyItem> selectedElements, bool? check = null)
        {

            // Collects the items a click would change, for display before anything is written.
            List<GenericHierarchyItem> returnValue = new List<GenericHierarchyItem>();
            var clickedItem = this;

            var payload = clickedItem.Payload;
            bool? isAllowed = clickedItem.IsAllowed;
            if (check != null)
            {
                isAllowed = check;
            }
            else
            {
                isAllowed = isAllowed == true ? false : true;
            }

            // The clicked item always heads the list; CheckItem depends on this, because Propagate
            // then finds the clicked item in the list and takes its selection branch.
            returnValue.Add(this);

            if (clickedItem.Dependencies?.Any(x => x.IsItemVisible) == true)
            {
                // Only visible direct children are listed, not deeper descendants.
                foreach (var d in clickedItem.Dependencies.Where(x => x.IsItemVisible))
                {
                    returnValue.Add(d);
                }
            }

            if (selectedElements != null && selectedElements.Contains(clickedItem))
            {
                // When the clicked item is part of the selection, each other selected item adds
                // its own preview. Passing null stops that preview from fanning out across the
                // selection again.
                foreach (var x in selectedElements)
                {
                    if (x != clickedItem)
                    {
                        var r = x.PreviewPropagate(null, check);
                        if (r != null)
                        {
                            returnValue.AddRange(r);
                        }
                    }
                }
            }

            //now we remove duplicates:
            returnValue = returnValue.Distinct().ToList();

            // Duplicates from overlapping previews are removed above, using the items' default
            // equality.
            return returnValue;
        }

        public static void CheckItem(GenericHierarchyItem clickedItem, IEnumerable<GenericHierarchyItem> selectedHierarchyItems)
        {
            if (clickedItem != null)
            {


                // Set first so IsAllowedVisual shows null as true for the length of the click.
                clickedItem.IsAllowedActiveOperation = true;

                try
                {
                    // The preview list becomes the set of other affected items, so a click on one
                    // selected item applies to every item in the selection.
                    var previewedItems = clickedItem.PreviewPropagate(selectedHierarchyItems, null);

                    // A null state counts as false, so the click always sets an explicit value:
                    // null or false becomes true, true becomes false.
                    bool v = clickedItem.IsAllowed ?? false;

                    clickedItem.Propagate(previewedItems, !v);
                    clickedItem.RefreshProperty(nameof(IsAllowed));
                }
                finally
                {
                    // Cleared in finally so the visual override ends even if propagation throws.
                    clickedItem.IsAllowedActiveOperation = false;
                }
            }
        }

        //===========================================================================================
        //
        //  P R I V A T E   H E L P E R   M E T H O D S
        //
        //===========================================================================================

        private void UpdateChildrenCollectionView()
        {
            // The default view is shared with any other binding that uses it on the same
            // collection, so the filter and sort set here apply to those bindings too.
            _childrenCollectionView = CollectionViewSource.GetDefaultView(Children) as CollectionView;
            if (_childrenCollectionView != null)
            {
                // The filter is re-run only on refresh, which is why visibility changes refresh
                // the parent's view.
                _childrenCollectionView.Filter = x => (x as GenericHierarchyItem)?.IsItemVisible == true;

                // Children are ordered ascending by CaptionSortValue.
                _childrenCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(CaptionSortValue), System.ComponentModel.ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Instance wrapper; the walk starts at this item's parent, not at the item itself.
        /// </summary>
        public void PropagateToParents()
        {
            GenericHierarchyItem.PerformPropagateToParents(this);
        }
        
        public static void PerformPropagateToParents(GenericHierarchyItem hierarchyItem)
        {
            // Walks from the parent up to the root, deriving each ancestor's state from its
            // visible children.
            var currentParent = hierarchyItem.Parent;
            while (currentParent != null)
            {
                if (currentParent.HasDependencies)
                {
                    // Ancestors without children keep their own state. A concrete non-checkable
                    // ancestor can still refuse a derived true.
                    currentParent.IsAllowed = CheckAllDependencies(currentParent);
                }
                // An item that is its own parent would loop forever; the walk stops after updating
                // it once.
                if(currentParent == currentParent.Parent)
                {
                    break;
                }
                currentParent?.RefreshProperty(nameof(GenericHierarchyItem.IsUnLocked));
                currentParent?.RefreshProperty(nameof(GenericHierarchyItem.IsAllowed));
                currentParent = currentParent.Parent;
            }
        }

        /// <summary>
        /// Derives a parent's state from its visible children: all true gives true, all false gives
        /// false, and any null or any mix gives null.
        /// </summary>
        private static bool? CheckAllDependencies(GenericHierarchyItem hierarchyItem)
        {
            bool? returnValue;

            if (hierarchyItem?.Dependencies == null)
            {
                // Without a children collection the result is indeterminate.
                return null;
            }

            foreach (var item in hierarchyItem.Dependencies.Where(x => x.IsItemVisible))
            {
                // A single indeterminate visible child is enough to make the parent indeterminate.
                if (item.IsAllowed is null)
                {
                    return null;
                }
            }

            // All returns true on an empty sequence, so a parent whose children are all hidden
            // gets true. Children with true and false give null at the end.
            if (hierarchyItem.Dependencies?.Where(x => x.IsItemVisible)?.All(d => d.IsAllowed is true) == true)
            {
                returnValue = true;
            }
            else if (hierarchyItem.Dependencies?.Where(x => x.IsItemVisible)?.All(d => d.IsAllowed is false) == true)
            {
                returnValue = false;
            }
            else
            {
                returnValue = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Copies state down the visible subtree depth-first. Each child takes its value from its
        /// direct parent after that parent's setter has run, so a non-checkable concrete child that
        /// refuses true passes its unchanged state on to its own children.
        /// </summary>
        public static void PropagateToDependencies(GenericHierarchyItem hierarchyItem)
        {
            if (hierarchyItem.Dependencies?.Any(x => x.IsItemVisible) == true)
            {
                foreach (var d in hierarchyItem.Dependencies.Where(x => x.IsItemVisible))
                {
                    if (d is null) continue;
                    d.IsAllowed = hierarchyItem.IsAllowed;
                    PropagateToDependencies(d);
                }
            }
        }

        private GenericHierarchyItem GetRelatedHierarchyItem(IGenericHierarchyBaseData propertyBaseItem)
        {
            // Finds this item or a descendant whose payload is this exact object, walking through
            // Dependencies.
            return TraversalUtils.Traverse_SearchSelfAndChild<GenericHierarchyItem>(this, (x) => x.Payload == propertyBaseItem, x => x?.Dependencies);
        }

        private void HandleExpandedChanged()
        {
            // The payload reports whether its children need rebuilding; when it does not, the
            // current children stay as they are.
            if(this.Payload.HandleExpandedChanged())
            {
                // The collection is cleared and refilled rather than replaced, so the existing
                // view and its filter and sort stay in place.
                this.Dependencies.Clear();
                foreach(IGenericHierarchyBaseData item in this.Payload.Dependencies)
                {
                    // Each payload dependency is added back under this item, with the same display
                    // context.
                    GenericHierarchyRoot.AddToHierarchy(item, this, DisplayContext);
                }

                RefreshProperty(nameof(this.Dependencies));
           }
        }

        public void FilterHierarchy(Func<GenericHierarchyItem, bool> filterFunc)
        {
            // Children are filtered before this item, so its IsItemVisible and its parent's
            // refresh see the children's final visibility.
            if(this.Dependencies != null)
            {
                foreach (GenericHierarchyItem item in this.Dependencies)
                {
                    item.FilterHierarchy(filterFunc);
                }
            }

            // An item that fails the filter hides its whole subtree, whatever its children's
            // results.
            this.TemporaryVisible = this.PassesFilterFunc(filterFunc);
            RefreshVisibilityProperties();
            if (Dependencies?.Any() == true)
            {
                //Propagate to parents once, from the first item.
                Dependencies?.FirstOrDefault()?.PropagateToParents();
            }
        }

        /// <summary>
        /// Filters this item only: no recursion, no view refresh of its own, and no update of the
        /// allowed state.
        /// </summary>
        public void SetTemporaryVisibility(Func<GenericHierarchyItem, bool> filterFunc)
        {
            this.TemporaryVisible = this.PassesFilterFunc(filterFunc);
        }

        public bool PassesFilterFunc(Func<GenericHierarchyItem, bool> filterFunc)
        {
            // A null filter passes every item, which clears an earlier filter.
            if (filterFunc is null)
            {
                return true;
            }
            else
            {
                return filterFunc(this);
            }
        }


        public static void ExpandItems(IEnumerable<GenericHierarchyItem> selectedItems)
        {
            if (ListUtils.Any(selectedItems, null))
            {
                foreach (var item in selectedItems)
                {
                    try
                    {
                        // Expands the item itself and collapses every descendant: the last
                        // argument turns the expansion value passed downwards into false.
                        GenericHierarchyItem.OrganizeItems(item, false, true, true);
                        item.RefreshProperty(nameof(GenericHierarchyItem.IsExpanded));
                    }
                    catch { }
                }
            }

        }

        public static void CollapseItems(IEnumerable<GenericHierarchyItem> selectedItems)
        {
            if (ListUtils.Any(selectedItems, null))
            {
                foreach (var item in selectedItems)
                {
                    try
                    {
                        // With a false expansion value and no override, the item and every
                        // descendant with visible children are collapsed.
                        GenericHierarchyItem.OrganizeItems(item, false, false);
                        item.RefreshProperty(nameof(GenericHierarchyItem.IsExpanded));
                    }
                    catch { }

                }
            }
        }
        public static bool CanExpandItems(IEnumerable<GenericHierarchyItem> selectedItems)
        {
            try
            {
                if (!ListUtils.Any(selectedItems, null)) return false;
                // Nothing can expand if no selected item has visible children, or if every
                // selected item is already expanded.
                if (selectedItems.All(s => !s.HasVisibleDependencies)) return false;
                if (selectedItems.All(s => s.IsExpanded)) return false;
            }
            catch { }
            return true;
        }
        public static bool CanCollapseItems(IEnumerable<GenericHierarchyItem> selectedItems)
        {
            try
            {
                if (!ListUtils.Any(selectedItems, null)) return false;
                if (selectedItems.All(s => !s.HasVisibleDependencies)) return false;
                // Mirrors CanExpandItems: false when none can change or all are already collapsed,
                // and true after an exception.
                if (selectedItems.All(s => !s.IsExpanded)) return false;
            }
            catch { }
            return true;
        }
        /// <summary>
        /// Recursively sets expansion and optionally re-sorts. A null expand leaves expansion
        /// unchanged, and only nodes with visible children are visited at all.
        /// </summary>
        internal static void OrganizeItems(GenericHierarchyItem hierachyitem, bool alphabetize, bool? expand, bool isSelectedExapnd = false)
        {
            if (hierachyitem is null) return;
            if (hierachyitem.HasVisibleDependencies)
            {
                // The expansion state is changed only on items that are themselves visible, but
                // the recursion below still visits hidden ones.
                if (hierachyitem.IsItemVisible)
                {
                    if (expand is not null)
                    {
                        hierachyitem.IsExpanded = expand.Value;
                    }
                }
                if (isSelectedExapnd)
                {
                    // From here on every descendant gets the changed value, false.
                    expand = false;
                }
                if (alphabetize)
                {
                    // Refreshing the view re-applies its CaptionSortValue sort and its filter.
                    SoapCommonUtils.RefreshIfNotDeferred(hierachyitem.ChildrenCollectionView);
                }

                if (hierachyitem.Dependencies?.Any() == true)
                {
                    for (int i = 0; i < hierachyitem.Dependencies.Count; i++)
                    {
                        // Children are visited in collection order; null entries are skipped.
                        var item = hierachyitem.Dependencies.ElementAt(i);
                        if (item is null) continue;
                        GenericHierarchyItem.OrganizeItems(item, alphabetize, expand, false);
                    }
                }
            }
        }
        public void HandleItemRemoved(List<IGenericHierarchyConcreteData> hierarchyDataList)
        {
            // Each data object is removed from the whole subtree below this item.
            hierarchyDataList.ForEach(x => { RemoveItemFromGenericTrees(x); });
        }
        private void RemoveItemFromGenericTrees(IGenericHierarchyConcreteData hierarchyData)
        {
            if (Dependencies != null)
            {
                // The list is copied because the removals change Dependencies while it is being
                // enumerated.
                foreach (var item in Dependencies.ToList())
                {
                    if (item.Payload == hierarchyData)
                    {
                        RemoveDependencyItem(item);
                    }
                    // Deeper levels are searched under every child, including one just removed.
                    RemoveItem(hierarchyData, item);
                }
            }
        }


        #region RemoveItem
        /// <summary>
        /// Removes every node with this exact payload from the subtree, removes children left empty
        /// by that, then climbs from fromHierarchyTree removing empty ancestors.
        /// </summary>
        internal static void RemoveItem(IGenericHierarchyConcreteData hierarchyData, GenericHierarchyItem fromHierarchyTree)
        {
            if (fromHierarchyTree?.Dependencies?.Any() == true)
            {
                foreach (var item in fromHierarchyTree.Dependencies.ToList())
                {
                    if (item.Payload == hierarchyData)
                    {
                        fromHierarchyTree.RemoveDependencyItem(item);
                    }
                    if (item.Dependencies?.Any() == true)
                    {
                        RemoveItem(hierarchyData, item);
                        // A child that had children before the recursion and now has none is
                        // removed too.
                        if (!item.Dependencies.Any())
                        {
                            fromHierarchyTree.RemoveDependencyItem(item);
                        }
                    }
                }

                // Runs only when fromHierarchyTree had children to start with.
                RemoveParentIfEmpty(fromHierarchyTree);
            }
        }

        private static void RemoveParentIfEmpty(GenericHierarchyItem parentToCheck)
        {
            // Climbs while a node is empty. For example, in Root > A > B with B empty, B leaves A;
            // if A then has no children it leaves Root. Root has no Parent, so it is never
            // removed.
            if (parentToCheck is not null)
            {
                if (parentToCheck.Parent is not null)
                {
                    if (parentToCheck.Dependencies?.Any() != true)
                    {
                        parentToCheck.Parent.RemoveDependencyItem(parentToCheck);
                        RemoveParentIfEmpty(parentToCheck.Parent);
                    }
                }
            }

        }
        public void RemoveDependencyItem(GenericHierarchyItem d)
        {
            // Reference match; removing an item that is not a child does nothing.
            if (Dependencies?.Any(x => x == d) == true)
            {
                if (ChildrenCollectionView is CollectionView x)
                {
                    // The removal is queued on the dispatcher of the view that is bound to the
                    // collection.
                    var invokeResult = x.Dispatcher.InvokeAsync(() => Dependencies.Remove(d));

                    // Result is read only when the caller runs on that dispatcher's own thread;
                    // from any other thread the method returns without waiting for the removal.
                    if (Thread.CurrentThread.ManagedThreadId == x.Dispatcher.Thread.ManagedThreadId)
                    {
                        var r = invokeResult.Result;
                    }
                }
                else
                {
                    // With no view there is no dispatcher to use, so the item is removed directly.
                    Dependencies.Remove(d);
                }
            }
        }

        /// <summary>
        /// Removes removeItem, matched by reference, wherever it appears below parentItem;
        /// parentItem must not be null.
        /// </summary>
        public static void RemoveGenericHierarchyItem(GenericHierarchyItem removeItem , GenericHierarchyItem parentItem, bool removeParent = true)
        {
            if (parentItem.Dependencies is not null)
            {
                foreach (var d in parentItem.Dependencies.ToList())
                {
                    // A matched item is removed without searching its own subtree.
                    if (d == removeItem)
                    {
                        parentItem.RemoveDependencyItem(d);
                    }
                    else if (d.Dependencies is not null)
                    {
                        // Each recursive call also prunes its level when removeParent is set, so
                        // every visited node that ends up empty is removed from its parent.
                        RemoveGenericHierarchyItem(removeItem, d, removeParent);
                    }
                }
            }

            if(removeParent is true)
                RemoveParentIfEmpty(parentItem);
        }
        #endregion



        /// <summary>
        /// Notifies the visibility properties have changed.
        /// </summary>
        public virtual void RefreshVisibilityProperties()
        {
            // Virtual so derived items can add their own notifications.
            RefreshProperty(nameof(this.HasVisibleDependencies));

            RefreshProperty(nameof(this.IsItemVisible));
            RefreshProperty(nameof(this.Visible));
            // Refreshing the parent's view re-runs its filter, so this item is added or removed
            // there to match its new visibility.
            SoapCommonUtils.RefreshIfNotDeferred(Parent?.ChildrenCollectionView);

        }
    }
}
