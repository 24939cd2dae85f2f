/*
 * Abstract base for non-element items in a multi-select property tree. It holds display text, an
 * image, a parent link, a child collection called Dependencies, lock and visibility flags, and
 * contexts, and raises change notifications for each of them. Derived values such as IsLocked,
 * HasDependencies and CaptionSortValue are computed on read, and each setter feeding them also
 * notifies for them. Children are exposed through a cached default collection view. Mapping
 * abilities and child ordering are left to subclasses.
 */
using MelreNix.Model;
using Soap.CustomControls;

namespace Soap.PropertyRepresentation;

using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using Soap.GuardianPropertyContract;
using Soap.NewDocLoader.Explorer;
using Soap.Mapping;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Soap.NewDocLoader.DocumentLevel;
using Soap.GuardianPropertyContract.Behaviors;


public abstract class SoapNonElementItemBase : Soap.MVVM.NotifyPropertyBase, ITreeViewMultiSelectorItem, IPropertyBaseItem
{
	
	private string _caption;
	
	private string _captionSortValue;

	private string _description;
	
	private string _descriptionTooltip;

	private System.Windows.Media.Imaging.BitmapSource _image;
	
	private IPropertyBaseItem _parent;

	private GuardianContext _guardianContext;

	private PropertyExplorerContext _context;
	/// <summary>
	/// Hard use comes from two independent flags, and either one makes IsHardUsed and IsLocked
	/// true.
	/// </summary>
	private bool isHardUsed_Rules;
	
	private bool isHardUsed_CannotDelete;
	/// <summary>
	/// This is only the stored part of CanBeDisallowed. The value actually reported also depends on
	/// the dependencies.
	/// </summary>
	private bool canBeDisallowed = true;
	
	private ObservableCollection<IPropertyBaseItem> _dependencies;

	private ICollectionView _childrenCollectionView;

	/// <summary>
	/// This flag lets HasDependencies report true before Dependencies has been filled.
	/// </summary>
	private bool _HasLazyLoadedDependencies;
	private bool _checkableItem;
	private System.Nullable<PropertyType> _propertyType;
	/// <summary>
	/// Both visibility flags start true. RefreshVisibilityProperties notifies for Visible but not
	/// for TemporaryVisible.
	/// </summary>
	private bool _temporaryVisible = true;
	private bool visible = true;


	public abstract bool CanMappingBeRemoved { get; }



	public abstract bool IsCleanupMapping { get; }



	public abstract bool CanBeMappedForCleanup();


	public abstract bool CanBeMappedForTransitive();


	public abstract void OrderDependencies();

	public string Caption
	{
		get => _caption;
		set
		{
			if (string.Equals(_caption, value))
				return;
			// Both the sort value and the suffixed caption are built from the caption, so they are
			// refreshed with it.
			_caption = value;
			RefreshProperty(nameof(CaptionSortValue));
			RefreshProperty(nameof(CaptionWithSuffix));
			RefreshProperty(nameof(Caption));
		}
	}



	public virtual string CaptionSortValue
	{
		// The stored value is only a prefix, and the getter always appends the caption. For
		// example, prefix "B" and caption "Wall" give "B", the separator token, then "Wall". With
		// no prefix the getter returns the caption alone.
		get => string.IsNullOrEmpty(this._captionSortValue) ? this.Caption : this._captionSortValue + Soap.Utils.SoapCommonUtils.STRING_SEPARATOR_TOKEN + this.Caption;
		set
		{
			if (string.Equals(this._captionSortValue, value))
				return;
			this._captionSortValue = value;
			this.RefreshProperty(nameof (CaptionSortValue));
		}
	}



	public virtual string CaptionWithSuffix
	{
		get
		{
			// In the base class the suffix is empty, so this equals Caption unless a subclass
			// overrides CaptionSuffix.
			return this.Caption + this.CaptionSuffix;
		}
	}



