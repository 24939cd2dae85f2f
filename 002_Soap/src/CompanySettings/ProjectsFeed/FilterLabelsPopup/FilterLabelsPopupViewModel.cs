/*
 * Drives a popup that lists a project's labels and lets the user move them into or out of the
 * current tab's filter. OpenFilterLabelsPopup builds Labels from the hierarchy item, carrying over
 * selection from a previous list, then sets the header and screen offsets and opens the popup.
 * Assigning Labels rewires item and collection handlers and rebuilds AvailableLabelsView, a
 * filtered default view that shows only unselected items. The add, remove and clear commands set
 * the local IsSelected flag, forward to ProjectsViewModel.CurrentTabFilter and set
 * IsFiltersChanged, which disables the edit button. Closing hands the placement target to the
 * edit-labels popup and opens it. A converter at the end maps integers to Visibility.
 */
using Soap.CompanySettings.ProjectsFeed.EditLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Model;
using Soap.MVVM;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Label = Soap.Models.Label;

namespace Soap.CompanySettings.ProjectsFeed.FilterLabelsPopup
{
    public class FilterLabelsPopupViewModel : NotifyPropertyBase
    {
        #region var

        private double _horizontalOffset;
        private double _verticalOffset;
        private bool _isFiltersChanged;
        private EditLabelsPopupViewModel _editLabelsPopupViewModel;
        private string _headerText;
        private bool _isFilterLabelsPopupOpen;
        private UIElement _placementTargetForFilterLabelsPopup;
        private ProjectsViewModel _projectViewModel;
        private ObservableCollection<SelectableItem<Label>> _labels;
        private ICollectionView _availableLabelsView;

        #endregion

        #region Prop

        /// <summary>
        /// Screen x offset for the popup. OpenFilterLabelsPopup sets it to the target element's
        /// right edge, or to 100 when there is no target.
        /// </summary>
        public double HorizontalOffset
        {
            get => _horizontalOffset;
            set
            {
                // Returning early on an equal value avoids raising change notifications when
                // nothing changed.
                if (_horizontalOffset == value)
                    return;

                _horizontalOffset = value;
                RefreshProperty(() => HorizontalOffset);
                RefreshProperty(nameof(HorizontalOffset));
            }
        }

        public double VerticalOffset
        {
            get => _verticalOffset;
            set
            {
                if (_verticalOffset == value)
                    return;

                _verticalOffset = value;
                RefreshProperty(() => VerticalOffset);
                RefreshProperty(nameof(VerticalOffset));
            }
        }

        /// <summary>
        /// OpenFilterLabelsPopup resets this flag to false, and each add, remove or clear command
        /// sets it to true.
        /// </summary>
        public bool IsFiltersChanged
        {
            get => _isFiltersChanged;
            set
            {
                if (_isFiltersChanged == value)
                    return;

                _isFiltersChanged = value;
                // IsEditButtonEnabled is computed from this flag, so it is notified here as well;
                // otherwise bindings would keep the old enabled state.
                RefreshProperty(() => IsEditButtonEnabled);
                RefreshProperty(() => IsFiltersChanged);
                RefreshProperty(nameof(IsFiltersChanged));
                RefreshProperty(nameof(IsEditButtonEnabled));
            }
        }

        /// <summary>
        /// The edit button is enabled only while no filter change has been made since the popup was
        /// opened.
        /// </summary>
        public bool IsEditButtonEnabled => !IsFiltersChanged;

        /// <summary>
        /// Each read creates a new command wrapping the handler, which receives the binding's
        /// command parameter.
        /// </summary>
        public ActionRelayParameterCommand ClearAllFilterCommand => new ActionRelayParameterCommand(ClearAllFilter);

        public ActionRelayParameterCommand AddLabelToFilterCommand => new ActionRelayParameterCommand(AddLabelToFilter);

        public ActionRelayParameterCommand RemoveLabelFromFilterCommand => new ActionRelayParameterCommand(RemoveLabelFromFilter);

        public ActionRelayParameterCommand ClosePopupCommand => new ActionRelayParameterCommand(ClosePopup);

