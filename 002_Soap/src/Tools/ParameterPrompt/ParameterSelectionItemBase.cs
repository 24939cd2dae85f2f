/*
 * Serves as the abstract base for parameter prompt tree nodes, on top of property-change
 * notification. Derived classes supply the caption and concrete-item flag, and may override
 * HandleIsAllowedChanged to react to the allowed state. Parent is exposed both as a typed property
 * and through the hierarchy interface. Both setters raise the shared parent property name used by
 * the visual hierarchy extensions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.MVVM;
using Soap.VisualHierarchy;

namespace Soap.Tools.ParameterPrompt
{
	public abstract class ParameterSelectionItemBase: NotifyPropertyBase, IGenericHierarchyBaseData
	{
		public abstract string Caption { get; set; }
		public abstract bool IsConcreteItem { get; }

		public abstract bool HandleExpandedChanged();
		public virtual string CaptionSortValue => Caption;
		public virtual string CaptionWithSuffix => Caption;
		public virtual string CaptionAnnotation => string.Empty;

		bool _isCheckableItem = true;
		public virtual bool IsCheckableItem
		{
			get => _isCheckableItem;
			set
			{
				if (_isCheckableItem == value) return;
				_isCheckableItem = value;
				NotifyPropertyChanged();
			}
		}
		/// <summary>
		/// Starts as false. The field is protected so derived classes can set it without triggering
		/// the change hook.
		/// </summary>
		protected bool? _isAllowed = false;
		public virtual bool? IsAllowed
		{
			get => _isAllowed;
			set
			{
				// The hook runs only on a real change and only after subscribers have been
				// notified. For example, setting false to true notifies IsAllowed first, then
				// calls HandleIsAllowedChanged.
				if (Equals(_isAllowed, value)) return;
				_isAllowed = value;
				NotifyPropertyChanged();
				HandleIsAllowedChanged();
			}
		}

		protected virtual void HandleIsAllowedChanged()
		{
		}

		/// <summary>
		/// A null or empty collection both report false.
		/// </summary>
		public virtual bool HasDependencies => Dependencies?.Any()??false;
		private ObservableCollection<IGenericHierarchyBaseData> _dependencies;
		public ObservableCollection<IGenericHierarchyBaseData> Dependencies
		{
			get => _dependencies;
			set
			{
				if (Equals(_dependencies, value)) return;
				_dependencies = value;
				NotifyPropertyChanged(nameof(HasDependencies));
				NotifyPropertyChanged();
			}
		}
		/// <summary>
		/// A value that is not a ParameterSelectionItemBase becomes null through the as-cast. The
		/// parent property name can be raised twice here, once by the typed setter and once by this
		/// one.
		/// </summary>
		IGenericHierarchyBaseData IGenericHierarchyBaseData.Parent { get => Parent; set {
				if (Equals(Parent, value)) return;
				Parent = value as ParameterSelectionItemBase;
				NotifyPropertyChanged(BaseVisualHierarchyExtensions.ParentPropertyName);
			} }
		ParameterSelectionItemBase _parent;
		public ParameterSelectionItemBase Parent
		{
			get => _parent;
			set
			{
				if (Equals(_parent, value)) return;
				_parent = value;
				NotifyPropertyChanged(BaseVisualHierarchyExtensions.ParentPropertyName);
				NotifyPropertyChanged();
			}
		}

		bool _isLocked;
		public bool IsLocked
		{
			get => _isLocked;
			set
			{
				if (_isLocked == value) return;
				_isLocked = value;
				NotifyPropertyChanged();
			}
		}
		public string Tooltip => Caption;

		public ParameterSelectionItemBase()
		{
			// Starts with an empty collection, so HasDependencies is false until items are added
			// or the collection is replaced.
			Dependencies = new ObservableCollection<IGenericHierarchyBaseData>(new List<ParameterSelectionItemBase>());
		}
	}
}
