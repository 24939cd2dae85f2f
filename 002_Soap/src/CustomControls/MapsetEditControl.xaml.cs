/*
 * Hosts a tabbed editor for a PropertyWiseBindableMappingContext, with one tab per mapping
 * property type, and keeps three things in step: which tab is selected, the int
 * CurrentTabPropertyType and the selected rows. SelectFirstVisibleTab runs when the data context
 * arrives, when the context reports a HasMappings change, and when CurrentTabPropertyType is
 * written. It picks the current type's tab if that tab has mappings, and otherwise the first
 * non-empty tab in a fixed order. Each tab has its own Selected*Mappings list, and a change to any
 * of them is mirrored into SelectedValuesInCurrentTab, which TabControl_SelectionChanged also
 * recomputes from the selected tab. SetSelectedMappings lets a caller select rows by MappingInfo
 * in the current tab, and the command properties are only stored so the host can supply them.
 */
using Soap.Mapping;
using Soap.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CustomControls;

public partial class MapsetEditControl : UserControl, INotifyPropertyChanged
{
	/// <summary>
	/// Holds a MelreNix.Model.PropertyType value, cast to int, for the tab in use, and binds
	/// two-way by default so a host can both read and restore it. Its change callback re-runs
	/// SelectFirstVisibleTab, so writing it can move the tab selection. SelectFirstVisibleTab
	/// ignores a value the enum does not define and falls back to its fixed order.
	/// </summary>
	public static readonly DependencyProperty CurrentTabPropertyTypeProperty = DependencyProperty.Register("CurrentTabPropertyType", typeof(int), typeof(MapsetEditControl), new FrameworkPropertyMetadata(103, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, CurrentTabPropertyTypePropertyChanged));

	/// <summary>
	/// Command slots filled by the host for the edit, history and delete actions; the control only
	/// stores them and has no change callback for them.
	/// </summary>
	public static readonly DependencyProperty EditMappingCommandProperty = DependencyProperty.Register("EditMappingCommand", typeof(ICommand), typeof(MapsetEditControl), new PropertyMetadata(null));

	public static readonly DependencyProperty ShowMappingHistoryCommandProperty = DependencyProperty.Register("ShowMappingHistoryCommand", typeof(ICommand), typeof(MapsetEditControl), new PropertyMetadata(null));

	public static readonly DependencyProperty DeleteMappingCommandProperty = DependencyProperty.Register("DeleteMappingCommand", typeof(ICommand), typeof(MapsetEditControl), new PropertyMetadata(null));

