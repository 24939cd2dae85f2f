/*
 * A WPF user control that lets the user browse labels by category and search text while hiding
 * labels that are already applied. Source collections bound from outside are copied into private
 * snapshots. Each label is wrapped in a selectable item whose state is seeded from the guids of
 * the selected labels. The category list and the filtered label list that the view shows are both
 * rebuilt from those snapshots. Every source, selection or category change runs the refresh on the
 * dispatcher. Search typing is debounced, and reentrancy flags keep the rebuild and filter steps
 * from nesting.
 */
using Soap.MVVM;
using Soap.Labels;
using Soap.Model;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Soap.CustomControls;
using Label = Soap.Models.Label;

namespace Soap.Labels.UI.CustomControls
{
    public partial class LabelDrillDownControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Each SearchText change restarts this 150 ms timer, and its tick stops the timer before
        /// refiltering. A burst of keystrokes less than 150 ms apart therefore produces a single
        /// Refilter.
        /// </summary>
        private readonly DispatcherTimer _debounceTimer;
        private bool _hasNoResults;
        public bool HasNoResults
        {
            get => _hasNoResults;
            private set
            {
                if (_hasNoResults != value)
                {
                    _hasNoResults = value;
                    OnPropertyChanged(nameof(HasNoResults));
                    Raise(nameof(HasNoResults));
                }
            }
        }


        /// <summary>
        /// Set while BuildInternalCategoryList runs, so a nested call made during the rebuild
        /// returns at once.
        /// </summary>
        private bool _isBuilding;
        /// <summary>
        /// Set while Refilter runs, so notifications raised while FilteredLabels is being changed
        /// cannot start a second pass over the same collection.
        /// </summary>
        private bool _isRefiltering;
        /// <summary>
        /// Lets Loaded do the first refresh only if no source callback has already done it;
        /// OnSourceChanged also sets this flag.
        /// </summary>
        private bool _hasInitialized;
        /// <summary>
        /// While true, SyncSelectionStates returns without touching item selection.
        /// </summary>
        private bool _isUpdatingSelectedLabels;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; unlike OnPropertyChanged it takes no caller
        /// name, so it suits calls made from outside a property.
        /// </summary>
        private void Raise(string n) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Always the first entry of CategoriesInternal. When Refilter finds SelectedCategory equal
        /// to this object, it applies no category filter.
        /// </summary>
        private readonly LabelCategory _allCategoriesSentinel = new() { Name = "All Categories" };
        /// <summary>
        /// Non-null categories copied from Categories; BuildInternalCategoryList and the sort in
        /// Refilter read this list, not the bound collection.
        /// </summary>
        private List<LabelCategory> _categoriesSnapshot = new();
        /// <summary>
        /// One new SelectableItem per non-null label, rebuilt on every source change; Refilter
        /// draws FilteredLabels from these instances.
        /// </summary>
        private List<SelectableItem<Label>> _labelsSnapshot = new();
        /// <summary>
        /// Guids of SelectedLabels entries whose IsSelected is true; rebuilt from scratch by
        /// UpdateSelectedLabelGuids and read when wrapping and syncing items.
        /// </summary>
        private HashSet<string> _selectedLabelGuids = new();


        /// <summary>
        /// The two internal collections are created once here and never replaced, so views bound to
        /// them keep the same instances across refreshes.
        /// </summary>
        public LabelDrillDownControl()
        {
            InitializeComponent();

            CategoriesInternal = new ObservableCollection<LabelCategory>();
            FilteredLabels = new ObservableCollection<SelectableItem<Label>>();

            _debounceTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(150) };
            _debounceTimer.Tick += (s, e) => { _debounceTimer.Stop(); SafeUI(() => { Refilter(); }); };