	public virtual string CaptionSuffix
	{
		get
		{
			return string.Empty;
		}
	}



	public virtual string CaptionAnnotation
	{
		get
		{
			return string.Empty;
		}
	}



	public virtual string CaptionAnnotationTooltip
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Items start expanded.
	/// </summary>
	private bool _isExpanded = true;



	public virtual bool IsExpanded
	{
		get => _isExpanded;
		set
		{
			if (_isExpanded == value)
				return;
			_isExpanded = value;
			RefreshProperty(nameof(IsExpanded));
			RefreshProperty(nameof(IsExpanded));
		}
	}

	public virtual string Description
	{
		get => _description;
		set
		{
			if (string.Equals(_description, value))
				return;
			_description = value;
			RefreshProperty(nameof(Description));
		}
	}

	public virtual string DescriptionTooltip
	{
		get => _descriptionTooltip;
		set
		{
			if (string.Equals(_descriptionTooltip, value))
				return;
			_descriptionTooltip = value;
			RefreshProperty(nameof(DescriptionTooltip));
		}
	}

	public System.Windows.Media.Imaging.BitmapSource Image
	{
		get => _image;
		set
		{
			if (object.Equals(_image, value))
				return;
			_image = value;
			RefreshProperty(nameof(Image));
		}
	}

	public virtual IPropertyBaseItem Parent
	{
		get => _parent;
		set
		{
			if (object.Equals(_parent, value))
				return;
			_parent = value;
			RefreshProperty(nameof(Parent));
		}
	}


	private DocumentEntityManagerBase _documentEntityManager;

	/// <summary>
	/// The manager set on the item, or else the one of its context.
	/// </summary>
	public virtual DocumentEntityManagerBase DocumentEntityManager
	{
		get
		{
			return _documentEntityManager ?? Context?.DocumentEntityManager;
		}
		set
		{
			// Setting the manager raises no notification. A null value restores the fallback to
			// the context's manager.
			_documentEntityManager = value;
		}
	}

	public GuardianContext GuardianContext
	{
		get => _guardianContext;
		set
		{
			if (object.Equals(_guardianContext, value))
				return;
			_guardianContext = value;
			RefreshProperty(nameof (GuardianContext));
		}
	}

	public PropertyExplorerContext Context
	{
		get => _context;
		set
		{
			if (object.Equals(_context, value))
				return;
			_context = value;
			// DocumentEntityManager falls back to the context's manager, so a new context can
			// change what it returns.
			RefreshProperty(nameof(DocumentEntityManager));
			RefreshProperty(nameof(Context));
		}
	}

	public bool IsLocked
	{
		get
		{
			// An item is locked when it is hard used or cannot be disallowed. Because
			// CanBeDisallowed depends on Dependencies, replacing the children also refreshes the
			// lock state.
			return this.IsHardUsed || !this.CanBeDisallowed;
		}
	}

	public bool IsUnLocked
	{
		get
		{
			return !this.IsLocked;
		}
	}

	public bool IsHardUsed_Rules
	{
		get
		{
			return this.isHardUsed_Rules;
		}
		set
		{
			if (this.isHardUsed_Rules == value)
				return;
			this.isHardUsed_Rules = value;
			this.RefreshProperty(nameof (IsHardUsed));
			this.RefreshProperty(nameof (IsLocked));
			this.RefreshProperty(nameof (IsUnLocked));
			this.RefreshProperty(nameof (IsHardUsed_Rules));
		}
	}

	public bool IsHardUsed_CannotDelete
	{
		get
		{
			return this.isHardUsed_CannotDelete;
		}
		set
		{
			if (this.isHardUsed_CannotDelete == value)
				return;
			this.isHardUsed_CannotDelete = value;
			this.RefreshProperty(nameof (IsHardUsed));
			this.RefreshProperty(nameof (IsLocked));
			this.RefreshProperty(nameof (IsUnLocked));
			this.RefreshProperty(nameof (IsHardUsed_CannotDelete));
		}
	}