	/// <summary>
	/// One selection list per property type. All eleven of these properties share
	/// selectedMappingsPropertyChanged, so whichever one changed last is copied into
	/// SelectedValuesInCurrentTab, whatever tab is showing.
	/// </summary>
	public static readonly DependencyProperty SelectedMaterialMappingsProperty = DependencyProperty.Register("SelectedMaterialMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedSystemFamilyMappingsProperty = DependencyProperty.Register("SelectedSystemFamilyMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedLoadClassificationMappingsProperty = DependencyProperty.Register("SelectedLoadClassificationMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedExternalFamilyMappingsProperty = DependencyProperty.Register("SelectedExternalFamilyMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedSharedParameterMappingsProperty = DependencyProperty.Register("SelectedSharedParameterMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedFillPatternMappingsProperty = DependencyProperty.Register("SelectedFillPatternMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedLinePatternMappingsProperty = DependencyProperty.Register("SelectedLinePatternMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedSubcategoryMappingsProperty = DependencyProperty.Register("SelectedSubcategoryMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedLineStyleMappingsProperty = DependencyProperty.Register("SelectedLineStyleMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedViewFilterMappingsProperty = DependencyProperty.Register("SelectedViewFilterMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	public static readonly DependencyProperty SelectedViewTemplateMappingsProperty = DependencyProperty.Register("SelectedViewTemplateMappings", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null, selectedMappingsPropertyChanged));

	/// <summary>
	/// Mirror of the selection for the active tab, written by selectedMappingsPropertyChanged and
	/// by TabControl_SelectionChanged; it has no change callback of its own.
	/// </summary>
	public static readonly DependencyProperty SelectedValuesInCurrentTabProperty = DependencyProperty.Register("SelectedValuesInCurrentTab", typeof(IList), typeof(MapsetEditControl), new PropertyMetadata(null));

	/// <summary>
	/// Copy, paste and undo commands are stored the same way as the other command slots, with no
	/// callback.
	/// </summary>
	public static readonly DependencyProperty CopyMappingsCommandProperty = DependencyProperty.Register("CopyMappingsCommand", typeof(ICommand), typeof(MapsetEditControl), new PropertyMetadata(null));

	public static readonly DependencyProperty PasteMappingsCommandProperty = DependencyProperty.Register("PasteMappingsCommand", typeof(ICommand), typeof(MapsetEditControl), new PropertyMetadata(null));

	public static readonly DependencyProperty UndoMappingsCommandProperty = DependencyProperty.Register("UndoMappingsCommand", typeof(ICommand), typeof(MapsetEditControl), new PropertyMetadata(null));

	/// <summary>
	/// Raised by the CLR setters, RefreshProperty and OnPropertyChanged for listeners that watch
	/// the control through INotifyPropertyChanged.
	/// </summary>
	[field: NonSerialized]
	public event PropertyChangedEventHandler? PropertyChanged;

	public MapsetEditControl()
	{
		InitializeComponent();
		// DataContextChanged subscribes to a context as soon as it arrives, and Loaded
		// re-subscribes after an unload; both attach the same MappingContext_PropertyChanged
		// handler.
		base.DataContextChanged += MapsetEditControl_DataContextChanged;
		base.Unloaded += MapsetEditControl_Unloaded;
		base.Loaded += MapsetEditControl_Loaded;
	}

	/// <summary>
	/// Raises PropertyChanged for one name regardless of whether the value changed. It is used
	/// after assigning a Selected*Mappings property, so bound consumers re-read it even when the
	/// setter skipped an equal value.
	/// </summary>
	public void RefreshProperty(string propertyName)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// GetType().GetProperties() returns every public property of the runtime type, including those
	/// inherited from UserControl and its bases, so PropertyChanged is raised once for each of
	/// them.
	/// </summary>
	public void RefreshAllProperties()
	{
		PropertyInfo[] properties = GetType().GetProperties();
		foreach (PropertyInfo propertyInfo in properties)
		{
			RefreshProperty(propertyInfo.Name);
		}
	}

	private void MapsetEditControl_Unloaded(object sender, RoutedEventArgs e)
	{
		// Detaches the handler so the mapping context no longer holds a reference to this control
		// through its PropertyChanged event. Only the context current at unload time is
		// unsubscribed; Loaded hooks it again.
		if (MappingContext != null)
		{
			MappingContext.PropertyChanged -= MappingContext_PropertyChanged;
		}
	}

	private void MapsetEditControl_Loaded(object sender, RoutedEventArgs e)
	{
		if (MappingContext != null)
		{
			// Removing before adding leaves exactly one subscription on the current context. If
			// DataContextChanged already attached the handler, the removal cancels that copy, and
			// if Unloaded removed it, the removal does nothing. Without it, a context that was
			// attached in DataContextChanged would call the handler twice per event.
			MappingContext.PropertyChanged -= MappingContext_PropertyChanged;
			MappingContext.PropertyChanged += MappingContext_PropertyChanged;
		}
	}

	/// <summary>
	/// Read fresh on every access from DataContext; null when there is no DataContext or it is of
	/// another type.
	/// </summary>
	public PropertyWiseBindableMappingContext? MappingContext => base.DataContext as PropertyWiseBindableMappingContext;

	private void MapsetEditControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// A null or differently typed new context is ignored, and the current tab selection stays
		// as it was.
		PropertyWiseBindableMappingContext newMappingContext = e.NewValue as PropertyWiseBindableMappingContext;
		if (newMappingContext != null)
		{
			newMappingContext.PropertyChanged += MappingContext_PropertyChanged;
			SelectFirstVisibleTab(newMappingContext);
		}
	}

	private void MappingContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Only HasMappings is acted on: the tab choice is redone against the current
		// MappingContext, and other property names are ignored.
		if (e.PropertyName == "HasMappings")
		{
			SelectFirstVisibleTab(MappingContext);
		}
	}

	/// <summary>
	/// Tries the tab for CurrentTabPropertyType first, then each type in the fixed order below, and
	/// selects the first tab whose collection is non-null with HasMappings set. Example: the
	/// current type is FillPattern with no fill pattern mappings, Material is empty and
	/// ExternalFamily has mappings, so the external family tab is selected. If every collection is
	/// null or empty, no IsSelected is set and the tab control keeps its selection. A null context
	/// returns at once.
	/// </summary>
	public void SelectFirstVisibleTab(PropertyWiseBindableMappingContext newMappingContext)
	{
		if (newMappingContext == null)
		{
			return;
		}
		// Enum.IsDefined guards the cast, so an int without a named member skips straight to the
		// fallback order.
		if (Enum.IsDefined(typeof(MelreNix.Model.PropertyType), CurrentTabPropertyType))
		{
			MelreNix.Model.PropertyType currentPropertyType = (MelreNix.Model.PropertyType)CurrentTabPropertyType;
			if (SetTabSelectedForPropertyType(newMappingContext, currentPropertyType))
			{
				return;
			}
		}
		// Fallback order; the first type whose tab has mappings wins and stops the search.
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.Material))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.ExternalFamily))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.SystemFamily))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.SharedParameter))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.FillPattern))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.LinePattern))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.Subcategory))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.LineStyle))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.ViewTemplate))
		{
			return;
		}
		if (SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.ViewFilter))
		{
			return;
		}
		// Last candidate; its result is not needed because nothing follows.
		SetTabSelectedForPropertyType(newMappingContext, MelreNix.Model.PropertyType.LoadClassification);
	}

	/// <summary>
	/// Sets IsSelected on the tab for propertyType when the matching collection on the context is
	/// non-null and HasMappings is true, and returns whether it did. A propertyType with no branch
	/// here returns false.
	/// </summary>
	private bool SetTabSelectedForPropertyType(PropertyWiseBindableMappingContext newMappingContext, MelreNix.Model.PropertyType propertyType)
	{
		bool tabSelected = false;
		if (propertyType == MelreNix.Model.PropertyType.Material)
		{
			PropertyWiseBindableMaterialMappingCollection? materialMappings = newMappingContext.MaterialMappings;
			if (materialMappings != null && materialMappings.HasMappings)
			{
				materialTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.ExternalFamily)
		{
			PropertyWiseBindableExternalFamilyMappingCollection? externalFamilyMappings = newMappingContext.ExternalFamilyMappings;
			if (externalFamilyMappings != null && externalFamilyMappings.HasMappings)
			{
				externalFamilyTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.SystemFamily)
		{
			PropertyWiseBindableSystemFamilyMappingCollection? systemFamilyMappings = newMappingContext.SystemFamilyMappings;
			if (systemFamilyMappings != null && systemFamilyMappings.HasMappings)
			{
				systemFamilyTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.SharedParameter)
		{
			PropertyWiseBindableSharedParameterMappingCollection? sharedParameterMappings = newMappingContext.SharedParameterMappings;
			if (sharedParameterMappings != null && sharedParameterMappings.HasMappings)
			{
				sharedParamTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.FillPattern)
		{
			PropertyWiseBindableFillPatternMappingCollection? fillPatternMappings = newMappingContext.FillPatternMappings;
			if (fillPatternMappings != null && fillPatternMappings.HasMappings)
			{
				fillPatternTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.LinePattern)
		{
			PropertyWiseBindableLinePatternMappingCollection? linePatternMappings = newMappingContext.LinePatternMappings;
			if (linePatternMappings != null && linePatternMappings.HasMappings)
			{
				linePatternTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.Subcategory)
		{
			PropertyWiseBindableSubcategoryMappingCollection? subcategoryMappings = newMappingContext.SubcategoryMappings;
			if (subcategoryMappings != null && subcategoryMappings.HasMappings)
			{
				subCaterogriesTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.LineStyle)
		{
			PropertyWiseBindableLineStyleMappingCollection? lineStyleMappings = newMappingContext.LineStyleMappings;
			if (lineStyleMappings != null && lineStyleMappings.HasMappings)
			{
				lineStyleTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.ViewTemplate)
		{
			PropertyWiseBindableViewTemplateMappingCollection? viewTemplateMappings = newMappingContext.ViewTemplateMappings;
			if (viewTemplateMappings != null && viewTemplateMappings.HasMappings)
			{
				viewTemplateTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.ViewFilter)
		{
			PropertyWiseBindableViewFilterMappingCollection? viewFilterMappings = newMappingContext.ViewFilterMappings;
			if (viewFilterMappings != null && viewFilterMappings.HasMappings)
			{
				viewFiltersTab.IsSelected = true;
				tabSelected = true;
			}
		}
		else if (propertyType == MelreNix.Model.PropertyType.LoadClassification)
		{
			PropertyWiseBindableLoadClassificationMappingCollection? loadClassificationMappings = newMappingContext.LoadClassificationMappings;
			if (loadClassificationMappings != null && loadClassificationMappings.HasMappings)
			{
				loadClassificationTab.IsSelected = true;
				tabSelected = true;
			}
		}
		if (!tabSelected)
		{
			return false;
		}
		// CurrentTabPropertyType is only filled in when it is 0, never overwritten here. Writing
		// it fires CurrentTabPropertyTypePropertyChanged, which calls SelectFirstVisibleTab again.
		// That nested call finds the same defined, non-empty type first, selects the same tab and
		// returns, and since the value is no longer 0 nothing is written again.
		if (CurrentTabPropertyType == 0)
		{
			CurrentTabPropertyType = (int)propertyType;
		}
		return true;
	}

	/// <summary>
	/// The setter's equality check avoids a redundant SetValue and PropertyChanged. WPF bindings
	/// write through SetValue directly and bypass this wrapper, but the dependency property's
	/// change callback runs either way.
	/// </summary>
	public int CurrentTabPropertyType
	{
		get
		{
			return (int)GetValue(CurrentTabPropertyTypeProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (CurrentTabPropertyType != value)
			{
				SetValue(CurrentTabPropertyTypeProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("CurrentTabPropertyType"));
			}
		}
	}

	private static void CurrentTabPropertyTypePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
	{
		// Any change of the value, whether from code or a binding, re-runs tab selection for the
		// current MappingContext. A null context makes SelectFirstVisibleTab return without
		// effect.
		if (source is MapsetEditControl mapsetEditControl)
		{
			mapsetEditControl.SelectFirstVisibleTab(mapsetEditControl.MappingContext);
		}
	}

	public ICommand EditMappingCommand
	{
		get
		{
			return (ICommand)GetValue(EditMappingCommandProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			// Like every wrapper in this control, the setter compares with object.Equals and only
			// writes and notifies on a real change.
			if (!object.Equals(EditMappingCommand, value))
			{
				SetValue(EditMappingCommandProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("EditMappingCommand"));
			}
		}
	}

	public ICommand ShowMappingHistoryCommand
	{
		get
		{
			return (ICommand)GetValue(ShowMappingHistoryCommandProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(ShowMappingHistoryCommand, value))
			{
				SetValue(ShowMappingHistoryCommandProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("ShowMappingHistoryCommand"));
			}
		}
	}

	public ICommand DeleteMappingCommand
	{
		get
		{
			return (ICommand)GetValue(DeleteMappingCommandProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(DeleteMappingCommand, value))
			{
				SetValue(DeleteMappingCommandProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("DeleteMappingCommand"));
			}
		}
	}

	public IList SelectedMaterialMappings
	{
		get
		{
			return (IList)GetValue(SelectedMaterialMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			// Selected rows of the material tab; a changed value also flows into
			// SelectedValuesInCurrentTab through selectedMappingsPropertyChanged.
			if (!object.Equals(SelectedMaterialMappings, value))
			{
				SetValue(SelectedMaterialMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedMaterialMappings"));
			}
		}
	}

	public IList SelectedSystemFamilyMappings
	{
		get
		{
			return (IList)GetValue(SelectedSystemFamilyMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedSystemFamilyMappings, value))
			{
				SetValue(SelectedSystemFamilyMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedSystemFamilyMappings"));
			}
		}
	}

	public IList SelectedLoadClassificationMappings
	{
		get
		{
			return (IList)GetValue(SelectedLoadClassificationMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			// Load classification selection; it feeds SelectedValuesInCurrentTab the same way as
			// the material list.
			if (!object.Equals(SelectedLoadClassificationMappings, value))
			{
				SetValue(SelectedLoadClassificationMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedLoadClassificationMappings"));
			}
		}
	}

	public IList SelectedExternalFamilyMappings
	{
		get
		{
			return (IList)GetValue(SelectedExternalFamilyMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedExternalFamilyMappings, value))
			{
				SetValue(SelectedExternalFamilyMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedExternalFamilyMappings"));
			}
		}
	}

	public IList SelectedSharedParameterMappings
	{
		get
		{
			return (IList)GetValue(SelectedSharedParameterMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedSharedParameterMappings, value))
			{
				SetValue(SelectedSharedParameterMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedSharedParameterMappings"));
			}
		}
	}

	public IList SelectedFillPatternMappings
	{
		get
		{
			return (IList)GetValue(SelectedFillPatternMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedFillPatternMappings, value))
			{
				SetValue(SelectedFillPatternMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedFillPatternMappings"));
			}
		}
	}

	public IList SelectedLinePatternMappings
	{
		get
		{
			return (IList)GetValue(SelectedLinePatternMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedLinePatternMappings, value))
			{
				SetValue(SelectedLinePatternMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedLinePatternMappings"));
			}
		}
	}

	public IList SelectedSubcategoryMappings
	{
		get
		{
			return (IList)GetValue(SelectedSubcategoryMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			// Receives Subcategory matches from SetSelectedMappings, except rows in
			// linesCategoryId, which go to SelectedLineStyleMappings instead.
			if (!object.Equals(SelectedSubcategoryMappings, value))
			{
				SetValue(SelectedSubcategoryMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedSubcategoryMappings"));
			}
		}
	}

	public IList SelectedLineStyleMappings
	{
		get
		{
			return (IList)GetValue(SelectedLineStyleMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedLineStyleMappings, value))
			{
				SetValue(SelectedLineStyleMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedLineStyleMappings"));
			}
		}
	}

	public IList SelectedViewFilterMappings
	{
		get
		{
			return (IList)GetValue(SelectedViewFilterMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedViewFilterMappings, value))
			{
				SetValue(SelectedViewFilterMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedViewFilterMappings"));
			}
		}
	}

	public IList SelectedViewTemplateMappings
	{
		get
		{
			return (IList)GetValue(SelectedViewTemplateMappingsProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(SelectedViewTemplateMappings, value))
			{
				SetValue(SelectedViewTemplateMappingsProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedViewTemplateMappings"));
			}
		}
	}

	private static void selectedMappingsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
	{
		// Copies e.NewValue into SelectedValuesInCurrentTab without checking which tab is shown,
		// so the most recently changed list wins. A new value that is not an IList becomes null
		// there.
		if (source is MapsetEditControl mapsetEditControl)
		{
			mapsetEditControl.SelectedValuesInCurrentTab = e.NewValue as IList;
		}
	}

		/// <summary>
		/// Set from two places, the shared selection callback and TabControl_SelectionChanged. The
		/// equality check stops PropertyChanged when the same list object is assigned again.
		/// </summary>
		public IList SelectedValuesInCurrentTab
		{
			get
			{
				return (IList)GetValue(SelectedValuesInCurrentTabProperty);
			}
			set
			{
				MapsetEditControl mapsetEditControl = this;
				if (!object.Equals(SelectedValuesInCurrentTab, value))
				{
					SetValue(SelectedValuesInCurrentTabProperty, value);
					mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("SelectedValuesInCurrentTab"));
				}
			}
		}

	public ICommand CopyMappingsCommand
	{
		get
		{
			return (ICommand)GetValue(CopyMappingsCommandProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(CopyMappingsCommand, value))
			{
				SetValue(CopyMappingsCommandProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("CopyMappingsCommand"));
			}
		}
	}

	public ICommand PasteMappingsCommand
	{
		get
		{
			return (ICommand)GetValue(PasteMappingsCommandProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(PasteMappingsCommand, value))
			{
				SetValue(PasteMappingsCommandProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("PasteMappingsCommand"));
			}
		}
	}

	public ICommand UndoMappingsCommand
	{
		get
		{
			return (ICommand)GetValue(UndoMappingsCommandProperty);
		}
		set
		{
			MapsetEditControl mapsetEditControl = this;
			if (!object.Equals(UndoMappingsCommand, value))
			{
				SetValue(UndoMappingsCommandProperty, value);
				mapsetEditControl.OnPropertyChanged(new PropertyChangedEventArgs("UndoMappingsCommand"));
			}
		}
	}

	public void ResetSorting_ExternalFamily()
	{
		// Forwards to the external family edit control; the null-conditional call does nothing
		// when that field is null.
		extFamMappingEditControl?.ResetSorting();
	}

	/// <summary>
	/// Re-sorts the external family list only while its tab is the selected one; other tabs are
	/// left alone.
	/// </summary>
	public void RefreshSort()
	{
		PropertyMapsetExternalFamilyMappingsEditControl propertyMapsetExternalFamilyMappingsEditControl = extFamMappingEditControl;
		if (mainTabControl.SelectedItem == externalFamilyTab)
		{
			propertyMapsetExternalFamilyMappingsEditControl.RefreshSort();
		}
	}

	/// <summary>
	/// Selects, in the current tab's flat list, each row whose MappingInfo is == to any entry of
	/// mappingList. Those rows are then assigned to the Selected*Mappings property for the type of
	/// the first matched row. Rows that are neither GroupedFlatMappingInfo nor
	/// ParentChildFlatMappingInfo are skipped. With no tab source, an empty mappingList or no
	/// match, every selection stays unchanged.
	/// </summary>
	public void SetSelectedMappings(List<MappingInfo> mappingList)
	{
		IList tabDataSource = GetTabDataSource();
		MelreNix.Model.PropertyType? propertyType = null;
		if (tabDataSource == null)
		{
			return;
		}
		// Built fresh on each call, so the later assignment is a new reference and the setter's
		// equality check does not suppress it.
		List<object> selectedFlatMappingInfos = new List<object>();
		foreach (object item in tabDataSource)
		{
			if (item is GroupedFlatMappingInfo groupedFlatMapping)
			{
				if (mappingList.Any((MappingInfo x) => x == groupedFlatMapping.MappingInfo))
				{
					selectedFlatMappingInfos.Add(groupedFlatMapping);
					// Only the first matched row with a MappingInfo decides the type; later
					// matches join the list but leave the type as it is.
					if (!propertyType.HasValue && groupedFlatMapping.MappingInfo != null)
					{
						// A Subcategory row whose CategoryId equals linesCategoryId counts as
						// LineStyle, so the selection goes to SelectedLineStyleMappings. A null
						// CategoryId yields 0 through GetValueOrDefault, so that row stays
						// Subcategory.
						if (groupedFlatMapping.MappingInfo.MappingPropertyType == MelreNix.Model.PropertyType.Subcategory)
						{
							long? categoryId = groupedFlatMapping.MappingInfo.SourcePropertyIdentifier.CategoryId;
							long linesCategoryId = -2000051L;
							if (categoryId.GetValueOrDefault() == linesCategoryId)
							{
								propertyType = MelreNix.Model.PropertyType.LineStyle;
								// continue only skips the type assignment below; the row is
								// already in selectedFlatMappingInfos.
								continue;
							}
						}
						propertyType = groupedFlatMapping.MappingInfo.MappingPropertyType;
					}
				}
			}
			else if (item is ParentChildFlatMappingInfo parentChildFlatMapping && mappingList.Any((MappingInfo x) => x == parentChildFlatMapping.MappingInfo))
			{
				// Same matching and type rule as the grouped branch, applied to
				// ParentChildFlatMappingInfo rows.
				selectedFlatMappingInfos.Add(parentChildFlatMapping);
				if (!propertyType.HasValue && parentChildFlatMapping.MappingInfo != null)
				{
					if (parentChildFlatMapping.MappingInfo.MappingPropertyType == MelreNix.Model.PropertyType.Subcategory)
					{
						long? categoryId = parentChildFlatMapping.MappingInfo.SourcePropertyIdentifier.CategoryId;
						long linesCategoryId = -2000051L;
						if (categoryId.GetValueOrDefault() == linesCategoryId)
						{
							propertyType = MelreNix.Model.PropertyType.LineStyle;
							continue;
						}
					}
					propertyType = parentChildFlatMapping.MappingInfo.MappingPropertyType;
				}
			}
		}
		// Nothing is assigned when no row matched, so the previous selection stays in place.
		if (selectedFlatMappingInfos != null && selectedFlatMappingInfos.Any())
		{
			SetSetelectedMappingsUsingPropertyType(selectedFlatMappingInfos, propertyType);
		}
	}

	/// <summary>
	/// Routes the matched rows to the one Selected*Mappings property for propertyType. Setting it
	/// fires selectedMappingsPropertyChanged, which copies the list into
	/// SelectedValuesInCurrentTab. RefreshProperty then raises PropertyChanged for the name even if
	/// the setter found the value equal. A null type, or a value without a case, does nothing.
	/// </summary>
	private void SetSetelectedMappingsUsingPropertyType(IList flatMappings, MelreNix.Model.PropertyType? propertyType)
	{
		if (!propertyType.HasValue)
		{
			return;
		}
		switch (propertyType)
		{
		case MelreNix.Model.PropertyType.Material:
			SelectedMaterialMappings = flatMappings;
			RefreshProperty("SelectedMaterialMappings");
			break;
		case MelreNix.Model.PropertyType.ExternalFamily:
			SelectedExternalFamilyMappings = flatMappings;
			RefreshProperty("SelectedExternalFamilyMappings");
			break;
		case MelreNix.Model.PropertyType.SystemFamily:
			SelectedSystemFamilyMappings = flatMappings;
			RefreshProperty("SelectedSystemFamilyMappings");
			break;
		case MelreNix.Model.PropertyType.SharedParameter:
			SelectedSharedParameterMappings = flatMappings;
			RefreshProperty("SelectedSharedParameterMappings");
			break;
		case MelreNix.Model.PropertyType.FillPattern:
			SelectedFillPatternMappings = flatMappings;
			RefreshProperty("SelectedFillPatternMappings");
			break;
		case MelreNix.Model.PropertyType.LinePattern:
			SelectedLinePatternMappings = flatMappings;
			RefreshProperty("SelectedLinePatternMappings");
			break;
		case MelreNix.Model.PropertyType.Subcategory:
			SelectedSubcategoryMappings = flatMappings;
			RefreshProperty("SelectedSubcategoryMappings");
			break;
		case MelreNix.Model.PropertyType.LineStyle:
			SelectedLineStyleMappings = flatMappings;
			RefreshProperty("SelectedLineStyleMappings");
			break;
		case MelreNix.Model.PropertyType.ViewTemplate:
			SelectedViewTemplateMappings = flatMappings;
			RefreshProperty("SelectedViewTemplateMappings");
			break;
		case MelreNix.Model.PropertyType.ViewFilter:
			SelectedViewFilterMappings = flatMappings;
			RefreshProperty("SelectedViewFilterMappings");
			break;
		case MelreNix.Model.PropertyType.LoadClassification:
			SelectedLoadClassificationMappings = flatMappings;
			RefreshProperty("SelectedLoadClassificationMappings");
			break;
		}
	}

	/// <summary>
	/// Returns the flat list behind the selected tab: ParentChildFlatMappingInfoList for the
	/// external family tab and TransitiveAndCleanupMappingCollectionFlat for the others. Returns
	/// null when mainTabControl is null or the selected item is none of these tabs.
	/// </summary>
	private IList? GetTabDataSource()
	{
		IList ts = null;
		if (mainTabControl != null)
		{
			if (mainTabControl.SelectedItem == materialTab)
			{
				ts = MappingContext.MaterialMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == externalFamilyTab)
			{
				ts = MappingContext.ExternalFamilyMappings.ParentChildFlatMappingInfoList;
			}
			else if (mainTabControl.SelectedItem == systemFamilyTab)
			{
				ts = MappingContext.SystemFamilyMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == sharedParamTab)
			{
				ts = MappingContext.SharedParameterMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == fillPatternTab)
			{
				ts = MappingContext.FillPatternMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == linePatternTab)
			{
				ts = MappingContext.LinePatternMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == subCaterogriesTab)
			{
				ts = MappingContext.SubcategoryMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == lineStyleTab)
			{
				ts = MappingContext.LineStyleMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == viewTemplateTab)
			{
				ts = MappingContext.ViewTemplateMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == viewFiltersTab)
			{
				ts = MappingContext.ViewFilterMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
			else if (mainTabControl.SelectedItem == loadClassificationTab)
			{
				ts = MappingContext.LoadClassificationMappings.TransitiveAndCleanupMappingCollectionFlat;
			}
		}
		return ts;
	}

	/// <summary>
	/// Returns the stored selection for the selected tab and, as a side effect, writes that tab's
	/// type into CurrentTabPropertyType. It returns null under the same conditions as
	/// GetTabDataSource, and in that case CurrentTabPropertyType keeps its value.
	/// </summary>
	private IList? GetTabSelectionValue()
	{
		IList ts = null;
		if (mainTabControl != null)
		{
			if (mainTabControl.SelectedItem == materialTab)
			{
				ts = SelectedMaterialMappings;
				// When the value changes, this write fires CurrentTabPropertyTypePropertyChanged
				// and so SelectFirstVisibleTab. Example: the user opens the line pattern tab while
				// it has no mappings. The type becomes LinePattern, the nested call finds that tab
				// empty and selects the first non-empty tab of the fallback order instead.
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.Material;
			}
			else if (mainTabControl.SelectedItem == externalFamilyTab)
			{
				ts = SelectedExternalFamilyMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.ExternalFamily;
			}
			else if (mainTabControl.SelectedItem == systemFamilyTab)
			{
				ts = SelectedSystemFamilyMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.SystemFamily;
			}
			else if (mainTabControl.SelectedItem == sharedParamTab)
			{
				ts = SelectedSharedParameterMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.SharedParameter;
			}
			else if (mainTabControl.SelectedItem == fillPatternTab)
			{
				ts = SelectedFillPatternMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.FillPattern;
			}
			else if (mainTabControl.SelectedItem == linePatternTab)
			{
				ts = SelectedLinePatternMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.LinePattern;
			}
			else if (mainTabControl.SelectedItem == subCaterogriesTab)
			{
				ts = SelectedSubcategoryMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.Subcategory;
			}
			else if (mainTabControl.SelectedItem == lineStyleTab)
			{
				ts = SelectedLineStyleMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.LineStyle;
			}
			else if (mainTabControl.SelectedItem == viewTemplateTab)
			{
				ts = SelectedViewTemplateMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.ViewTemplate;
			}
			else if (mainTabControl.SelectedItem == viewFiltersTab)
			{
				ts = SelectedViewFilterMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.ViewFilter;
			}
			else if (mainTabControl.SelectedItem == loadClassificationTab)
			{
				ts = SelectedLoadClassificationMappings;
				CurrentTabPropertyType = (int)MelreNix.Model.PropertyType.LoadClassification;
			}
		}
		return ts;
	}

	private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// Recomputes SelectedValuesInCurrentTab from the newly selected tab; through
		// GetTabSelectionValue this also updates CurrentTabPropertyType.
		SelectedValuesInCurrentTab = GetTabSelectionValue();
	}

	/// <summary>
	/// Common raise path for the setters; when PropertyChanged has no listeners, nothing is raised.
	/// </summary>
	protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
	{
		this.PropertyChanged?.Invoke(this, eventArgs);
	}
}
