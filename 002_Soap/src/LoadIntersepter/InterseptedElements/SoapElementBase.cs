/*
 * Tree items in a property explorer share this base, which holds display data (caption, sort key,
 * description, image, parent) and raises change notifications so bound views refresh. Lock state
 * is derived from two hard-use flags plus the child dependencies, so setters that change any of
 * these also notify the computed properties that read them. The Context supplies the
 * DocumentEntityManager, whose init-complete flag decides whether rule changes are pushed to
 * parents through PropagateToParentsEvent. Casts to IPropertyItem and RevitEntity decide whether
 * an item can be mapped for cleanup, mapped transitively or renamed. Dependencies must be assigned
 * before children are added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.MVVM;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using MelreNix.Model;
using Soap.Utils;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Derived types override the virtual members that return fixed defaults here (suffix,
    /// annotations, mapping flags, Name) to supply their own values.
    /// </summary>
    public abstract class SoapElementBase : NotifyPropertyBase, IPropertyBaseItem
    {
        string caption;
        string _captionSortValue;
        string description;
        string descriptionTooltip;
        System.Windows.Media.Imaging.BitmapSource image;
        IPropertyBaseItem parent;
        IPropertyItemBehavior _baseBehavior;
        bool _isHardUsed_Rules;
        bool isHardUsed_CannotDelete;
        bool isCheckableItem;
        PropertyExplorerContext context;
        GuardianContext guardianContext;
        bool hasLazyLoadedDependencies;
        ObservableCollection<IPropertyBaseItem> dependencies;
        PropertyType? _propertyType;

        #region IBaseProperty properties
        public virtual string Caption { get { return caption; }
            set
            {
                // The ordinal comparison skips redundant notifications, so bindings are not
                // refreshed when the same text is assigned again.
                if (string.Equals(caption, value, StringComparison.Ordinal)) return;

                caption = value;

                // CaptionWithSuffix and CaptionSortValue are both built from Caption, so they are
                // announced before Caption itself.
                RaisePropertyChanged(() => CaptionWithSuffix);
                RaisePropertyChanged(() => CaptionSortValue);
                RaisePropertyChanged(() => Caption);
            }
        }
        /// <summary>
        /// With the default empty suffix this equals Caption; a null Caption concatenates to an
        /// empty string rather than null.
        /// </summary>
        public virtual string CaptionWithSuffix { get { return Caption + CaptionSuffix; } }
        public virtual string CaptionSuffix { get { return String.Empty; } }
        public virtual string CaptionAnnotation { get { return String.Empty; } }
        public virtual string CaptionAnnotationTooltip { get { return String.Empty; } }
        /// <summary>
        /// With a prefix stored, the key is prefix, separator token, caption; for example prefix
        /// "A" and caption "Wall" give "A" + token + "Wall", so items sharing a prefix then order
        /// by caption.
        /// </summary>
        public virtual string CaptionSortValue {
            get {
                if (!String.IsNullOrEmpty(_captionSortValue))
                {
                    return (_captionSortValue + SoapCommonUtils.STRING_SEPARATOR_TOKEN + Caption);
                }
                else
                {
                    // The fixed value starts with spaces, which compare lower than letters and
                    // digits in an ordinal sort; it applies only when there is no stored prefix.
                    if (PropertyType == MelreNix.Model.PropertyType.FillPattern && (this as RevitEntity)?.UPI?.FillPatternIsSolid == true) return "      !!!!"; // hack for sorting solid fill patterns to first row
                    return Caption; // fallback
                }
            }
            // Only the prefix is stored; the getter composes the full key on every read.
            set {
                if (string.Equals(_captionSortValue, value, StringComparison.Ordinal)) return;

                _captionSortValue = value;
                RaisePropertyChanged(() => CaptionSortValue);
            }
        }
        public virtual string Description { get { return description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal)) return;
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }
        public virtual string DescriptionTooltip { get { return descriptionTooltip; }
            set
            {
                if (string.Equals(descriptionTooltip, value, StringComparison.Ordinal)) return;
                descriptionTooltip = value;
                RaisePropertyChanged(() => DescriptionTooltip);
            }
        }
        public virtual System.Windows.Media.Imaging.BitmapSource Image { get { return image; }
            set
            {
                // The new image is compared with object.Equals, so assigning the same instance
                // again raises no notification.
                if (object.Equals(image, value)) return;
                image = value;
                RaisePropertyChanged(() => Image);
            }
        }
        public virtual IPropertyBaseItem Parent { get { return parent; }
            set
            {
                if (object.Equals(parent, value)) return;
                parent = value;
                RaisePropertyChanged(() => Parent);
            }
        }

        /// <summary>
        /// True if this item can be changed
        /// Works with the <see cref="CanBeDisallowed" /> property value
        /// </summary>
        public bool IsUnLocked { get
        {
            // Always the exact negation of IsLocked, so any notification for one is paired with
            // the other.
            return !IsLocked;
        }
        }

        /// <summary>
        /// True if this item cannot be checked / unchecked
        /// </summary>
        public bool IsLocked { get
        {
            // Locked when either hard-use flag is set, or when CanBeDisallowed is false, which can
            // come from the dependencies rather than the stored flag.
            return IsHardUsed || !CanBeDisallowed;
        }
        }

        /// <summary>
        /// True if item should be locked because it is mapped to DB
        /// </summary>
        protected virtual bool HasDBDefinedMapping { get { return false; } }

        /// <summary>
        /// True if mapping of the item can be removed.
        /// </summary>
        public virtual bool CanMappingBeRemoved { get { return false; } }

        public virtual bool CanToggleCleanup { get { return false; } }

        /// <summary>
        /// Defaults to true, so a new item is not locked by this flag until it is set to false.
        /// </summary>
        bool canBeDisallowed = true;

        public bool CanBeDisallowed
        {
            // The stored flag can be overridden to false by CanBeDisallowedCheck when every
            // dependency is locked and checkable.
            get { return CanBeDisallowedCheck(Dependencies, canBeDisallowed); }
            set {
                if (canBeDisallowed == value) return;
                canBeDisallowed = value;

                
                    // IsLocked and IsUnLocked read CanBeDisallowed, so they must be refreshed
                    // whenever it changes.
                    RaisePropertyChanged(() => IsLocked);
                    RaisePropertyChanged(() => IsUnLocked);
                
                RaisePropertyChanged(() => CanBeDisallowed);
            }
        }
        #endregion

        /// <summary>
        /// A null or empty list returns the stored flag unchanged. With two children that are both
        /// locked and checkable the result is false; if even one is unlocked or not checkable, the
        /// stored flag is returned.
        /// </summary>
        public static bool CanBeDisallowedCheck(ObservableCollection<IPropertyBaseItem> dependencies, bool canBeDisallowed)
        {
            if (dependencies != null && dependencies.Any())
            {
                if (dependencies.All(d => d.IsLocked && d.IsCheckableItem)) return false;
            }
            return canBeDisallowed;
        }

        public IPropertyItemBehavior BaseBehavoir
        {
            // Created on first access and cached, wrapping this item; every later call reuses the
            // same behavior instance.
            get { return _baseBehavior ?? (_baseBehavior = new StandardPropertyItemBehavior(this)); }
        }
        
        /// <summary>
        /// True if property item is mapped.
        /// </summary>
        public virtual bool IsMapped
        {
            get { return false; }
        }
        /// <summary>
        /// True when the mapping can be changed
        /// </summary>
        public virtual bool IsProcessable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when the item is mapped for cleanup
        /// </summary>
        public virtual bool IsCleanupMapping
        {
            get { return false; }
        }

        /// <summary>
        /// True if item is <i>"hard needed by something"</i> so it can't be turned off
        /// </summary>
        public bool IsHardUsed_Rules
        {
            get { return _isHardUsed_Rules; }
            set
            {
                if (_isHardUsed_Rules == value) return;
                // IsHardUsed, IsLocked and IsUnLocked are all computed from this flag, so each is
                // announced along with it.
                _isHardUsed_Rules = value;
                RaisePropertyChanged(() => IsHardUsed);
                RaisePropertyChanged(() => IsLocked);
                RaisePropertyChanged(() => IsUnLocked);
                RaisePropertyChanged(() => IsHardUsed_Rules);
                // Parents are told of the change only after the manager reports init complete;
                // with no Context the manager is null and nothing is raised.
                if (DocumentEntityManager?.InitComplted == true)
                {
                    RaisePropateToParentEvent();
                }
            }
        }
        public bool IsHardUsed_CannotDelete
        {
            get { return isHardUsed_CannotDelete; }
            set {
                if (isHardUsed_CannotDelete == value) return;
                // Unlike the rules flag, this one never raises the propagate-to-parent event.
                isHardUsed_CannotDelete = value;
                RaisePropertyChanged(() => IsHardUsed);
                RaisePropertyChanged(() => IsLocked);
                RaisePropertyChanged(() => IsUnLocked);
                RaisePropertyChanged(() => IsHardUsed_CannotDelete);

            }
        }
        /// <summary>
        ///  True if item is <i>"hard needed by something"</i> so it can't be turned off
        /// </summary>
        public bool IsHardUsed { get { return IsHardUsed_Rules || IsHardUsed_CannotDelete; } }

        /// <summary>
        /// True if item should be displayed in tree as Checkable.
        /// </summary>
        public bool IsCheckableItem
        {
            get { return isCheckableItem; }
            set
            {
                if (isCheckableItem == value) return;
                isCheckableItem = value;
                RaisePropertyChanged(() => IsCheckableItem);
            }
        }

        public virtual DocumentEntityManagerBase DocumentEntityManager { get {
                // Null whenever Context is null; the getter re-reads Context on each call instead
                // of caching.
                return Context?.DocumentEntityManager;
            } }
        public PropertyExplorerContext Context
        {
            get { return context; }
            set
            {
                if (object.Equals(context, value)) return;
                context = value;
                // DocumentEntityManager is read from the context, so replacing the context also
                // refreshes bindings on it.
                RaisePropertyChanged(() => DocumentEntityManager);
                RaisePropertyChanged(() => Context);
            }
        }

        public GuardianContext GuardianContext
        {
            get { return guardianContext; }
            set
            {
                if (Object.Equals(guardianContext, value)) return;
                guardianContext = value;
                RaisePropertyChanged(() => GuardianContext);
            }
        }

        #region Properties needed from the Property windows
        public virtual string Name
        {
            get { return null; }
        }

        public bool HasLazyLoadedDependencies
        {
            get { return hasLazyLoadedDependencies; }
            set {                
                if (hasLazyLoadedDependencies == value) return;
                hasLazyLoadedDependencies = value;
                RaisePropertyChanged(() => HasLazyLoadedDependencies);
            }
        }


        public bool HasDependencies
        {
            get
            {
                // A null collection and an empty one both count as having no dependencies.
                if (Dependencies == null) return false;
                if (Dependencies.Count == 0) return false;
                return true;
            }
        }

        public virtual void RefreshVisibilityProperties(){ }
        #endregion

        #region IContainer members
        public ObservableCollection<IPropertyBaseItem> Dependencies {
            get { return dependencies; }
            set
            {
                // Only replacing the whole collection raises these notifications; adding items
                // through AddDependency does not recompute the lock state for views.
                if (object.Equals(dependencies, value)) return;
                dependencies = value;
                RaisePropertyChanged(() => CanBeDisallowed);
                RaisePropertyChanged(() => IsLocked);
                RaisePropertyChanged(() => IsUnLocked);
                RaisePropertyChanged(() => HasDependencies);
                RaisePropertyChanged(() => Dependencies);
            }
        }

        public void PropagateExternalFamily(bool? propertyItemIsAllowed, GuardianPropertyManager guardianPropertyManager, IEnumerable<IPropertyBaseItem> entitiesToPropagateFor, bool? check, bool oneTimeMapping)
        {
            // Delegates to the shared behavior, creating it first if it does not exist yet.
            BaseBehavoir.PropagateExternalFamily(propertyItemIsAllowed, guardianPropertyManager, entitiesToPropagateFor, check, oneTimeMapping);
        }

        #endregion

        public PropertyType? PropertyType
        {
            get { return _propertyType; }
            set
            {
                // Nullable.Equals treats two nulls as equal and compares the wrapped values
                // otherwise.
                if (Nullable.Equals(_propertyType, value)) return;
                _propertyType = value;
                // The sort key reads PropertyType for the fill-pattern case, so it is refreshed
                // here too.
                RaisePropertyChanged(()=>CaptionSortValue);                
                RaisePropertyChanged(()=>PropertyType);
                // Runs after the notifications, giving derived types a hook once the new type is
                // visible.
                OnPropertyTypeChanged();
            }
        }
        protected virtual void OnPropertyTypeChanged()
        {

        }

        public event PropagateToParentHandler PropagateToParentsEvent;

        public void RaisePropateToParentEvent()
        {
            // Passes this item as the source; with no subscribers nothing happens.
            PropagateToParentsEvent?.Invoke(this);
        }

        public bool CanBeMappedForCleanup()
        {
            // Only items that implement IPropertyItem and have a type can qualify; everything else
            // returns false.
            if (this is IPropertyItem propertyItem)
            {
                if (propertyItem.PropertyType != null)
                {
                    if(propertyItem.PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
                    {
                        // External families qualify only when a UPI is attached.
                        return propertyItem.UPI != null;
                    }
                    else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.Subcategory
                        && propertyItem.UPI.ElementIdWrapper != null
                        && propertyItem.UPI.ParentCategoryId == null)
                    {
                        // A subcategory that has an element id but no parent category id is
                        // excluded from cleanup.
                        return false;
                    }
                    return true;
                }
            }
            return false;
            
        }
        public virtual bool CanBeMappedForTransitive()
        {
            var propertyItem = this as IPropertyItem;
            // When this is not an IPropertyItem, CanMap receives null type and UPI; past this
            // check, the type and UPI rules below decide the result.
            if (MappingConfiguration.Instance.CanMap(propertyItem?.PropertyType, propertyItem?.UPI))
            {

                bool canBeMapped = true;
                // Items that cannot be deleted stay mappable only when they are system families.
                if (propertyItem.IsHardUsed_CannotDelete)
                {
                    if (propertyItem.PropertyType != MelreNix.Model.PropertyType.SystemFamily)
                        canBeMapped = false;
                }
                else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
                {
                    // External families are mappable only when the UPI type is FamilySymbol or
                    // Family.
                    canBeMapped = propertyItem.UPI.Type.Is(typeof(FamilySymbol)) || propertyItem.UPI.Type.Is(typeof(Family));
                }
                else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.Subcategory)
                {
                    if (propertyItem.UPI.ElementIdWrapper != null && propertyItem.UPI.ParentCategoryId == null)
                        canBeMapped = false;
                    // A subcategory that passed the parent check is still excluded when it belongs
                    // to a custom category, or is such a category, as decided from its parent and
                    // element ids.
                    if (canBeMapped && SoapSubcategoriesGroupItem.IsCustomCategoryOrItsSubcategory(propertyItem.UPI?.ParentCategoryId?.GetIdValue(), propertyItem.UPI.ElementIdWrapper?.ElementIdInt))
                        canBeMapped = false;

                }

                return canBeMapped;
            }
            return false;

        }
        public bool CanBeRenamed()
        {
            // Renaming needs a type, no built-in category, transitive mappability, a type that
            // allows rename and a valid mapping, checked in that order so the cheaper checks stop
            // early.
            if (PropertyType != null)
            {
                if ((this as IPropertyItem).IsBuiltInCategotyItem)
                {
                    return false;
                }
                if (CanBeMappedForTransitive())
                {
                    if (!MappingHelper.IsValidForRename(PropertyType))
                        return false;
                    return MappingHelper.IsValidForMapping(this as IPropertyItem, false);
                }
                return false;
            }
            return false;
        }

        #region Soap tree things
        public virtual bool HasDependant(string fullname, PropertyType type) { return false; }

        public void EmptyAllDependencies()
        {
            if(this.Dependencies?.Any() == true)
            {
                // Children are emptied recursively before this list is cleared, so the whole
                // subtree below this item is emptied, not just its first level.
                foreach (var item in Dependencies)
                {
                    item.EmptyAllDependencies();
                }
            }

            Dependencies?.Clear();
        }

        public void AddDependency(IPropertyBaseItem childItem)
        {
            // The child takes this item as parent and inherits its type when one is set;
            // Dependencies must already be assigned, since Add is called on it directly.
            childItem.Parent = this;
            if(PropertyType != null)
            {
                childItem.PropertyType = this.PropertyType;
            }

            Dependencies.Add(childItem);
        }
        
        public void OrderDependencies()
        {

        }

        public bool SearchInPropertyName(string searchText)
        {
            // An item without a type or an empty search text never matches.
            if (PropertyType == null) return false;
            if (String.IsNullOrEmpty(searchText)) return false;

            // Both sides are lowercased, so "wall" matches a caption "Basic Wall"; a null caption
            // gives false.
            searchText = searchText.ToLower();

            return (Caption?.ToLower()?.Contains(searchText) ?? false);
        }
        #endregion

    }
}