        /// <summary>
        /// This is the popup that ClosePopup opens in place of this one.
        /// </summary>
        public EditLabelsPopupViewModel EditLabelsPopupViewModel
        {
            get => _editLabelsPopupViewModel;
            set
            {
                if (Equals(_editLabelsPopupViewModel, value))
                    return;

                _editLabelsPopupViewModel = value;
                RefreshProperty(() => ClosePopupCommand);
                RefreshProperty(() => EditLabelsPopupViewModel);
                RefreshProperty(nameof(EditLabelsPopupViewModel));
            }
        }

        public string HeaderText
        {
            get => _headerText;
            set
            {
                if (string.Equals(_headerText, value, StringComparison.CurrentCulture))
                    return;

                _headerText = value;
                RefreshProperty(() => HeaderText);
                RefreshProperty(nameof(HeaderText));
            }
        }

        public bool IsFilterLabelsPopupOpen
        {
            get => _isFilterLabelsPopupOpen;
            set
            {
                if (_isFilterLabelsPopupOpen == value)
                    return;

                _isFilterLabelsPopupOpen = value;
                RefreshProperty(() => IsFilterLabelsPopupOpen);
                RefreshProperty(nameof(IsFilterLabelsPopupOpen));
            }
        }

        public UIElement PlacementTargetForFilterLabelsPopup
        {
            get => _placementTargetForFilterLabelsPopup;
            set
            {
                if (Equals(_placementTargetForFilterLabelsPopup, value))
                    return;

                _placementTargetForFilterLabelsPopup = value;
                RefreshProperty(() => ClosePopupCommand);
                RefreshProperty(() => PlacementTargetForFilterLabelsPopup);
                RefreshProperty(nameof(PlacementTargetForFilterLabelsPopup));
            }
        }

        /// <summary>
        /// The constructor goes through the setters for the open state and target.
        /// _projectViewModel is assigned directly and is replaced again on every
        /// OpenFilterLabelsPopup call.
        /// </summary>
        public FilterLabelsPopupViewModel(ProjectsViewModel projectViewModel,
            EditLabelsPopupViewModel editLabelsPopupViewModel)
        {
            IsFilterLabelsPopupOpen = false;
            PlacementTargetForFilterLabelsPopup = null;
            _projectViewModel = projectViewModel;
            EditLabelsPopupViewModel = editLabelsPopupViewModel;
            IsFiltersChanged = false;
        }

        #endregion

        #region Labels

        /// <summary>
        /// The setter unhooks the old collection and its items before the new one replaces it.
        /// Without this, items that are no longer listed would keep refreshing this view.
        /// </summary>
        public ObservableCollection<SelectableItem<Label>> Labels
        {
            get => _labels;
            set
            {
                if (Equals(_labels, value))
                    return;

                // Detach from old collection if exists
                if (_labels != null)
                {
                    foreach (var item in _labels)
                    {
                        item.PropertyChanged -= OnSelectableLabelPropertyChanged;
                    }
                    _labels.CollectionChanged -= Labels_CollectionChanged;
                }

                _labels = value;

                RefreshProperty(() => ClearAllFilterCommand);
                RefreshProperty(() => RemoveLabelFromFilterCommand);
                RefreshProperty(() => Labels);
                RefreshProperty(nameof(Labels));

                // This must run after the assignment, because it reads Labels to subscribe to the
                // items and build the view.
                InitializeAvailableLabelsView();
            }
        }

        public ICollectionView AvailableLabelsView
        {
            get => _availableLabelsView;
            private set
            {
                if (Equals(_availableLabelsView, value))
                    return;

                _availableLabelsView = value;

                RefreshProperty(() => ClearAllFilterCommand);
                RefreshProperty(() => AddLabelToFilterCommand);
                RefreshProperty(() => RemoveLabelFromFilterCommand);
                RefreshProperty(() => AvailableLabelsView);
                RefreshProperty(nameof(AvailableLabelsView));
            }
        }