	public virtual string Name
	{
		get
		{
			return null;
		}
	}


	public bool CanBeDisallowed
	{
		get
		{
			// The value read comes from CanBeDisallowedCheck applied to the dependencies and the
			// stored flag, so it can differ from the value last written.
			return Soap.LoadIntersepter.InterseptedElements.SoapElementBase.CanBeDisallowedCheck(Dependencies, canBeDisallowed);
		}
		set
		{
			if (canBeDisallowed == value)
				return;
			canBeDisallowed = value;
			this.RefreshProperty(nameof (IsLocked));
			this.RefreshProperty(nameof (IsUnLocked));
			this.RefreshProperty(nameof (CanBeDisallowed));
		}
	}
	public virtual bool CanToggleCleanup
	{
		get
		{
			return false;
		}
	}

	public virtual ObservableCollection<IPropertyBaseItem> Dependencies
	{
		get => _dependencies;
		set
		{
			if (object.Equals(_dependencies, value))
				return;
			_dependencies = value;
			// The cached view belongs to the old collection. Clearing it makes the next read of
			// ChildrenCollectionView build a view over the new one.
			_childrenCollectionView = null;
			RefreshProperty(nameof (CanBeDisallowed));
			RefreshProperty(nameof (IsLocked));
			RefreshProperty(nameof (IsUnLocked));
			RefreshProperty(nameof (ChildrenCollectionView));
			RefreshProperty(nameof (HasDependencies));
			RefreshProperty(nameof (Dependencies));
		}
	}

	public ICollectionView ChildrenCollectionView
	{
		get
		{
			// The view is built on first read and cached after that. Replacing Dependencies clears
			// the cache, so the next read builds the view over the new collection.
			if (_childrenCollectionView == null)
				UpdateChildrenCollectionView();
			return _childrenCollectionView;
		}
	}

	

	private void UpdateChildrenCollectionView()
	{
		// GetDefaultView returns the default view shared by all bindings to the same collection,
		// so sorting or filtering applied to it is seen everywhere that collection is bound.
		_childrenCollectionView = CollectionViewSource.GetDefaultView((object) Dependencies);
	}

	public event PropagateToParentHandler PropagateToParentsEvent;


	public void RaisePropateToParentEvent()
	{
		// The event argument is this item. The call does nothing when there are no handlers.
		PropagateToParentsEvent?.Invoke(this);
	}
	
	public bool HasLazyLoadedDependencies
	{
		get
		{
			return _HasLazyLoadedDependencies;
		}
		set
		{
			if (_HasLazyLoadedDependencies == value)
				return;
			_HasLazyLoadedDependencies = value;
			RefreshProperty(nameof (HasDependencies));
			RefreshProperty(nameof (HasLazyLoadedDependencies));
		}
	}
	
	public bool HasDependencies
	{
		get
		{
			// There are three cases: no collection but lazy loading pending gives true, no
			// collection otherwise gives false, and an existing collection gives true only when it
			// is non-empty. This lets a lazily loaded node show an expander before its children
			// exist.
			if (Dependencies == null && HasLazyLoadedDependencies)
				return true;
			if (Dependencies == null)
				return false;
			return Dependencies.Count != 0;
		}
	}

	public bool IsCheckableItem
	{
		get => _checkableItem;
		set
		{
			if (_checkableItem == value)
				return;
			_checkableItem = value;
			RefreshProperty(nameof(IsCheckableItem));
		}
	}
	public bool IsHardUsed
	{
		get
		{
			return IsHardUsed_Rules || IsHardUsed_CannotDelete;
		}
	}

	public bool IsItemVisible { get => true; }

	public virtual bool IsMapped { get => false; }
	public virtual bool IsProcessable { get => false; }

	public bool IsTreeViewItemVisible
	{
		get => IsItemVisible;
	}