            // Loaded can fire more than once for the same control, and _hasInitialized limits this
            // block to the first pass that no source callback has already covered.
            Loaded += (_, __) =>
            {
                SafeUI(() =>
                {
                    if (!_hasInitialized)
                    {
                        SnapshotSources();
                        BuildInternalCategoryList();

                        // Defaults to the all-categories entry so the first Refilter shows every
                        // label.
                        if (SelectedCategory == null) SelectedCategory = _allCategoriesSentinel;
                        Refilter();
                        _hasInitialized = true;
                    }
                });
            };
        }

        #region Public DPs

        public ObservableCollection<LabelCategory> Categories
        {
            get => (ObservableCollection<LabelCategory>)GetValue(CategoriesProperty);
            // WPF bindings call SetValue directly, so this setter and its OnPropertyChanged run
            // only when code assigns the property.
            set { if (Equals(Categories, value)) return; SetValue(CategoriesProperty, value); OnPropertyChanged(); }
        }
        /// <summary>
        /// Only replacing the Categories collection triggers a refresh; no CollectionChanged
        /// handler is attached to it, unlike Labels.
        /// </summary>
        public static readonly DependencyProperty CategoriesProperty =
            DependencyProperty.Register(nameof(Categories), typeof(ObservableCollection<LabelCategory>),
                typeof(LabelDrillDownControl), new PropertyMetadata(null, OnSourceChanged));

        public ObservableCollection<Label> Labels
        {
            get => (ObservableCollection<Label>)GetValue(LabelsProperty);
            set { if (Equals(Labels, value)) return; SetValue(LabelsProperty, value); OnPropertyChanged(); }
        }
        public static readonly DependencyProperty LabelsProperty =
            DependencyProperty.Register(nameof(Labels), typeof(ObservableCollection<Label>),
                typeof(LabelDrillDownControl), new PropertyMetadata(null, OnLabelsChanged));

        /// <summary>
        /// Moves the CollectionChanged subscription from the old Labels collection to the new one,
        /// so in-place adds and removes also refresh the control. It then runs the same full
        /// refresh as a Categories change.
        /// </summary>
        private static void OnLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (LabelDrillDownControl)d;
            if (e.OldValue is ObservableCollection<Label> oldColl) oldColl.CollectionChanged -= c.OnLabelsCollectionChanged;
            if (e.NewValue is ObservableCollection<Label> newColl) newColl.CollectionChanged += c.OnLabelsCollectionChanged;
            OnSourceChanged(d, e);
        }

        /// <summary>
        /// OnSourceChanged ignores its event args, so default args are enough here.
        /// </summary>
        private void OnLabelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnSourceChanged(this, default);

        public ObservableCollection<SelectableItem<Label>> SelectedLabels
        {
            get => (ObservableCollection<SelectableItem<Label>>)GetValue(SelectedLabelsProperty);
            set { if (Equals(SelectedLabels, value)) return; SetValue(SelectedLabelsProperty, value); OnPropertyChanged(); }
        }
        public static readonly DependencyProperty SelectedLabelsProperty =
            DependencyProperty.Register(nameof(SelectedLabels), typeof(ObservableCollection<SelectableItem<Label>>),
                typeof(LabelDrillDownControl), new PropertyMetadata(null, OnSelectedLabelsChanged));

        public LabelCategory SelectedCategory
        {
            get => (LabelCategory)GetValue(SelectedCategoryProperty);
            // A new value triggers an immediate Refilter through OnSelectedCategoryChanged, with
            // no debounce.
            set { if (Equals(SelectedCategory, value)) return; SetValue(SelectedCategoryProperty, value); OnPropertyChanged(); }
        }
        public static readonly DependencyProperty SelectedCategoryProperty =
            DependencyProperty.Register(nameof(SelectedCategory), typeof(LabelCategory),
                typeof(LabelDrillDownControl), new PropertyMetadata(null, OnSelectedCategoryChanged));

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            // Ordinal comparison, so a change of letter case still counts as a new value and
            // restarts the debounce.
            set { if (string.Equals(SearchText, value, StringComparison.Ordinal)) return; SetValue(SearchTextProperty, value); OnPropertyChanged(); }
        }
        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register(nameof(SearchText), typeof(string),
                typeof(LabelDrillDownControl), new PropertyMetadata(string.Empty, OnSearchTextChanged));


        public ActionRelayParameterCommand PrimaryLabelCommand
        {
            get => (ActionRelayParameterCommand)GetValue(PrimaryLabelCommandProperty);
            set { if (Equals(PrimaryLabelCommand, value)) return; SetValue(PrimaryLabelCommandProperty, value); OnPropertyChanged(); }
        }

        public static readonly DependencyProperty PrimaryLabelCommandProperty =
            DependencyProperty.Register(nameof(PrimaryLabelCommand), typeof(ActionRelayParameterCommand), typeof(LabelDrillDownControl), new PropertyMetadata(null));

        public int? RestrictNumberOfLabelOnLoad
        {
            get => (int?)GetValue(RestrictNumberOfLabelOnLoadProperty);
            set { if (Nullable.Equals(RestrictNumberOfLabelOnLoad, value)) return; SetValue(RestrictNumberOfLabelOnLoadProperty, value); OnPropertyChanged(); }
        }
        public static readonly DependencyProperty RestrictNumberOfLabelOnLoadProperty =
            DependencyProperty.Register(nameof(RestrictNumberOfLabelOnLoad), typeof(int?), typeof(LabelDrillDownControl), new PropertyMetadata(8));

        public int MaxNumberOfRows
        {
            get => (int)GetValue(MaxNumberOfRowsProperty);
            set { if (MaxNumberOfRows == value) return; SetValue(MaxNumberOfRowsProperty, value); OnPropertyChanged(); }
        }
        public static readonly DependencyProperty MaxNumberOfRowsProperty =
            DependencyProperty.Register(nameof(MaxNumberOfRows), typeof(int), typeof(LabelDrillDownControl), new PropertyMetadata(3));

        #endregion

        #region Public API

        /// <summary>
        /// Holds the all-categories entry, then the default categories, then the rest, each group
        /// ordered by name.
        /// </summary>
        public ObservableCollection<LabelCategory> CategoriesInternal { get; }
        public ObservableCollection<SelectableItem<Label>> FilteredLabels { get; }

        #endregion

        #region DP callbacks

        /// <summary>
        /// Full refresh, and the order matters. The snapshot must come before the rebuild, which
        /// reads _categoriesSnapshot. The rebuild must come before the Contains check, so a
        /// selection that vanished from the new list falls back to the sentinel. Setting
        /// SelectedCategory may already refilter, but the explicit Refilter still runs when the
        /// category did not change.
        /// </summary>
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (LabelDrillDownControl)d;
            c.SafeUI(() =>
            {
                c.SnapshotSources();
                c.BuildInternalCategoryList();

                if (c.SelectedCategory == null || !c.CategoriesInternal.Contains(c.SelectedCategory))
                    c.SelectedCategory = c._allCategoriesSentinel;

                c.Refilter();
                c._hasInitialized = true;
            });
        }

        /// <summary>
        /// Moves the handlers from the old SelectedLabels collection and its items to the new ones,
        /// so later adds, removes and IsSelected toggles keep the guid set current. The refresh
        /// steps then run in dependency order.
        /// </summary>
        private static void OnSelectedLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (LabelDrillDownControl)d;
            c.SafeUI(() =>
            {
                // Unsubscribe from old collection
                if (e.OldValue is ObservableCollection<SelectableItem<Label>> oldColl)
                {
                    oldColl.CollectionChanged -= c.OnSelectedLabelsCollectionChanged;
                    foreach (var item in oldColl)
                        if (item != null) item.PropertyChanged -= c.OnSelectedLabelsItemPropertyChanged;
                }

                // Subscribe to new collection
                if (e.NewValue is ObservableCollection<SelectableItem<Label>> newColl)
                {
                    newColl.CollectionChanged += c.OnSelectedLabelsCollectionChanged;
                    foreach (var item in newColl)
                        if (item != null) item.PropertyChanged += c.OnSelectedLabelsItemPropertyChanged;
                }

                // Update tracking set
                c.UpdateSelectedLabelGuids();
                // Uses the guid set rebuilt just above.
                c.SyncSelectionStates();
                // Refilter removes the newly applied labels from the list shown.
                c.Refilter();
            });
        }

        private static void OnSelectedCategoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (LabelDrillDownControl)d;
            c.SafeUI(c.Refilter);
        }

        private static void OnSearchTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (LabelDrillDownControl)d;
            // Debounce typing; never touch ObservableCollection off the Dispatcher
            c.SafeUI(() =>
            {
                // Stopping before starting resets the interval, so the tick fires 150 ms after the
                // last keystroke rather than the first.
                c._debounceTimer.Stop();
                c._debounceTimer.Start();
            });
        }

        /// <summary>
        /// Keeps the item-level IsSelected handlers matched to the items actually in
        /// SelectedLabels, then runs the same three-step refresh as a collection swap.
        /// </summary>
        private void OnSelectedLabelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SafeUI(() =>
            {
                // Unsubscribe from removed items
                if (e.OldItems != null)
                {
                    foreach (SelectableItem<Label> item in e.OldItems)
                        if (item != null) item.PropertyChanged -= OnSelectedLabelsItemPropertyChanged;
                }
                // Subscribe to added items
                if (e.NewItems != null)
                {
                    foreach (SelectableItem<Label> item in e.NewItems)
                        if (item != null) item.PropertyChanged += OnSelectedLabelsItemPropertyChanged;
                }
                UpdateSelectedLabelGuids();
                SyncSelectionStates();
                Refilter();
            });
        }

        /// <summary>
        /// Other property changes on a selected item are ignored, because only IsSelected affects
        /// the guid set and the filter.
        /// </summary>
        private void OnSelectedLabelsItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectableItem<Label>.IsSelected))
            {
                SafeUI(() =>
                {
                    UpdateSelectedLabelGuids();
                    SyncSelectionStates();
                    Refilter();
                });
            }
        }


        /// <summary>
        /// For example, if SelectedLabels holds item A (selected, guid "a"), item B (not selected)
        /// and item C (null label), the set becomes just {"a"}. Entries that are null, unselected
        /// or lack a guid are skipped.
        /// </summary>
        private void UpdateSelectedLabelGuids()
        {
            _selectedLabelGuids.Clear();
            if (SelectedLabels is not null)
            {
                foreach (var item in SelectedLabels.Where(l => l?.IsSelected == true && l?.Item?.Guid is not null))
                {
                    _selectedLabelGuids.Add(item.Item.Guid);
                }
            }
        }

        /// <summary>
        /// Pushes the guid set onto every snapshot item and every filtered item, writing IsSelected
        /// only where it differs. This avoids raising change notifications for items already in the
        /// right state.
        /// </summary>
        private void SyncSelectionStates()
        {
            if (_isUpdatingSelectedLabels) return;

            // 1) Map from SelectedLabels -> _labelsSnapshot
            foreach (var item in _labelsSnapshot)
            {
                var shouldBeSelected = item.Item?.Guid is not null && _selectedLabelGuids.Contains(item.Item.Guid);
                if (item.IsSelected != shouldBeSelected)
                    item.IsSelected = shouldBeSelected;
            }

            // 2) Keep FilteredLabels in sync with snapshot (they usually share the same instances)
            foreach (var item in FilteredLabels)
            {
                var shouldBeSelected = item.Item?.Guid is not null && _selectedLabelGuids.Contains(item.Item.Guid);
                if (item.IsSelected != shouldBeSelected)
                    item.IsSelected = shouldBeSelected;
            }
        }

        /// <summary>
        /// Attached to every snapshot item when it is wrapped and to every item added to
        /// FilteredLabels.
        /// </summary>
        private void OnSelectableItemSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectableItem<Label>.IsSelected) && sender is SelectableItem<Label>)
            {
                SafeUI(() =>
                {
                    UpdateSelectedLabelsFromSelectableItems();
                });
            }
        }

        private void UpdateSelectedLabelsFromSelectableItems()
        {
            if (_isUpdatingSelectedLabels) return;
            _isUpdatingSelectedLabels = true;
            try
            {
            }
            finally
            {
                _isUpdatingSelectedLabels = false;
            }
        }

        #endregion

        #region Core logic

        /// <summary>
        /// On the dispatcher thread the action runs inline. From any other thread,
        /// Dispatcher.Invoke runs it on the UI thread and blocks the caller until it finishes.
        /// </summary>
        private void SafeUI(Action action)
        {
            if (Dispatcher.CheckAccess()) action();
            else Dispatcher.Invoke(action);
        }

        private void SnapshotSources()
        {
            // Copy incoming collections to prevent cross-thread enumeration issues and stale items.
            // IMPORTANT: preserve current selection by label guid.
            try
            {
                // Categories snapshot (non-null only)
                _categoriesSnapshot = Categories?.Where(x => x != null).ToList() ?? new List<LabelCategory>();

                // The old list is kept until the new one is built, so its item handlers can be
                // detached afterwards.
                var oldSnapshot = _labelsSnapshot;
                if (Labels != null)
                {
                    _labelsSnapshot = Labels
                        .Where(l => l != null)
                        .Select(l =>
                        {
                            // Selection is carried over by guid rather than by wrapper instance,
                            // because every snapshot creates fresh wrappers.
                            var si = new SelectableItem<Label>(l, _selectedLabelGuids.Contains(l.Guid ?? string.Empty));
                            si.PropertyChanged += OnSelectableItemSelectionChanged;
                            return si;
                        })
                        .ToList();
                }
                else
                {
                    _labelsSnapshot = new List<SelectableItem<Label>>();
                }

                // Cleanup old snapshot subscriptions
                foreach (var si in oldSnapshot)
                    si.PropertyChanged -= OnSelectableItemSelectionChanged;
            }
            catch (Exception)
            {
                // After any failure both snapshots are empty, so the following Refilter reports
                // HasNoResults.
                _categoriesSnapshot = new List<LabelCategory>();
                _labelsSnapshot = new List<SelectableItem<Label>>();
            }
        }

        /// <summary>
        /// Example: categories Zeta (default), alpha and Beta (default) give All Categories, Beta,
        /// Zeta, alpha. Sorting on the negated flag puts defaults first, a null flag counts as not
        /// default, and names compare case-insensitively.
        /// </summary>
        private void BuildInternalCategoryList()
        {
            if (_isBuilding) return;
            _isBuilding = true;
            try
            {
                var previousSelection = SelectedCategory;

                CategoriesInternal.Clear();
                CategoriesInternal.Add(_allCategoriesSentinel);

                // Default categories first
                foreach (var cat in _categoriesSnapshot
                    .OrderBy(c => !c.IsDefaultCategory.GetValueOrDefault())
                    .ThenBy(c => c.Name, StringComparer.OrdinalIgnoreCase))
                {
                    CategoriesInternal.Add(cat);
                }

                // Clear does not change SelectedCategory, so a selection still in the rebuilt list
                // is kept. A stale non-null selection is left here; OnSourceChanged replaces it.
                if (previousSelection != null && CategoriesInternal.Contains(previousSelection))
                {
                    SelectedCategory = previousSelection;
                }
                else if (SelectedCategory == null)
                {
                    SelectedCategory = _allCategoriesSentinel;
                }
            }
            finally
            {
                _isBuilding = false;
            }
        }


        /// <summary>
        /// Rebuilds FilteredLabels from _labelsSnapshot in four steps: drop applied labels, apply
        /// the category filter, apply the search filter, then sort. Example: Red (category 1), Blue
        /// (category 2) and Green (category 1, applied), with category 1 selected and search "re".
        /// Green is dropped as applied, Blue fails the category, and only Red remains and matches
        /// "re".
        /// </summary>
        private void Refilter()
        {
            if (_isRefiltering) return;
            _isRefiltering = true;

            try
            {
                // 1) Remove subscriptions BEFORE clearing the collection
                foreach (var existing in FilteredLabels)
                    existing.PropertyChanged -= OnSelectableItemSelectionChanged;
                // Handlers are detached before Clear, so wrappers that leave the list stop calling
                // back into the control.
                FilteredLabels.Clear();

                if (_labelsSnapshot == null || _labelsSnapshot.Count == 0)
                {
                    HasNoResults = true;
                     // This early exit skips the FilteredLabels notification and the list-control
                     // update at the end; the finally block still resets the flag.
                     return;
                }

                IEnumerable<SelectableItem<Label>> q = _labelsSnapshot;

                // 2) Filter by selected labels (skip applied)
                if (SelectedLabels != null && SelectedLabels.Any())
                {
                    var appliedLabelGuids = new HashSet<string>(
                        SelectedLabels.Where(sl => sl?.IsSelected == true && sl?.Item?.Guid is not null)
                             .Select(sl => sl.Item.Guid));
                    // Items without a guid can never match an applied guid, so they always pass
                    // this step.
                    q = q.Where(l => l is null || l.Item?.Guid is null || !appliedLabelGuids.Contains(l.Item.Guid));
                }

                // 3) Category filter
                if (SelectedCategory is not null && SelectedCategory != _allCategoriesSentinel)
                {
                    // A category with no Id applies no filter. Labels with no category id compare
                    // as 0.
                    if (SelectedCategory.Id is int catId)
                        q = q.Where(l => l.Item.LabelCategoryId.GetValueOrDefault() == catId);
                }

                // 4) Search filter
                if (!string.IsNullOrWhiteSpace(SearchText))
                {
                    // The search is a trimmed, case-insensitive substring match. While a search is
                    // active, labels with an empty name are dropped.
                    var search = SearchText.Trim();
                    q = q.Where(l =>
                        !string.IsNullOrEmpty(l.Item.Name) &&
                        (l.Item.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0));
                }

                // Fast category-name lookup for sorting
                var categoryNameLookup = _categoriesSnapshot
                    .Where(c => c.Id.HasValue)
                    .GroupBy(c => c.Id.Value)
                    .ToDictionary(g => g.Key, g => g.First().Name ?? string.Empty);

                // Prefers the label's own category name, then the snapshot lookup by id. If
                // neither yields a name it returns empty, so uncategorized labels sort first.
                string GetCategoryName(Label l)
                {
                    var byNav = l.LabelCategory?.Name;
                    if (!string.IsNullOrEmpty(byNav)) return byNav;
                    if (l.LabelCategoryId is int id && categoryNameLookup.TryGetValue(id, out var nm)) return nm;
                    return string.Empty;
                }

                // 5) Sort and add, subscribing AFTER clear
                foreach (var item in q
                    .OrderBy(l => GetCategoryName(l.Item), StringComparer.OrdinalIgnoreCase)
                    .ThenBy(l => l.Item.Name, StringComparer.OrdinalIgnoreCase))
                {
                    FilteredLabels.Add(item);
                    // Handlers are attached only after the Clear above, so each item in
                    // FilteredLabels carries one handler from this pass.
                    item.PropertyChanged += OnSelectableItemSelectionChanged;
                }

                HasNoResults = FilteredLabels.Count == 0;
                // FilteredLabels is the same instance throughout, so this explicit notification
                // lets property-level bindings refresh too.
                Raise(nameof(FilteredLabels));
                // The null-conditional operator skips the update when the named list element is
                // not available.
                labelListControl?.UpdateDisplayedLabelCategories();
            }
            finally
            {
                _isRefiltering = false;
            }
        }
        #endregion
    }
}