        /// <summary>
        /// Call every time Labels is assigned.
        /// </summary>
        private void InitializeAvailableLabelsView()
        {
            // With no collection, the view is cleared. The later AvailableLabelsView?.Refresh
            // calls then do nothing.
            if (Labels == null)
            {
                AvailableLabelsView = null;
                return;
            }

            // Subscribe to each item's PropertyChanged so we can refresh AvailableLabelsView
            foreach (var item in Labels)
            {
                item.PropertyChanged += OnSelectableLabelPropertyChanged;
            }
            Labels.CollectionChanged += Labels_CollectionChanged;

            // Get the default view over Labels
            ICollectionView view = CollectionViewSource.GetDefaultView(Labels);

            // Filter: show only items that are NOT selected
            view.Filter = o =>
            {
                if (o is SelectableItem<Label> selectableLabel)
                {
                    return !selectableLabel.IsSelected;
                }
                // Objects that are not selectable labels are always hidden.
                return false;
            };

            AvailableLabelsView = view;
            AvailableLabelsView.Refresh();
        }

        /// <summary>
        /// Keeps the per-item subscriptions in step with added and removed items, then refreshes so
        /// that new unselected labels appear and removed ones disappear.
        /// </summary>
        private void Labels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.OfType<SelectableItem<Label>>())
                {
                    item.PropertyChanged += OnSelectableLabelPropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.OfType<SelectableItem<Label>>())
                {
                    item.PropertyChanged -= OnSelectableLabelPropertyChanged;
                }
            }
            AvailableLabelsView?.Refresh();
        }

        private void OnSelectableLabelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If IsSelected changed, refresh the view
            if (e.PropertyName == nameof(SelectableItem<Label>.IsSelected))
            {
                AvailableLabelsView?.Refresh();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The caller passes the previous selection list. Selection state is restored by matching
        /// Guid, not by object identity.
        /// </summary>
        public void OpenFilterLabelsPopup(UIElement targetUIElement, ProjectFeedHierarchyItem projectFeedHierarchyItem,
            List<SelectableItem<Label>> alreadySelectedLabelList, ProjectsViewModel projectsViewModel)
        {
            _projectViewModel = projectsViewModel;
            var headerPrefix = Resources.LabelManager_FilterLabels_TitlePrefix;
            // With a prefix P and three labels, the header reads "P (3)". With a null item or null
            // Labels, the count is empty and the header reads "P ()".
            HeaderText = $"{headerPrefix} ({projectFeedHierarchyItem?.Labels?.Count})";
            Labels = FillLabelsList(projectFeedHierarchyItem, alreadySelectedLabelList);

            if (targetUIElement != null)
            {
                // PointToScreen turns the element's top-left corner into screen coordinates. For
                // example, an element at screen (200, 50) that is 120 wide gives offsets (320,
                // 50).
                var targetScreenPoint = targetUIElement.PointToScreen(new Point(0, 0));
                HorizontalOffset = targetScreenPoint.X + targetUIElement.RenderSize.Width;
                VerticalOffset = targetScreenPoint.Y;
            }
            else
            {
                // Without a target, the popup falls back to fixed offsets of 100, 100.
                HorizontalOffset = 100;
                VerticalOffset = 100;
            }

            PlacementTargetForFilterLabelsPopup = targetUIElement;
            IsFilterLabelsPopupOpen = true;
            // This is reset after Labels is filled, so the edit button starts out enabled on each
            // open.
            IsFiltersChanged = false;
        }

        /// <summary>
        /// Builds a fresh, sorted list from the item's labels. A null item gives an empty list.
        /// </summary>
        public ObservableCollection<SelectableItem<Label>> FillLabelsList(
            ProjectFeedHierarchyItem projectFeedHierarchyItem, List<SelectableItem<Label>> alreadySelectedLabelList)
        {
            var labelList = new ObservableCollection<SelectableItem<Label>>();
            foreach (var label in projectFeedHierarchyItem?.Labels ?? Enumerable.Empty<Label>())
            {
                // Empty names are set to null on the label object itself, not on a copy. Because
                // the default string ordering puts null first, these labels sort to the top.
                if (string.IsNullOrEmpty(label.Name))
                    label.Name = null;

                // If the previous list is null or holds no entry with this Guid, the result is
                // null and becomes false. When Guids repeat, the first match wins.
                var isAlreadySelected = alreadySelectedLabelList?.FirstOrDefault(x => x.Item.Guid == label.Guid)
                    ?.IsSelected;
                var isSelected = isAlreadySelected.GetValueOrDefault(false);
                labelList.Add(new SelectableItem<Label>(label, isSelected));
            }
            // Labels are ordered by Name with the default string comparer, and the result is
            // wrapped in a new collection.
            labelList = new ObservableCollection<SelectableItem<Label>>(labelList.OrderBy(x => x.Item.Name));

            return labelList;
        }

        /// <summary>
        /// The target is passed to the edit popup before it is cleared here. Reversing the order
        /// would hand over null.
        /// </summary>
        private void ClosePopup(object obj)
        {
            if (EditLabelsPopupViewModel != null)
            {
                EditLabelsPopupViewModel.PlacementTargetForEditLabelsPopup = PlacementTargetForFilterLabelsPopup;
                EditLabelsPopupViewModel.IsEditLabelsPopupOpen = true;
            }

            PlacementTargetForFilterLabelsPopup = null;
            IsFilterLabelsPopupOpen = false;
        }

        private void RemoveLabelFromFilter(object obj)
        {
            // The parameter must be a Label, not its SelectableItem wrapper; any other type does
            // nothing.
            if (obj is Label label)
            {
                var selectableItem = this.Labels?.Where(x => x.Item.Guid == label.Guid).FirstOrDefault();
                if (selectableItem != null)
                {
                    // Clearing the flag makes the label reappear in AvailableLabelsView through
                    // OnSelectableLabelPropertyChanged.
                    selectableItem.IsSelected = false;
                }

                // The tab filter is updated even when the label is not in the local list.
                _projectViewModel.CurrentTabFilter.RemoveLabelFromFilterCommand.Execute(label);
                // This explicit refresh also covers the case where no local item matched, so no
                // IsSelected change fired.
                AvailableLabelsView?.Refresh();
                IsFiltersChanged = true;
            }
        }

        private void AddLabelToFilter(object obj)
        {
            if (obj is Label label)
            {
                // Setting the local flag hides the label from the available view as it is added
                // to the tab filter.
                var selectableItem = this.Labels?.Where(x => x.Item.Guid == label.Guid).FirstOrDefault();
                if (selectableItem != null)
                {
                    // Setting the flag fires OnSelectableLabelPropertyChanged, which refreshes the
                    // view and hides the label.
                    selectableItem.IsSelected = true;
                }

                _projectViewModel.CurrentTabFilter.AddLabelToFilterCommand.Execute(label);
                AvailableLabelsView?.Refresh();
                IsFiltersChanged = true;
            }
        }

        private void ClearAllFilter(object obj)
        {
            // ToList takes a snapshot of the selected items before their flags are cleared inside
            // the loop.
            var selectedFilterLabelGuidList = this.Labels?.Where(x => x.IsSelected)?.ToList();
            foreach (var selLabel in selectedFilterLabelGuidList)
            {
                selLabel.IsSelected = false;
                // Each selected label is removed from the tab filter one at a time before the
                // filter's own clear command runs with a null parameter.
                _projectViewModel.CurrentTabFilter.RemoveLabelFromFilterCommand.Execute(selLabel.Item);
            }

            _projectViewModel?.CurrentTabFilter?.ClearSelectedFilterLabelCommand?.Execute(null);
            AvailableLabelsView?.Refresh();
            IsFiltersChanged = true;
        }

        #endregion
    }

    /// <summary>
    /// Shows an element only when the value is a non-zero integer. A parameter of "Invert",
    /// compared without regard to case, reverses the result.
    /// </summary>
    public class NonZeroToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null collapses the element even when Invert is given.
            if (value == null) return Visibility.Collapsed;

            // The value is parsed from its text. For example, 5 or "5" gives Visible and 0 gives
            // Collapsed; with Invert, 0 gives Visible. Text that does not parse, such as "1.5",
            // collapses the element with or without Invert.
            if (int.TryParse(value.ToString(), out int number))
            {
                bool showWhenNonZero = number != 0;
                if (parameter?.ToString()?.Equals("Invert", StringComparison.OrdinalIgnoreCase) == true)
                    showWhenNonZero = !showWhenNonZero;

                return showWhenNonZero ? Visibility.Visible : Visibility.Collapsed;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// The converter works one way only, and converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