	public System.Nullable<PropertyType> PropertyType
	{
		get
		{
			return _propertyType;
		}
		set
		{
			if (System.Nullable.Equals(_propertyType, value) == true)
				return;
			this._propertyType = value;
			RefreshProperty(nameof(this.PropertyType));
			// The hook runs after the notification, and only on a real change.
			OnPropertyTypeChanged();
		}
	}

	protected virtual void OnPropertyTypeChanged()
	{
	}

	public bool TemporaryVisible
	{
		get
		{
			return this._temporaryVisible;
		}
		set
		{
			if (this._temporaryVisible == value)
				return;
			this._temporaryVisible = value;
			this.RefreshProperty(nameof (TemporaryVisible));
		}
	}
	
	public virtual bool Visible
	{
		get
		{
			return this.visible;
		}
		set
		{
			if (this.visible == value)
				return;
			this.visible = value;
			RefreshProperty(nameof(Visible));
		}
	}

	private IPropertyItemBehavior _baseBehavior;

	/// <summary>
	/// The standard behavior is created on first read and then reused.
	/// </summary>
	public IPropertyItemBehavior BaseBehavoir => _baseBehavior ?? (_baseBehavior = new Soap.GuardianPropertyContract.Behaviors.StandardPropertyItemBehavior(this));



	public virtual void AddDependency(IPropertyBaseItem childItem)
	{
		// The child's parent is always reset to this item. The property type is copied only when
		// this item has one, so otherwise the child keeps its own. Dependencies must already be
		// non-null.
		childItem.Parent = (IPropertyBaseItem) this;
		if (PropertyType.HasValue)
			childItem.PropertyType = this.PropertyType;
		((Collection<IPropertyBaseItem>) this.Dependencies).Add(childItem);
	}

	public bool CanBeRenamed()
	{
		// This requires the concrete item to implement IPropertyItem. Built-in category items and
		// items with a solid fill pattern are never renamable. In every other case MappingHelper
		// decides by property type.
		if ((this as Soap.GuardianPropertyContract.IPropertyItem).IsBuiltInCategotyItem || ((this as Soap.GuardianPropertyContract.IPropertyItem).UPI?.FillPatternIsSolid ?? false))
			return false;
		return Soap.Mapping.MappingHelper.IsValidForRename(this.PropertyType);
	}



	/// <summary>
	/// Recursively empty all dependencies. This also empties this item's depenedencies.
	/// </summary>
	public virtual void EmptyAllDependencies()
	{
		ObservableCollection<IPropertyBaseItem> dependencies = Dependencies;
		// Each child is emptied before this collection is cleared, because after Clear the
		// children are no longer reachable from here. Their Parent links are left as they are.
		if ((dependencies == null ? false : dependencies.Any<IPropertyBaseItem>()))
		{
			foreach (IPropertyBaseItem child in Dependencies)
			{
				child.EmptyAllDependencies();
			}
		}
		Dependencies?.Clear();
	}

	/// <summary>
	/// Refresh visibility properties bindings.
	/// </summary>
	public void RefreshVisibilityProperties()
	{
		RefreshProperty("HasDependencies");
		RefreshProperty("Visible");
	}

	public void PropagateExternalFamily(bool? propertyItemIsAllowed, GuardianPropertyManager guardianPropertyManager, IEnumerable<IPropertyBaseItem> entitiesToPropagateFor, System.Nullable<bool> check, bool oneTimeMapping)
	{
	}

	public	bool SearchInPropertyName(string searchText)
	{
		// Items without a property type, and empty search text, never match.
		if (PropertyType.HasValue==false || string.IsNullOrEmpty(searchText))return false;

		// Both strings are lowered, so the match is a case-insensitive substring test. For
		// example, "WA" matches the caption "Wall".
		searchText = searchText.ToLower();

		return Caption?.ToLower()?.Contains(searchText) ?? false;
	}
}
