/*
 * Wraps one property payload as a node of a WPF tree and works out whether that node and its
 * children are shown and what check state each one has. The Payload, DisplayContext, Children,
 * Visible and TemporaryVisible setters raise change notifications for the computed properties that
 * depend on them. Each node also keeps a filtered, sorted collection view of its children. A check
 * click runs performPropagate: it sets the clicked node's IsAllowed, copies the value down to its
 * visible dependencies and updates the payload mappings, then recomputes every ancestor through
 * PerformPropagateToParents. Static helpers expand, collapse or re-sort subtrees, and RemoveItem
 * prunes payloads and branches that become empty.
 */
using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Model;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Soap.VisualHierarchy
{
	public class PropertyHierarchyItem : NotifyPropertyBase, ITreeTraversable<PropertyHierarchyItem>, IEditableObject, IVisualHierarchyItem
	{

		
		#region fields
		PropertyDisplayContext _DisplayContext;
		PropertyHierarchyItem _Parent;
		ObservableCollection<PropertyHierarchyItem> _Children;
		IPropertyBaseItem _Payload;
		IPropertyItem _PayloadAsIPropertyItem;
		bool _IsPayloadAsIPropertyItem;
		/// <summary>
		/// Holds the three-state check value only for payloads that are not IPropertyItem;
		/// otherwise IsAllowed reads and writes the payload directly.
		/// </summary>
		bool? _IsAllowedHierarchyItem;
		bool _IsAllowedActiveOperation;
		/// <summary>
		/// Used by OrganizeItems_smartExpand: a property-type group with this many dependencies or
		/// fewer is always expanded.
		/// </summary>
		static int AUTO_EXPAND_THREASOLD = 2;
		#endregion

		#region constructors

		/// <summary>
		/// Only payloads that implement IPropertyItem get PayloadAsIPropertyItem and
		/// IsPayloadAsIPropertyItem set. Without isForPrimary no handlers are attached, so changes
		/// on the payload do not reach this node or its parents.
		/// </summary>
		public PropertyHierarchyItem(IPropertyBaseItem payload, PropertyDisplayContext displayContext, bool isForPrimary)
		{
			DisplayContext = displayContext;
			Payload = payload;
			if (payload is IPropertyItem asPropertyItem)
			{
				PayloadAsIPropertyItem = asPropertyItem;
				IsPayloadAsIPropertyItem = true;
				if (isForPrimary)
				{
					// Only the Primary PXI Explorer registers the delegate(Event listners).
					PayloadAsIPropertyItem.PropertyChanged += PayloadAsIPropertyItem_PropertyChanged;
					PayloadAsIPropertyItem.PropagateItemMapping += PayloadAsIPropertyItem_PropagateItemMapping;
					PayloadAsIPropertyItem.PropagateToParentsEvent += PayloadAsIPropertyItem_PropagateToParentsEvent;
				}
			}
		}

		/// <summary>
		/// Raised by the payload so that its ancestors in this tree recompute their aggregated
		/// check state.
		/// </summary>
		private void PayloadAsIPropertyItem_PropagateToParentsEvent(IPropertyBaseItem sourceItem)
		{
			PropagateToParents();
		}

		/// <summary>
		/// Propagates over this node's own subtree with no extra items (null), then re-raises the
		/// mapping event on each selected item so that their own handlers, which may belong to
		/// other trees, apply the same check and one-time flag.
		/// </summary>
		private void PayloadAsIPropertyItem_PropagateItemMapping(PropagateItemMappingArgs args)
		{
			Propagate(args.GuardianPropertyManager, null, args.Check, args.OneTimeMapping);
			var selectedItems = args.SelectedItems;
			if (selectedItems != null && selectedItems.Any())
			{
				// Propagate to all items of the UPI. (Including the ones, which are not shown in this tree.)
				foreach (var selectedItem in selectedItems)
				{
					selectedItem.RaisePropateItemMappingEvent(new PropagateItemMappingArgs()
					{
						PropertyItem = selectedItem,
						GuardianPropertyManager = args.GuardianPropertyManager,
						Check = args.Check,
						OneTimeMapping = args.OneTimeMapping,
					});
				}
			}
		}

		/// <summary>
		/// Turns payload property names into change notifications for the properties of this node
		/// that depend on them. Any change to a lock or hard-use flag refreshes IsLocked and
		/// IsUnLocked.
		/// </summary>
		private void PayloadAsIPropertyItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (string.Equals(e.PropertyName, nameof(IPropertyItem.IsAllowed)))
			{
				RefreshProperty(nameof(IsAllowed));
				RefreshProperty(nameof(IsAllowedVisual));
			}
			else if (string.Equals(e.PropertyName, nameof(IPropertyBaseItem.IsLocked))
					 || string.Equals(e.PropertyName, nameof(IPropertyItem.CanBeDisallowed))
					 || string.Equals(e.PropertyName, nameof(IPropertyBaseItem.IsHardUsed))
					 || string.Equals(e.PropertyName, nameof(IPropertyItem.IsHardUsed_CannotDelete))
					 || string.Equals(e.PropertyName, nameof(IPropertyItem.IsHardUsed_Rules)))
			{
				RefreshProperty(nameof(IsLocked));
				RefreshProperty(nameof(IsUnLocked));
			}
		}
		#endregion


		#region actual properties

		#region DisplayContext
		/// <summary>
		/// Filtering flags such as HideLeafLevelItems, AllowMappedParents and ShowFilteredItems
		/// come from this context, so replacing it refreshes every visibility property that reads
		/// them.
		/// </summary>
		public PropertyDisplayContext DisplayContext
		{
			get
			{
				return this._DisplayContext;
			}
			set
			{
				if (object.Equals(this._DisplayContext, value))
				{
					return;
				}
				this._DisplayContext = value;
				this.RefreshProperty((nameof(this.HasVisibleDependencies)));
				this.RefreshProperty((nameof(this.IsItemVisible)));
				this.RefreshProperty((nameof(this.IsTreeViewItemVisible)));
				this.RefreshProperty((nameof(this.Visible)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.DisplayContext));
			}
		}
		#endregion

		#region Caption
		/// <summary>
		/// Delegated from Payload, to allow Binding with "{Binding}" or {Binding .}, since Binding "{Binding Payload}" is required otherwise.
		/// </summary>
		public string Caption
		{
			get
			{
				return this.Payload?.Caption;
			}
		}

		public string CaptionSortValue
		{
			get
			{
				return Payload?.CaptionSortValue;
			}
		}
		#endregion

		#region Payload
		public IPropertyBaseItem Payload
		{
			get
			{
				return this._Payload;
			}
			set
			{
				if (object.Equals(this._Payload, value))
				{
					return;
				}
				this._Payload = value;
				this.RefreshProperty((nameof(this.Caption)));
				this.RefreshProperty((nameof(this.CaptionSortValue)));
				this.RefreshProperty((nameof(this.IsLocked)));
				this.RefreshProperty((nameof(this.IsUnLocked)));
				this.RefreshProperty((nameof(this.IsCheckableItem)));
				this.RefreshProperty((nameof(this.HasDependencies)));
				this.RefreshProperty((nameof(this.HasVisibleDependencies)));
				this.RefreshProperty((nameof(this.IsItemVisible)));
				this.RefreshProperty((nameof(this.IsTreeViewItemVisible)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.Payload));
			}
		}
		#endregion

		#region PayloadAsIPropertyItem
		/// <summary>
		/// The private setter is only called from the constructor. A non-null value is what the
		/// propagation and mapping code below work on.
		/// </summary>
		public IPropertyItem PayloadAsIPropertyItem
		{
			get
			{
				return this._PayloadAsIPropertyItem;
			}
			private set
			{
				if (object.Equals(this._PayloadAsIPropertyItem, value))
				{
					return;
				}
				this._PayloadAsIPropertyItem = value;
				this.RefreshProperty((nameof(this.IsAllowed)));
				this.RefreshProperty((nameof(this.IsAllowedVisual)));
				this.RefreshProperty((nameof(this.HasVisibleDependencies)));
				this.RefreshProperty((nameof(this.IsItemVisible)));
				this.RefreshProperty((nameof(this.IsTreeViewItemVisible)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.PayloadAsIPropertyItem));
			}
		}
		#endregion

		#region IsPayloadAsIPropertyItem
		public bool IsPayloadAsIPropertyItem
		{
			get
			{
				return this._IsPayloadAsIPropertyItem;
			}
			set
			{
				if (this._IsPayloadAsIPropertyItem == value)
				{
					return;
				}
				this._IsPayloadAsIPropertyItem = value;
				this.RefreshProperty((nameof(this.IsAllowed)));
				this.RefreshProperty((nameof(this.IsAllowedVisual)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsPayloadAsIPropertyItem));
			}
		}
		#endregion

		#region Parent
		public PropertyHierarchyItem Parent
		{
			get
			{
				return this._Parent;
			}
			set
			{
				if (object.Equals(this._Parent, value))
				{
					return;
				}
				this._Parent = value;
				this.RefreshProperty((nameof(IVisualHierarchyItem.VisualParent)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.Parent));
			}
		}
		#endregion

		#region Children

		/// <summary>
		/// Setting a new collection rebuilds the cached collection view first, so
		/// ChildrenCollectionView already points at the new collection when the later notifications
		/// fire.
		/// </summary>
		public ObservableCollection<PropertyHierarchyItem> Children
		{
			get
			{
				return this._Children;
			}
			set
			{
				if (object.Equals(this._Children, value))
				{
					return;
				}
				this._Children = value;
				UpdateChildrenCollectionView();
				this.RefreshProperty((nameof(this.Dependencies)));
				this.RefreshProperty((nameof(this.TreeChildren)));
				this.RefreshProperty((nameof(this.ChildrenCollectionView)));
				this.RefreshProperty((nameof(this.VisualChildrenCollectionView)));
				this.RefreshProperty("HasMappingSetRecursive");
				this.RefreshProperty((nameof(this.HasDependencies)));
				this.RefreshProperty((nameof(this.HasVisibleDependencies)));
				this.RefreshProperty((nameof(this.IsItemVisible)));
				this.RefreshProperty((nameof(this.IsTreeViewItemVisible)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.Children));
			}
		}

		/// <summary>
		/// Same collection as Children under a second name. The propagation and removal code uses
		/// this name.
		/// </summary>
		public ObservableCollection<PropertyHierarchyItem> Dependencies
		{
			get
			{
				return this.Children;
			}
			set
			{
				if (object.Equals(this.Dependencies, value))
				{
					return;
				}
				this.Children = value;
				this.RefreshProperty((nameof(this.Dependencies)));
			}
		}

		public IEnumerable<PropertyHierarchyItem> TreeChildren
		{
			get
			{
				return this.Children;
			}
		}

		IVisualHierarchyItem IVisualHierarchyItem.VisualParent
		{
			get
			{
				return this.Parent;
			}
		}

		public ICollectionView VisualChildrenCollectionView
		{
			get
			{
				return this.ChildrenCollectionView;
			}
		}
		#endregion

		#region IsAllowedHierarchyItem
		/// <summary>
		/// Private backing for IsAllowed when the payload is not an IPropertyItem. Each change also
		/// refreshes IsAllowed and IsAllowedVisual.
		/// </summary>
		private bool? IsAllowedHierarchyItem
		{
			get
			{
				return this._IsAllowedHierarchyItem;
			}
			set
			{
				if (object.Equals(this._IsAllowedHierarchyItem, value))
				{
					return;
				}
				this._IsAllowedHierarchyItem = value;
				this.RefreshProperty((nameof(this.IsAllowed)));
				this.RefreshProperty((nameof(this.IsAllowedVisual)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsAllowedHierarchyItem));
			}
		}
		#endregion

		#region IsAllowedActiveOperation
		/// <summary>
		/// Indicate a running "active opereation" and whether it should be considered for rendering.
		/// </summary>
		public bool IsAllowedActiveOperation
		{
			get
			{
				return this._IsAllowedActiveOperation;
			}
			set
			{
				if (this._IsAllowedActiveOperation == value)
				{
					return;
				}
				this._IsAllowedActiveOperation = value;
				this.RefreshProperty((nameof(this.IsAllowedVisual)));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsAllowedActiveOperation));
			}
		}
		#endregion

		#region IsAllowedVisual
		/// <summary>
		/// While an active operation runs, null (indeterminate) is shown as true and concrete
		/// values pass through unchanged. Otherwise IsAllowed is returned as is. Example: IsAllowed
		/// null with IsAllowedActiveOperation true gives true; with it false gives null.
		/// </summary>
		public bool? IsAllowedVisual
		{
			get
			{
				return IsAllowedActiveOperation ? IsAllowed != null ? IsAllowed : true : IsAllowed;
			}
		}
		#endregion

		#region IsAllowed
		public bool? IsAllowed
		{
			get
			{
				// The payload's IsAllowed is used whenever the payload is an IPropertyItem;
				// otherwise the local three-state field is used.
				return this.IsPayloadAsIPropertyItem ? this.PayloadAsIPropertyItem.IsAllowed : this.IsAllowedHierarchyItem;
			}
			// Writes go to the same store the getter reads from. Assigning a value equal to the
			// current one (null included) returns before any notification.
			set
			{
				if (object.Equals(this.IsAllowed, value))
				{
					return;
				}
				if (this.IsPayloadAsIPropertyItem)
				{
					if (this.PayloadAsIPropertyItem.IsAllowed != value)
					{
						this.PayloadAsIPropertyItem.IsAllowed = value;
						this.RefreshProperty(nameof(IsAllowed));
						this.RefreshProperty(nameof(IsAllowedVisual));
					}
				}
				else
				{
					if (this.IsAllowedHierarchyItem != value)
					{
						this.IsAllowedHierarchyItem = value;
						this.RefreshProperty(nameof(IsAllowed));
						this.RefreshProperty(nameof(IsAllowedVisual));
					}
				}
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsAllowedVisual));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsAllowed));
			}
		}

		/// <summary>
		/// Performance-optimized access with fewer levels of binding.
		/// </summary>
		/// <returns></returns>
		public bool GetIsAllowed()
			=> IsAllowed.GetValueOrDefault(false);
		#endregion

		#region IsUnLocked
		public bool IsUnLocked
		{
			get
			{
				return !this.IsLocked;
			}
		}
		#endregion

		#region IsLocked
		/// <summary>
		/// Reads Payload without a null check, so a null payload makes this getter throw.
		/// </summary>
		public bool IsLocked
		{
			get
			{
				return this.Payload.IsLocked;
			}
		}
		#endregion

		#region IsCheckableItem
		/// <summary>
		/// Indicates whether an item is to be rendered in a way, that allowes user-specified checking. Otherwise,
		/// item is to be rendered as "indeterminated" and will not handle its own mapping setting or any relevant user
		/// clicking.
		/// </summary>
		public bool IsCheckableItem
		{
			// A null payload counts as not checkable, and a set on a null payload only raises the
			// notification.
			get
			{
				return this.Payload?.IsCheckableItem ?? false;
			}
			set
			{
				if (this.IsCheckableItem == value)
				{
					return;
				}
				if (this.Payload != null)
				{
					this.Payload.IsCheckableItem = value;
				}
				this.RefreshProperty((nameof(this.IsCheckableItem)));
			}
		}
		#endregion

		/// <summary>
		/// Keep an instance of <see cref="CollectionView"/> for each hierarchy item to improve
		/// the performance when assigning the Items collection to other ItemsSource, so that the 
		/// CollectionView instance won't be recreated.
		/// </summary>
		public CollectionView ChildrenCollectionView
		{
			// The view is created lazily the first time it is read. The Children setter rebuilds
			// it afterwards.
			get
			{
				if (this._childrenCollectionView == null)
				{
					UpdateChildrenCollectionView();
				}
				return this._childrenCollectionView;
			}
		}

		/// <summary>
		/// Update the CollectionView instance and apply filter and default sorting.
		/// </summary>
		private void UpdateChildrenCollectionView()
		{
			// Update CollectionView instance.
			this._childrenCollectionView = CollectionViewSource.GetDefaultView(this.Children) as CollectionView;

			if (this._childrenCollectionView != null)
			{
				// Set filter and sorting.
				this._childrenCollectionView.Filter = o =>
				{
					// Only children whose IsItemVisible is true pass the filter; anything that is
					// not a PropertyHierarchyItem is filtered out.
					return (o as PropertyHierarchyItem)?.IsItemVisible ?? false;
				};
				this._childrenCollectionView.SortDescriptions.Add(new SortDescription(nameof(PropertyHierarchyItem.CaptionSortValue), ListSortDirection.Ascending));
			}
		}

		#region Collapse / Expand

		/// <summary>
		/// The removal goes through the collection view's dispatcher. On the dispatcher thread it
		/// waits for the result. From any other thread the removal is only queued, and the method
		/// returns before it runs, so callers on a background thread may still see the item in
		/// Dependencies right after the call.
		/// </summary>
		public void RemoveDependencyItem(PropertyHierarchyItem d)
		{
			if (this.Dependencies?.Any(x => x == d) == true)
			{
				var cv = this.ChildrenCollectionView;
				if (cv != null)
				{
					var t = cv.Dispatcher.InvokeAsync(() => this.Dependencies.Remove(d));
					if (Thread.CurrentThread.ManagedThreadId != cv.Dispatcher.Thread.ManagedThreadId)
					{
						// Prevent "possible deadlock when awaiting/whatever from background thread".
						return;
					}
					_ = t.Result;
				}
				else
				{
					this.Dependencies.Remove(d);
				}
			}
		}
		private CollectionView _childrenCollectionView;
		#endregion


		#region HasDependencies
		/// <summary>
		/// Lazily loaded dependencies count as dependencies even when Children is still null or
		/// empty. Otherwise the result is true only for a non-empty Children.
		/// </summary>
		public bool HasDependencies
		{
			get
			{
				if (this.Payload?.HasLazyLoadedDependencies == true)
				{
					return true;
				}
				else
				{
					if (this.Children == null)
					{
						return false;
					}
					else
					{
						if (this.Children.Count == 0)
						{
							return false;
						}
						else
						{
							return true;
						}
					}
				}
			}
		}
		#endregion

		#region HasVisibleDependencies
		/// <summary>
		/// Decides whether the expander should show. Unloaded lazy children count as visible.
		/// HideLeafLevelItems shows any non-null Children, even an empty one. Mapped or duplicated
		/// parents with children count when their context flags allow it. Otherwise at least one
		/// child must qualify: a group child qualifies through its own visible dependencies, a
		/// child with dependencies must be Visible and have visible dependencies itself, and a leaf
		/// child only has to be Visible.
		/// </summary>
		public bool HasVisibleDependencies
		{
			get
			{
				if (this.Children == null)
				{
					if (this.Payload?.HasLazyLoadedDependencies == true)
					{
						return true;
					}
				}
				if (this.Children == null)
				{
					return false;
				}
				if (this.DisplayContext?.HideLeafLevelItems == true)
				{
					return true;
				}
				if (this.DisplayContext?.AllowMappedParents == true)
				{
					if (this.Children.Any() && this.Payload.IsMapped)
					{
						return true;
					}
				}
				if (this.DisplayContext?.AllowDuplicateParents == true)
				{
					if (this.Children.Any() && this.PayloadAsIPropertyItem?.DuplicatePropertyItemSet?.Count > 0)
					{
						return true;
					}
				}
				foreach (PropertyHierarchyItem d in this.Children)
				{
					var show = (d.Payload is SoapGroupItem
						? d.HasVisibleDependencies
						: d.HasDependencies ? (d.Visible && d.HasVisibleDependencies) : d.Visible);

					// With filtered items shown, a child whose parent explicitly passed the parent
					// filter counts as visible even when it fails the main filter.
					if (this.DisplayContext.ShowFilteredItems && d.IsParentItemVisibleExplicitly)
					{
						show = true;
					}

					if (show)
					{
						return true;
					}
				}
				return false;
			}
		}
		#endregion

		#region IsExpanded
		#region Events

		public event EventHandler PropertyHierarchyItemExpanded;
		#endregion
		private bool _isExpanded;
		/// <summary>
		/// The PropertyHierarchyItemExpanded event fires only on a change from collapsed to
		/// expanded, never on collapsing.
		/// </summary>
		public virtual bool IsExpanded
		{
			get
			{
				return this._isExpanded;
			}
			set
			{
				if (this._isExpanded == value)
				{
					return;
				}
				this._isExpanded = value;
				this.RefreshProperty((nameof(this.IsExpanded)));
				this.RefreshProperty("IsExpanded");
				if (this._isExpanded)
				{
					PropertyHierarchyItemExpanded?.Invoke(this, new EventArgs());
				}
			}
		}
		#endregion
		#region IsSelected
		private bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}
			set
			{
				if (this._isSelected == value)
				{
					return;
				}
				this._isSelected = value;
				this.RefreshProperty((nameof(this.IsSelected)));
				this.RefreshProperty("IsSelected");
			}
		}
		#endregion

		#region IsLastSelectedItem
		private bool _isLastSelectedItem;
		public bool IsLastSelectedItem
		{
			get
			{
				return this._isLastSelectedItem;
			}
			set
			{
				if (this._isLastSelectedItem == value)
				{
					return;
				}
				this._isLastSelectedItem = value;
				this.RefreshProperty((nameof(this.IsLastSelectedItem)));
				this.RefreshProperty("IsLastSelectedItem");
			}
		}
		#endregion

		#region Visibility
		/// <summary>
		/// A leaf follows Visible. A node with children is kept when its context allows mapped or
		/// duplicated parents and it qualifies as one. Otherwise it must be Visible and, with
		/// filtered items shown, be explicitly visible through its parent, or have at least one
		/// Visible child that is itself IsItemVisible. Example: a visible parent whose two children
		/// are both hidden returns false, so empty branches drop out.
		/// </summary>
		public bool IsItemVisible
		{
			get
			{
				if (this.Children == null || this.Children.Count == 0)
				{
					return this.Visible;
				}
				else
				{
					if (this.DisplayContext?.AllowMappedParents == true)
					{
						if (this.Payload.IsMapped)
						{
							return true;
						}
					}
					if (this.DisplayContext?.AllowDuplicateParents == true)
					{
						if (this.PayloadAsIPropertyItem?.DuplicatePropertyItemSet?.Count > 0)
						{
							return true;
						}
					}
					if (this.Visible)
					{
						if (this.Children?.Any() == true)
						{
							if (DisplayContext.ShowFilteredItems && IsParentItemVisibleExplicitly)
							{
								return true;
							}

							foreach (PropertyHierarchyItem d in this.Children)
							{
								bool show = false;
								if (d.Visible)
								{
									show = d.IsItemVisible;
								}
								if (show)
								{
									return true;
								}
							}
						}
						return false;
					}
					else
					{
						return this.Visible;
					}
				}
			}
		}
		#endregion

		#region IsParentItemVisibleExplicitly
		private bool _isParentItemVisibleExplicitly;

		/// <summary>
		/// Is set to true if this item's parent passes the <see cref="PropertyDisplayContext.FilterFunc"/>.
		/// Therefore this item will be shown, even if it does not pass the filter itself.
		/// </summary>
		public bool IsParentItemVisibleExplicitly
		{
			get { return this._isParentItemVisibleExplicitly; }
			set
			{
				if (this._isParentItemVisibleExplicitly == value)
				{
					return;
				}

				this._isParentItemVisibleExplicitly = value;
				this.RefreshProperty(nameof(PropertyHierarchyItem.HasVisibleDependencies));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsItemVisible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsTreeViewItemVisible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsParentItemVisibleExplicitly));
			}
		}
		#endregion

		#region IsTreeViewItemVisible
		public bool IsTreeViewItemVisible
		{
			get
			{
				return this.IsItemVisible;
			}
		}
		#endregion

		#region default filters
		/// <summary>
		/// A null filter passes every payload. The overload below does the same for filters on the
		/// whole node.
		/// </summary>
		public bool PassesFilterFunc(Func<IPropertyBaseItem, bool> filterFunc)
		{
			if (filterFunc == null) return true;

			return filterFunc(this.Payload);
		}

		public bool PassesFilterFunc(Func<PropertyHierarchyItem, bool> filterFunc)
		{
			if (filterFunc == null) return true;

			return filterFunc(this);
		}

		#endregion
		#region temporary visibility

		/// <summary>
		/// Recomputes the filter-driven flags for this one node. Callers have to run it on each
		/// node they want updated, since nothing here recurses into children.
		/// </summary>
		public void ReevaluateTempVisibility()
		{
			if (this.DisplayContext != null)
			{
				var passesPrimaryFilter = this.PassesFilterFunc(this.DisplayContext?.FilterFunc);
				if (this.DisplayContext.ShowFilteredItems)
				{
					//Set the value directly to avoid firing property change on multiple items.
					//But firing for current item --> Otherwise Root items (Categories) do not respond to change!
					this.TemporaryVisible = passesPrimaryFilter;
					if (this.TemporaryVisible)
					{
						// A lazily loaded item that passes the filter is expanded together with
						// its parent, so that it can be reached in the tree.
						if (this.Payload?.HasLazyLoadedDependencies == true
							&& this.Parent != null)
						{
							if (!this.IsExpanded)
							{
								this.IsExpanded = true;
							}
							if (!this.Parent.IsExpanded)
							{
								this.Parent.IsExpanded = true;
							}
						}
					}
				}
				else
				{
					//Must set temporary visibility to true. This makes sure, that if it gets toggled to true,
					//multiple property change events are fired...

					//Without setting it, after toggling display of filtered items from on to off, no property change is fired.
					this.TemporaryVisible = true;
				}

				//Handle explicit visiblity, if item has dependencies.
				var passesParentFilter = PassesFilterFunc(this.DisplayContext?.ParentFilterFunc);
				// Explicitly visible when the payload has lazy dependencies that are not loaded
				// yet (Dependencies null), or when the node passes ParentFilterFunc.
				this.IsParentItemVisibleExplicitly = (Payload?.Dependencies == null && Payload?.HasLazyLoadedDependencies == true) || passesParentFilter;
			}
			else
			{
				//Always ensure temporary visibility is set.
				this.TemporaryVisible = true;
			}

			// Runs in every branch, so that bindings and the parent's view re-evaluate even when
			// no flag changed value.
			this.RefreshVisibilityProperties();
		}

		/// <summary>
		/// Defaults to true, so an item is shown until a filter pass hides it.
		/// </summary>
		private bool _temporaryVisible = true;

		/// <summary>
		/// Set this value temporarily, to set it "false" with the "Show Filtered Items" option.
		/// The default value is true.
		/// </summary>
		public bool TemporaryVisible
		{
			get { return this._temporaryVisible; }
			set
			{
				if (this._temporaryVisible == value)
				{
					return;
				}

				this._temporaryVisible = value;
				this.RefreshProperty(nameof(PropertyHierarchyItem.Visible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.HasVisibleDependencies));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsItemVisible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsTreeViewItemVisible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.TemporaryVisible));

				//Manually call property changed, to ensure Binding is not lazy.
				this.RefreshProperty(nameof(this.TemporaryVisible));
				// Re-runs the parent's filter and sort, so this item appears in or drops out of
				// the parent's children view at once.
				SoapCommonUtils.RefreshIfNotDeferred(this.Parent?.ChildrenCollectionView);
			}
		}

		#endregion
		#region Visibility
		/// <summary>
		/// Backing for the persistent visibility flag. The public getter combines it with
		/// TemporaryVisible.
		/// </summary>
		private bool visible = true;
		/// <summary>
		/// The default value is true.
		/// </summary>
		public bool Visible
		{
			// TemporaryVisible counts only while ShowFilteredItems is on. With the option off,
			// only the stored flag decides. DisplayContext must not be null here, since it is read
			// without a check.
			get
			{
				if (DisplayContext.ShowFilteredItems)
				{
					return visible && TemporaryVisible;
				}
				else
				{
					return visible;
				}
			}
			set
			{
				if (this.visible == value)
				{
					return;
				}

				this.visible = value;
				this.RefreshProperty(nameof(PropertyHierarchyItem.HasVisibleDependencies));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsItemVisible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.IsTreeViewItemVisible));
				this.RefreshProperty(nameof(PropertyHierarchyItem.Visible));

				//Manually call property changed, to ensure Binding is not lazy.
				this.RefreshProperty(nameof(this.Visible));
				SoapCommonUtils.RefreshIfNotDeferred(this.Parent?.ChildrenCollectionView);
			}
		}

		ICollectionView ITraversable<PropertyHierarchyItem>.ChildrenCollectionView => ChildrenCollectionView;
		#endregion
		#endregion

		/// <summary>
		/// Clears depth first, so every descendant collection is emptied before its own parent's
		/// collection is cleared.
		/// </summary>
		public void EmptyAllDependencies()
		{
			if (this.Children != null && this.Children.Any())
			{
				foreach (PropertyHierarchyItem i in this.Children)
				{
					i.EmptyAllDependencies();
				}
			}
			this.Children?.Clear();
		}

		/// <summary>
		/// Removes every listed payload from each top-level dependency branch whose PropertyType
		/// matches the payload's.
		/// </summary>
		public void HandlePropertiesRemoved(List<IPropertyItem> propertyItems)
		{
			propertyItems.ForEach(x => RemoveItemFromPropertyTypeTrees(x));
		}

		private void RemoveItemFromPropertyTypeTrees(IPropertyItem propertyItem)
		{
			if (this.Dependencies != null)
			{
				// Iterates over a copy, because RemoveItem can remove entries from this same
				// collection.
				foreach (PropertyHierarchyItem d in this.Dependencies.ToList())
				{
					RemoveItem(propertyItem, d);
				}
			}
		}

		/// <summary>
		/// Only descends when the subtree root has the same PropertyType as the item. It removes
		/// direct matches, recurses into children that have dependencies, and drops any child left
		/// empty by that recursion. Finally it checks whether this subtree root itself has become
		/// empty and should go.
		/// </summary>
		internal static void RemoveItem(IPropertyItem propertyItem, PropertyHierarchyItem fromHierarchyTree)
		{
			if (fromHierarchyTree.Payload.PropertyType == propertyItem.PropertyType && fromHierarchyTree.Dependencies != null)
			{
				foreach (PropertyHierarchyItem d in fromHierarchyTree.Dependencies.ToList())
				{
					if (d.Payload == propertyItem)
					{
						fromHierarchyTree.RemoveDependencyItem(d);
					}
					if (d.Dependencies?.Any() == true)
					{
						RemoveItem(propertyItem, d);
						if (!d.Dependencies.Any())
						{
							fromHierarchyTree.RemoveDependencyItem(d);
						}
					}
				}
				RemoveParentIfEmpty(fromHierarchyTree);
			}
		}

		/// <summary>
		/// Walks upward and removes each empty node from its parent until a node that still has
		/// children, a root without a Parent, or a mapped parent kept by AllowMappedParents is
		/// reached.
		/// </summary>
		private static void RemoveParentIfEmpty(PropertyHierarchyItem parentToCheck)
		{
			if (parentToCheck != null && parentToCheck.Parent != null)
			{
				if (parentToCheck.Dependencies?.Any() != true)
				{
					bool keepMappedParent = false;
					if (parentToCheck.DisplayContext.AllowMappedParents && parentToCheck.Payload.IsMapped)
					{
						keepMappedParent = true;
					}
					if (!keepMappedParent)
					{
						parentToCheck.Parent.RemoveDependencyItem(parentToCheck);
						RemoveParentIfEmpty(parentToCheck.Parent);
					}
				}
			}
		}

		/// <summary>
		/// Also refreshes the parent's view, so the parent's filter picks up the new values of this
		/// item.
		/// </summary>
		public virtual void RefreshVisibilityProperties()
		{
			this.RefreshProperty(nameof(PropertyHierarchyItem.HasVisibleDependencies));
			this.RefreshProperty(nameof(PropertyHierarchyItem.IsItemVisible));
			this.RefreshProperty(nameof(PropertyHierarchyItem.Visible));
			SoapCommonUtils.RefreshIfNotDeferred(this.Parent?.ChildrenCollectionView);
		}

		#region IEditableObject Support
		public void BeginEdit()
		{
		}

		/// <summary>
		/// Performs clean up operations.
		/// </summary>
		public void EndEdit()
		{
		}

		/// <summary>
		/// Performs rollback operations.
		/// </summary>
		public void CancelEdit()
		{
		}
		#endregion

		#region Expand and Collapse related operations

		/// <summary>
		/// False when there are no items, when none has visible dependencies, or when all are
		/// already expanded. An exception inside the checks is swallowed and the result is true.
		/// </summary>
		public static bool CanExpandItems(IEnumerable<PropertyHierarchyItem> selectedItems)
		{
			try
			{
				if (ListUtils.Any(selectedItems, null) == false)
				{
					return false;
				}

				if (selectedItems.All(s => s.HasVisibleDependencies == false))
				{
					return false;
				}
				if (selectedItems.All(s => s.IsExpanded == true))
				{
					return false;
				}
			}
			catch { }
			return true;
		}

		/// <summary>
		/// Same rules as CanExpandItems, but false when every item is already collapsed.
		/// </summary>
		public static bool CanCollapseItems(IEnumerable<PropertyHierarchyItem> selectedItems)
		{
			try
			{
				if (ListUtils.Any(selectedItems, null) == false)
				{
					return false;
				}

				if (selectedItems.All(s => s.HasVisibleDependencies == false))
				{
					return false;
				}
				if (selectedItems.All(s => s.IsExpanded == false))
				{
					return false;
				}
			}
			catch { }
			return true;
		}

		/// <summary>
		/// Each selected item is expanded while its descendants are collapsed, because
		/// isSelectedExapnd turns expand to false for the recursion. An item that fails is skipped,
		/// and the rest are still processed.
		/// </summary>
		public static void ExpandItems(IEnumerable<PropertyHierarchyItem> selectedItems)
		{
			if (ListUtils.Any(selectedItems, null))
			{
				foreach (PropertyHierarchyItem item in selectedItems)
				{
					try
					{
						OrganizeItems(item, false, true, true);
						item.RefreshProperty("IsExpanded");
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Collapses each item and every descendant that has visible dependencies and is not lazily
		/// loaded.
		/// </summary>
		public static void CollapseItems(IEnumerable<PropertyHierarchyItem> selectedItems)
		{
			if (ListUtils.Any(selectedItems, null))
			{
				foreach (PropertyHierarchyItem item in selectedItems)
				{
					try
					{
						OrganizeItems(item, false, false);
						item.RefreshProperty("IsExpanded");
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Acts on the children of selectedItem and not on selectedItem itself.
		/// </summary>
		public static void CollapseAll(PropertyHierarchyItem selectedItem)
		{
			try
			{
				if (selectedItem?.Dependencies != null)
				{
					for (int i = 0; i < selectedItem.Dependencies.Count; i++)
					{
						OrganizeItems(selectedItem.Dependencies[i], false, false);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// expandAll also lets lazily loaded nodes expand, which OrganizeItems skips otherwise.
		/// sortNodes refreshes each child view on the way.
		/// </summary>
		public static void ExpandAll(PropertyHierarchyItem selectedItem, bool sortNodes = false)
		{
			try
			{
				if (selectedItem?.Dependencies != null)
				{
					for (int i = 0; i < selectedItem.Dependencies.Count; i++)
					{
						OrganizeItems(selectedItem.Dependencies[i], sortNodes, true, expandAll: true);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Nodes without visible dependencies are left as they are. Lazily loaded nodes are skipped
		/// unless expandAll is set. A null expand leaves IsExpanded unchanged, and only
		/// item-visible nodes get it set. isSelectedExapnd applies to this level only: the
		/// recursive calls leave it at its default of false.
		/// </summary>
		internal static void OrganizeItems(PropertyHierarchyItem hierachyitem, bool alphabetize, bool? expand, bool isSelectedExapnd = false, bool expandAll = false)
		{
			if (hierachyitem == null)
			{
				return;
			}
			if (hierachyitem.HasVisibleDependencies)
			{
				if (hierachyitem.Payload?.HasLazyLoadedDependencies != true
					|| expandAll)
				{
					if (hierachyitem.IsItemVisible)
					{
						if (expand != null)
						{
							hierachyitem.IsExpanded = (bool)expand;
						}
					}
					if (isSelectedExapnd)
					{
						expand = false;
					}
					if (alphabetize)
					{
						SoapCommonUtils.RefreshIfNotDeferred(hierachyitem.ChildrenCollectionView);
					}

					if (hierachyitem.Dependencies?.Any() == true)
					{
						// Index loop over the live collection. Children are visited in collection
						// order, not in the sorted view order.
						for (int childIndex = 0; childIndex < hierachyitem.Dependencies.Count; childIndex++)
						{
							var child = hierachyitem.Dependencies.ElementAt(childIndex);
							if (child != null)
							{
								OrganizeItems(child, alphabetize, expand, expandAll: expandAll);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Depth first: descendants are re-sorted before this node. EditItem followed by CommitEdit
		/// on the parent's ListCollectionView makes the view re-run the filter and sort for this
		/// one item without refreshing the whole view.
		/// </summary>
		internal static void ReSortMappableItems(PropertyHierarchyItem hierachyitem)
		{
			var soapElement = hierachyitem?.Payload;
			if (soapElement == null) return;
			if (hierachyitem.HasVisibleDependencies)
			{
				if (hierachyitem.Dependencies?.Any() == true)
				{
					for (int i = 0; i < hierachyitem.Dependencies.Count; i++)
					{
						PropertyHierarchyItem d = hierachyitem.Dependencies.ElementAt(i);
						if (d != null)
						{
							ReSortMappableItems(d);
						}
					}
				}
			}
			if (hierachyitem?.Parent?.ChildrenCollectionView is ListCollectionView ccView)
			{
				ccView.EditItem(hierachyitem);
				ccView.CommitEdit();
			}
		}
		/// <summary>
		/// With smart expand, a property-type group with at most AUTO_EXPAND_THREASOLD dependencies
		/// is always expanded. Example: 2 dependencies, or a null Dependencies (counted as 0),
		/// expand; 3 follow expandBaseBehavior.
		/// </summary>
		internal static void OrganizeItems_smartExpand(PropertyHierarchyItem item, bool alphabetize, bool? expandBaseBehavior, bool applySmartExpand = true)
		{
			if (applySmartExpand && item.Payload is IPropertyTypeGroupItem)
			{
				var dependenciesCount = item.Dependencies?.Count ?? 0;
				if (dependenciesCount <= AUTO_EXPAND_THREASOLD)
				{
					OrganizeItems(item, alphabetize, true);
					return;
				}
			}
			OrganizeItems(item, alphabetize, expandBaseBehavior);
		}
		#endregion

		#region Propagate to the next level

		/// <summary>
		/// Returns the nodes a click would touch without changing anything. A null check stands for
		/// the toggle that a click performs: null or false becomes true, true becomes false.
		/// </summary>
		public List<PropertyHierarchyItem> PreviewPropagate(IEnumerable<PropertyHierarchyItem> selectedElements, bool? check = null)
		{
			List<PropertyHierarchyItem> ret = [];

			var payload = this.Payload;
			var propertyType = payload.PropertyType;
			var isAllowed = this.IsAllowed;
			if (check != null)
			{
				isAllowed = check;
			}
			else
			{
				isAllowed = isAllowed == null || isAllowed == false;
			}

			// This node is included only when its payload has a GuardianPropertyManager and is not
			// locked.
			if (this.Payload.Context?.GuardianPropertyManager != null && GetPropertyItemIfMappableWithGPM(payload, isAllowed) != null)
			{
				ret.Add(this);
			}

			if (this.Dependencies?.Any(x => x.IsItemVisible) == true)
			{
				foreach (PropertyHierarchyItem d in this.Dependencies.Where(x => x.IsItemVisible))
				{
					// For external families, dependency mapping is not previewed; a dependency is
					// added directly only when this object is not an IPropertyItem.
					if (propertyType != PropertyType.ExternalFamily)
					{
						if (GetPropertyItemIfMappableWithGPM(d.Payload, isAllowed) != null)
						{
							ret.Add(d);
						}
						ret.AddRange(GetPreviewRecordsForPropagateToDependencies(d, isAllowed));
					}
					else if (!(this is IPropertyItem))
					{
						ret.Add(d);
					}
				}
			}

			// When this node is part of a multi-selection, the preview of every other selected
			// node is merged in. Those calls pass null for the selection, so the recursion stops
			// after one level.
			if (selectedElements != null && selectedElements.Contains(this))
			{
				foreach (PropertyHierarchyItem se in selectedElements)
				{
					if (se != this)
					{
						var preview = se.PreviewPropagate(null, check);
						if (preview != null)
						{
							ret.AddRange(preview);
						}
					}
				}
			}
			// Distinct drops nodes reached through more than one path, such as a node that is both
			// selected and a dependency.
			ret = ret.Distinct().ToList();
			return ret;
		}

		/// <summary>
		/// Returns the item when it exists, is not locked and has a GuardianPropertyManager in its
		/// context; in all other cases it returns null.
		/// </summary>
		private static IPropertyBaseItem GetPropertyItemIfMappableWithGPM(IPropertyBaseItem soapElementBase, bool? isAllowed)
		{
			var gpm = soapElementBase?.Context?.GuardianPropertyManager;
			if (soapElementBase != null)
			{
				if (soapElementBase.IsLocked)
					return null;
				if (gpm != null)
				{
					return soapElementBase;
				}
			}
			return null;
		}

		/// <summary>
		/// Collects, depth first, every visible descendant whose payload can be mapped. Hidden
		/// branches are not entered at all.
		/// </summary>
		private static List<PropertyHierarchyItem> GetPreviewRecordsForPropagateToDependencies(PropertyHierarchyItem soapElement, bool? isAllowed)
		{
			var ret = new List<PropertyHierarchyItem>();
			if (soapElement.Dependencies?.Any(x => x.IsItemVisible) == true)
			{
				foreach (PropertyHierarchyItem d in soapElement.Dependencies.Where(x => x.IsItemVisible))
				{
					if (d is { })
					{
						// Don't overwrite already set property value which is set on UI control - It lasts long to
						// find the lost property value in this case...
						if (GetPropertyItemIfMappableWithGPM(d.Payload, false) != null)
						{
							ret.Add(d);
						}
						ret.AddRange(GetPreviewRecordsForPropagateToDependencies(d, isAllowed));
					}
				}
			}
			return ret;
		}

		public void Propagate(GuardianPropertyManager guardianPropertyManager, IEnumerable<PropertyHierarchyItem> allOtherItemsToBeAffected, bool? check, bool oneTimeMapping = false)
			=> performPropagate(this, guardianPropertyManager, allOtherItemsToBeAffected, check, oneTimeMapping);

		/// <summary>
		/// Locked items are never changed. External families go to StandardPropertyItemBehavior
		/// with only the ExternalFamily items from the other affected ones. For any other type, the
		/// clicked node's value is set or toggled, pushed down its visible dependencies, downgraded
		/// to indeterminate when a dependency cannot follow, and then handed to the ancestors and
		/// to the other selected items.
		/// </summary>
		public static void performPropagate(PropertyHierarchyItem clickedItem, GuardianPropertyManager guardianPropertyManager, IEnumerable<PropertyHierarchyItem> allOtherItemsToBeAffected, bool? check, bool oneTimeMapping)
		{
			var payload = clickedItem.Payload;
			var propertyItem = clickedItem.PayloadAsIPropertyItem;
			var itemPropertyType = clickedItem.Payload.PropertyType;

			if (clickedItem.IsLocked)
			{
				return;
			}

			if (allOtherItemsToBeAffected != null)
			{
				allOtherItemsToBeAffected = allOtherItemsToBeAffected.Distinct().ToList();
			}
			else
			{
				allOtherItemsToBeAffected = new List<PropertyHierarchyItem>();
			}

			if (itemPropertyType == PropertyType.ExternalFamily)
			{
				StandardPropertyItemBehavior.PropagateExternalFamily(payload, clickedItem.IsAllowed, guardianPropertyManager, allOtherItemsToBeAffected.Select(x => x.PayloadAsIPropertyItem).WhereNN().Where(x => x.PropertyType == PropertyType.ExternalFamily), check, oneTimeMapping);
			}
			else
			{
				// One-time mapping is forced whenever the manager restricts itself to one-time
				// mappings, whatever the caller passed.
				var guardianPropertyManager_innerCall = oneTimeMapping;
				if (guardianPropertyManager?.RestrictToOneTimeMappings == true)
				{
					guardianPropertyManager_innerCall = true;
				}

				if (check != null)
				{
					clickedItem.IsAllowed = check;
				}
				else
				{
					if (clickedItem.IsAllowed == null || clickedItem.IsAllowed == false) { clickedItem.IsAllowed = true; }
					else { clickedItem.IsAllowed = false; }
				}

				if (guardianPropertyManager != null)
				{
					UpdateMappingOnClickOfCheckbox(guardianPropertyManager, propertyItem, guardianPropertyManager_innerCall, false);
				}

				if (clickedItem.Dependencies?.Any(x => x.IsItemVisible) == true)
				{
					foreach (PropertyHierarchyItem d in clickedItem.Dependencies.Where(x => x.IsItemVisible))
					{
						d.IsAllowed = clickedItem.IsAllowed;
						UpdateMappingOnClickOfCheckbox(guardianPropertyManager, d.PayloadAsIPropertyItem, guardianPropertyManager_innerCall, false);
						PropagateToDependencies(guardianPropertyManager, d, guardianPropertyManager_innerCall);
					}
				}
				// After a node is unchecked, each visible dependency is also forced to false. If
				// any of them is locked or already indeterminate, the clicked node becomes null
				// instead.
				if (clickedItem.IsAllowed != true)
				{
					if (clickedItem.Dependencies?.Any(x => x.IsItemVisible) == true)
					{
						foreach (PropertyHierarchyItem d in clickedItem.Dependencies.Where(x => x.IsItemVisible))
						{
							var areAnyDIndeterminated = CheckAllDependeciesForIndeterminated(d);
							if (areAnyDIndeterminated == true)
							{
								clickedItem.IsAllowed = null;
								break;
							}
						}
					}
				}
				// The other affected items are processed only when the clicked node is among them,
				// as it is in a multi-selection. Otherwise only the ancestors of the clicked node
				// are updated.
				if (allOtherItemsToBeAffected != null && allOtherItemsToBeAffected.Contains(clickedItem))
				{
					PerformPropagateToParents(clickedItem);
					var gpm = propertyItem != null ? propertyItem.GPM : null;
					// Rename reassessment is suspended for the whole batch. It is ended in finally
					// only when this call started the suspension.
					var justDoIt = gpm?.BeginSuspension_ReassessRenameCandidates() ?? false;
					try
					{
						// Skips the clicked node and its direct dependencies, since the steps
						// above already handled them. Hidden items are skipped too.
						foreach (PropertyHierarchyItem d in allOtherItemsToBeAffected.Where(x => x != clickedItem && clickedItem.Dependencies?.Any(y => y == x) != true).ToList().Where(x => x.IsItemVisible))
						{
							d.IsAllowed = clickedItem.IsAllowed;
							UpdateMappingOnClickOfCheckbox(guardianPropertyManager, d.PayloadAsIPropertyItem, guardianPropertyManager_innerCall, false);
							PerformPropagateToParents(d);

							if (d.Dependencies?.Any(x => x.IsItemVisible) == true)
							{
								foreach (PropertyHierarchyItem g in d.Dependencies.Where(x => x.IsItemVisible))
								{
									g.IsAllowed = clickedItem.IsAllowed;
									UpdateMappingOnClickOfCheckbox(guardianPropertyManager, g.PayloadAsIPropertyItem, guardianPropertyManager_innerCall, false);
									PropagateToDependencies(guardianPropertyManager, g, guardianPropertyManager_innerCall);
								}
							}
						}
					}
					finally
					{
						if (justDoIt)
						{
							gpm?.EndSuspension_ReassessRenameCandidates();
						}
					}
				}
				else
				{
					PerformPropagateToParents(clickedItem);
				}
			}
		}

		public void PropagateToParents()
			=> PerformPropagateToParents(this);

		/// <summary>
		/// Walks up to the root and recomputes each parent with dependencies from its visible
		/// children. A parent that is its own parent stops the walk, so a self-reference cannot
		/// loop forever.
		/// </summary>
		public static void PerformPropagateToParents(PropertyHierarchyItem hierarchyItem)
		{
			var parent = hierarchyItem.Parent;
			while (parent != null)
			{
				if (parent.HasDependencies)
				{
					// DEPENDENTS FIND THEIR PARENTS VIA IsAllowed == null BEHAVIOUR - NOT TO BE SET WITH NEW CHECK BEHAVIOUR!
					// parents are unmapped if a new child is allowed but some children are not allowed.
					var propItem = parent.PayloadAsIPropertyItem;
					bool itemIsVisit = false;
					bool isCleanUpMapping = false;
					bool isMapping = false;
					if (propItem?.UPI != null)
					{
						itemIsVisit = !propItem.UPI.IsFamilySymbol;
						if (propItem.IsMapped)
						{
							isCleanUpMapping = propItem.IsCleanupMapping;
							isMapping = !isCleanUpMapping;
						}
					}
					// For a mapped instance item (UPI not a family symbol), a determinate
					// aggregate is replaced by the mapping kind: true for a cleanup mapping, false
					// for a normal mapping. An indeterminate aggregate stays null.
					parent.IsAllowed = CheckAllDependencies(parent);
					if (itemIsVisit && (isCleanUpMapping || isMapping))
					{
						if (parent.IsAllowed != null)
						{
							parent.IsAllowed = isCleanUpMapping;
						}
					}
				}
				if (parent == parent.Parent)
				{
					break;
				}
				parent?.RefreshProperty(nameof(IsUnLocked));
				parent?.RefreshProperty(nameof(IsAllowed));
				parent = parent.Parent;
			}
		}

		/// <summary>
		/// Copies the node's value to each visible dependency, updates that dependency's mapping,
		/// and recurses. Hidden branches keep their values.
		/// </summary>
		public static void PropagateToDependencies(GuardianPropertyManager guardianPropertyManager, PropertyHierarchyItem hierarchyItem, bool treatMappingAsOneTime)
		{
			if (hierarchyItem.Dependencies?.Any(x => x.IsItemVisible) == true)
			{
				foreach (PropertyHierarchyItem d in hierarchyItem.Dependencies.Where(x => x.IsItemVisible))
				{
					if (d != null)
					{
						d.IsAllowed = hierarchyItem.IsAllowed;
						UpdateMappingOnClickOfCheckbox(guardianPropertyManager, d.PayloadAsIPropertyItem, treatMappingAsOneTime, false);
						PropagateToDependencies(guardianPropertyManager, d, treatMappingAsOneTime);
					}
				}
			}
		}

		/// <summary>
		/// Aggregates the visible children: null if Dependencies is null or any child is null, true
		/// if all are true, false if all are false, and null for a mix. Example: [true, false]
		/// gives null. With no visible children, All is true for an empty set, so the result is
		/// true.
		/// </summary>
		private static bool? CheckAllDependencies(PropertyHierarchyItem hierarchyItem)
		{
			if (hierarchyItem?.Dependencies == null) { return null; }
			foreach (PropertyHierarchyItem s in from x in hierarchyItem.Dependencies where x.IsItemVisible select x)
			{
				if (s.IsAllowed == null) { return null; }
			}
			bool? ret = null;
			if (hierarchyItem.Dependencies?.Where(x => x.IsItemVisible).All(d => d.IsAllowed == true) == true)
			{
				ret = true;
			}
			else if (hierarchyItem.Dependencies?.Where(x => x.IsItemVisible).All(d => d.IsAllowed == false) == true)
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Tries to force this node and its visible descendants to false. A locked or already-null
		/// node cannot follow and counts as indeterminate. Any indeterminate descendant sets this
		/// node to null and makes the method return true up the chain.
		/// </summary>
		private static bool CheckAllDependeciesForIndeterminated(PropertyHierarchyItem hierarchyItem)
		{
			var isAnyDependentIndeterminated = false;
			if (hierarchyItem.Payload.IsLocked != true && hierarchyItem.IsAllowed != null)
			{
				hierarchyItem.IsAllowed = false;
			}
			else
			{
				isAnyDependentIndeterminated = true;
			}

			if (hierarchyItem.Dependencies?.Any(x => x.IsItemVisible) == true)
			{
				foreach (PropertyHierarchyItem d in hierarchyItem.Dependencies.Where(x => x.IsItemVisible))
				{
					if (CheckAllDependeciesForIndeterminated(d))
					{
						isAnyDependentIndeterminated = true;
						hierarchyItem.IsAllowed = null;
					}
					else
					{
						d.IsAllowed = false;
					}
				}
			}

			return isAnyDependentIndeterminated;
		}

		/// <summary>
		/// An allowed item has its mapping removed (and AllowThisTime cleared) or, for one-time
		/// mapping, detached through the manager. A disallowed item gets a mapping to the manager,
		/// which requires a non-null manager. A null item is ignored.
		/// </summary>
		private static void UpdateMappingOnClickOfCheckbox(GuardianPropertyManager guardianPropertyManager, IPropertyItem propertyItem, bool oneTimeMapping, bool propagating)
		{
			if (propertyItem != null)
			{
				if (propertyItem.GetIsAllowed())
				{
					if (!oneTimeMapping)
					{
						propertyItem.RemoveMapping(false, false, propagating);
						propertyItem.AllowThisTime = false;
					}
					else
					{
						propertyItem.DetachMapping(guardianPropertyManager, true, propagating: propagating);
					}
				}
				else
				{
					if (guardianPropertyManager != null)
					{
						propertyItem.CreateMappingTo(guardianPropertyManager, null, oneTimeMapping, false);
					}
				}
			}
		}

		#endregion
	}
}
