/*
 * A WPF user control that shows the elements related to one selected property item, in one of two
 * modes chosen by LookRelatedUsages: consumers (usages) or consumed elements (dependents). The
 * selection comes from InterseptedElements or LastSelectedEntity and is stored in
 * SelectedInterseptedElement. Its change callback looks up the matching RelationDetailSet in
 * ElementRelationStore. That set's callback filters its results into RelatedElements, which is
 * then flattened into RelatedElementsFlat for the list box. The analyze command scans every item
 * whose set is still incomplete and then repeats the same lookup, while derived read-only
 * properties are kept current by explicit PropertyChanged notifications from setters and change
 * callbacks.
 */
using Autodesk.Revit.DB;
using PropertyChanged;
using Soap.CloudProperties;
using Soap.CloudProperties.Models;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.Model;
using Soap.MVVM;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.ProgressDialogs;
using Soap.Revit.Applications;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.ProjectCleanup.CustomControls
{
    /// <summary>
    /// Interaction logic for RelatedElementListControl.xaml
    /// </summary>
    public partial class RelatedElementListControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// InitializeComponent must run first so the named XAML parts used by the callbacks
        /// (leftColumn, rightColumn, listbox) are assigned. The default analyze command runs a full
        /// scan and can execute only while CanAnalyzeElementUsage is true. A binding that sets
        /// AnalyzeCommand replaces it.
        /// </summary>
        public RelatedElementListControl()
        {
            InitializeComponent();

            // The control calls InvalidateRequerySuggested on this command after selection or
            // item-list changes, so the button's enabled state follows CanAnalyzeElementUsage.
            AnalyzeCommand = new ActionRelayCommand(new Action(CheckUsageForAllInterseptedElements), new Func<bool>(() => CanAnalyzeElementUsage));
        }
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The derived getters in this class have no dependency-property backing, so bindings to
        /// them update only when this is called with their name.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Raises a notification for every public property found by reflection, dependency-property
        /// wrappers included, so every binding rereads its value.
        /// </summary>
        public void RefreshAllProperties()
        {
            foreach (System.Reflection.PropertyInfo propertyInfo in GetType().GetProperties())
            {
                RefreshProperty(propertyInfo.Name);
            }
        }
        #endregion

        #region Dependency Props

        #region IsExpanded (DP)

        /// <summary>
        /// Raised by Expand and Collapse with the old and new IsExpanded values; writing IsExpanded
        /// through its setter or a binding does not raise it.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Object> ExpandCollapseStateChanged;
        /// <summary>
        /// WPF bindings and styles write through SetValue and skip this CLR setter, so the
        /// IsExpandedAndShowExpandedButton refresh is repeated in the change callback to cover
        /// those paths. The same pattern holds for every wrapper below.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set
            {
                if (IsExpanded == value)
                    return;

                SetValue(IsExpandedProperty, value);
                RefreshProperty(nameof(IsExpandedAndShowExpandedButton));
                RefreshProperty(nameof(IsExpanded));
            }
        }
        /// <summary>
        /// Defaults to expanded; the change callback does not run for the default value.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
                , new PropertyChangedCallback(IsExpandedPropertyChanged)
                ));

        /// <summary>
        /// Runs on every effective value change, however it was made, so
        /// IsExpandedAndShowExpandedButton stays in step.
        /// </summary>
        private static void IsExpandedPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                thisCtrl.RefreshProperty("IsExpandedAndShowExpandedButton");
            }
        }
        #endregion

        #region LastSelectedEntity (DP)

        /// <summary>
        /// An externally remembered selection. When it is set to a non-null value it becomes the
        /// selected item, and InterseptedElementsChanged prefers it over the first item when the
        /// list is replaced.
        /// </summary>
        public IPropertyItem LastSelectedEntity
        {
            get { return (IPropertyItem)GetValue(LastSelectedEntityProperty); }
            set
            {
                if (Object.Equals(LastSelectedEntity, value))
                    return;

                SetValue(LastSelectedEntityProperty, value);
                RefreshProperty(nameof(LastSelectedEntity));
            }
        }
        public static readonly DependencyProperty LastSelectedEntityProperty =
            DependencyProperty.Register("LastSelectedEntity", typeof(IPropertyItem), typeof(RelatedElementListControl), new PropertyMetadata(null
                , new PropertyChangedCallback(LastSelectedEntityChanged)
                ));

        /// <summary>
        /// Writing SelectedInterseptedElementProperty directly fires
        /// SelectedInterseptedElementChanged, which reloads the relation set. A null value leaves
        /// the current selection as it is, so clearing LastSelectedEntity never clears the
        /// selection.
        /// </summary>
        private static void LastSelectedEntityChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                if (e.NewValue != null)
                {
                    thisCtrl.SetValue(SelectedInterseptedElementProperty, e.NewValue);
                }
            }
        }
        #endregion

        #region SelectedItemsList (DP)

        public System.Collections.IList SelectedItemsList
        {
            get { return (System.Collections.IList)GetValue(SelectedItemsListProperty); }
            set
            {
                if (Object.Equals(SelectedItemsList, value))
                    return;

                SetValue(SelectedItemsListProperty, value);
                RefreshProperty(nameof(SelectedItemsList));
            }
        }
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register("SelectedItemsList", typeof(System.Collections.IList), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region InterseptedElements (DP)

        /// <summary>
        /// The candidate items whose relations can be shown. Assigning a different enumerable
        /// triggers InterseptedElementsChanged, which reselects and recomputes the analyze state.
        /// Changing the contents of the same collection does not, because the callback only sees a
        /// changed reference.
        /// </summary>
        public IEnumerable<IPropertyItem> InterseptedElements
        {
            get { return (IEnumerable<IPropertyItem>)GetValue(InterseptedElementsProperty); }
            set
            {
                if (Object.Equals(InterseptedElements, value))
                    return;

                SetValue(InterseptedElementsProperty, value);
                RefreshProperty(nameof(HasInterseptedElements));
                RefreshProperty(nameof(InterseptedElements));
            }
        }
        public static readonly DependencyProperty InterseptedElementsProperty =
            DependencyProperty.Register("InterseptedElements", typeof(IEnumerable<IPropertyItem>), typeof(RelatedElementListControl), new PropertyMetadata(null
                , new PropertyChangedCallback(InterseptedElementsPropertyChanged)
                ));

        private static void InterseptedElementsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                thisCtrl.InterseptedElementsChanged();
            }
        }
        #endregion

        #region NoPropertySelectedMessage (DP)

        public string NoPropertySelectedMessage
        {
            get { return (string)GetValue(NoPropertySelectedMessageProperty); }
            set
            {
                if (String.Equals(NoPropertySelectedMessage, value))
                    return;

                SetValue(NoPropertySelectedMessageProperty, value);
                RefreshProperty(nameof(NoPropertySelectedMessageWithAngles));
                RefreshProperty(nameof(NoPropertySelectedMessage));
            }
        }
        public static readonly DependencyProperty NoPropertySelectedMessageProperty =
            DependencyProperty.Register("NoPropertySelectedMessage", typeof(string), typeof(RelatedElementListControl), new PropertyMetadata(string.Empty
                , new PropertyChangedCallback(NoPropertySelectedMessageChanged)
                ));

        /// <summary>
        /// Also refreshes CollapsedStateCaption, whose value is set from outside, so bindings
        /// reread it after the message changes.
        /// </summary>
        private static void NoPropertySelectedMessageChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                thisCtrl.RefreshProperty("NoPropertySelectedMessageWithAngles");
                thisCtrl.RefreshProperty("CollapsedStateCaption");
            }
        }
        public string NoPropertySelectedMessageWithAngles
        {
            get { return $"<{NoPropertySelectedMessage}>"; }
        }


        #endregion

        #region CollapseButtonRightToContent (DP)

        public bool CollapseButtonRightToContent
        {
            get { return (bool)GetValue(CollapseButtonRightToContentProperty); }
            set
            {
                if (CollapseButtonRightToContent == value)
                    return;

                SetValue(CollapseButtonRightToContentProperty, value);
                RefreshProperty(nameof(CollapseButtonRightToContent));
            }
        }
        public static readonly DependencyProperty CollapseButtonRightToContentProperty =
            DependencyProperty.Register("CollapseButtonRightToContent", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
                , new PropertyChangedCallback(CollapseButtonAlignmentChanged)
                ));

        /// <summary>
        /// Sizes the column that holds the collapse button. True gives the right column
        /// COLLAPSE_BUTTON_WIDTH (20) and the left 0; false does the reverse. With ShowExpandButton
        /// false both columns are 0 whatever the value. Because the default true never fires this
        /// callback, the initial widths come from the XAML until the value first changes.
        /// </summary>
        private static void CollapseButtonAlignmentChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                if (thisCtrl.ShowExpandButton)
                {
                    if (e.NewValue is bool newValue)
                    {
                        if (newValue)
                        {
                            thisCtrl.leftColumn.Width = new GridLength(0);
                            thisCtrl.rightColumn.Width = new GridLength(COLLAPSE_BUTTON_WIDTH);
                        }
                        else
                        {
                            thisCtrl.leftColumn.Width = new GridLength(COLLAPSE_BUTTON_WIDTH);
                            thisCtrl.rightColumn.Width = new GridLength(0);
                        }
                    }
                }
                else
                {
                    thisCtrl.leftColumn.Width = new GridLength(0);
                    thisCtrl.rightColumn.Width = new GridLength(0);
                }
            }
        }
        #endregion

        #region NoRelatedElementMessage (DP)

        /// <summary>
        /// Returned by NoItemMessage when the selected item's relation set is complete, which is
        /// the case where scanning has run and the list is empty.
        /// </summary>
        public string NoRelatedElementMessage
        {
            get { return (string)GetValue(NoRelatedElementMessageProperty); }
            set
            {
                if (String.Equals(NoRelatedElementMessage, value))
                    return;

                SetValue(NoRelatedElementMessageProperty, value);
                RefreshProperty(nameof(NoItemMessage));
                RefreshProperty(nameof(NoRelatedElementMessage));
            }
        }
        public static readonly DependencyProperty NoRelatedElementMessageProperty =
            DependencyProperty.Register("NoRelatedElementMessage", typeof(string), typeof(RelatedElementListControl), new PropertyMetadata(string.Empty
                ));
        #endregion

        #region CanSelectedPropertyHaveDependentsFlag

        /// <summary>
        /// Cached copy of CanSelectedPropertyHaveDependents, written in
        /// HandleSelectedInterseptedElementChanged after each selection change. NoItemMessage and
        /// CanAnalyzeElementUsage read this flag instead of recomputing, so they reflect the last
        /// selection handled.
        /// </summary>
        bool canSelectedPropertyHaveDependentsFlag;
        public bool CanSelectedPropertyHaveDependentsFlag
        {
            get
            {
                return canSelectedPropertyHaveDependentsFlag;
            }
            set
            {
                if (canSelectedPropertyHaveDependentsFlag == value)
                    return;

                canSelectedPropertyHaveDependentsFlag = value;
                RefreshProperty(nameof(NoItemMessage));
                RefreshProperty(nameof(CanAnalyzeElementUsage));
                RefreshProperty(nameof(ShowAnalyzeButton));
                RefreshProperty(nameof(CanSelectedPropertyHaveDependentsFlag));
            }
        }
        #endregion

        #region CanSelectedPropertyHaveDependents (get)

        /// <summary>
        /// True only when the selected item is an IPropertyBaseItem with a PropertyType value and
        /// RevitKBManager.CanHaveDependents accepts that type. Any other item, or no selection,
        /// gives false.
        /// </summary>
        public bool CanSelectedPropertyHaveDependents
        {
            get
            {
                if (SelectedInterseptedElement is IPropertyBaseItem propertyBaseItem)
                    if (propertyBaseItem.PropertyType.HasValue)
                        return RevitKBManager.CanHaveDependents(((IPropertyBaseItem)SelectedInterseptedElement)?.PropertyType);

                return false;
            }
        }
        #endregion

        #region NoItemMessage (get)

        /// <summary>
        /// Picks the empty-list text in three steps. In dependents mode (LookRelatedUsages false)
        /// with the flag false, the item's type cannot have dependents. Otherwise a complete set
        /// means scanning found nothing, so NoRelatedElementMessage is returned. An incomplete or
        /// missing set means the item has not been scanned. Example: usages mode with a set whose
        /// IsSetComplete is false gives the not-scanned message.
        /// </summary>
        public string NoItemMessage
        {
            get
            {
                if (!CanSelectedPropertyHaveDependentsFlag && LookRelatedUsages == false)
                {
                    return Properties.Resources.RelatedElementListControl_PropertyTypeDontHaveDependents;
                }
                else
                {
                    if (IsSelectedElementRelationDetailSetComplete)
                    {
                        return NoRelatedElementMessage;
                    }
                    else
                    {
                        return Properties.Resources.RelatedElementListControl_PropertyNotScannedMessage;
                    }
                }
            }
        }
        #endregion

        #region AllowAnalyzing (DP)

        public bool AllowAnalyzing
        {
            get { return (bool)GetValue(AllowAnalyzingProperty); }
            set
            {
                if (AllowAnalyzing == value)
                    return;

                SetValue(AllowAnalyzingProperty, value);
                RefreshProperty(nameof(AllowAnalyzing));
            }
        }
        public static readonly DependencyProperty AllowAnalyzingProperty =
            DependencyProperty.Register("AllowAnalyzing", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
                ));
        #endregion

        #region AnalyzeCaption

        /// <summary>
        /// Switches the button text with the mode. It is refreshed from both the LookRelatedUsages
        /// setter and its change callback, so mode changes made through a binding also update it.
        /// </summary>
        public string AnalyzeCaption
        {
            get
            {
                if (LookRelatedUsages)
                    return Properties.Resources.RelatedElementListControl_AnalyzeUsageCaption;
                else
                    return Properties.Resources.RelatedElementListControl_AnalyzeDependentsCaption;
            }
        }


        #endregion

        #region CanAnalyzeElementUsage

        /// <summary>
        /// True when the mode permits scanning (usages mode always; dependents mode only if the
        /// selected item's type can have dependents) and at least one item still has an incomplete
        /// relation set. Any() stops at the first such item, so the lazy iterator does not walk the
        /// whole list when an early item qualifies.
        /// </summary>
        public bool CanAnalyzeElementUsage
        {
            get
            {
#pragma warning disable CS8629 // Nullable value type may be null.

                return (LookRelatedUsages || CanSelectedPropertyHaveDependentsFlag) &&
                    GetInterseptedEntitiesWithIncompleteRelationCache().Any()
                    ;
#pragma warning restore CS8629 // Nullable value type may be null.

            }
        }
        #endregion

        #region IsSelectedElementRelationDetailSetComplete (get)

        /// <summary>
        /// Cloud entities count as complete without a set; for any other item a missing set counts
        /// as incomplete.
        /// </summary>
        public bool IsSelectedElementRelationDetailSetComplete
        {
            get
            {
                if (SelectedInterseptedElement is CloudEntity)
                    return true;

                return SelectedElementRelationDetailSet?.IsSetComplete ?? false;
            }
        }
        #endregion

        #region RelatedElements (DP)

        /// <summary>
        /// The filtered results for the selected item, written by ElementRelationSetRefreshed. Its
        /// change callback flattens it into RelatedElementsFlat.
        /// </summary>
        public ObservableCollection<RelationResult> RelatedElements
        {
            get { return (ObservableCollection<RelationResult>)GetValue(RelatedElementsProperty); }
            set
            {
                if (Object.Equals(RelatedElements, value))
                    return;

                SetValue(RelatedElementsProperty, value);
                RefreshProperty(nameof(HasRelatedElements));
                RefreshProperty(nameof(RelatedElementsCount));
                RefreshProperty(nameof(RelatedElements));
            }
        }
        public static readonly DependencyProperty RelatedElementsProperty =
            DependencyProperty.Register("RelatedElements", typeof(ObservableCollection<RelationResult>), typeof(RelatedElementListControl), new PropertyMetadata(null
                , new PropertyChangedCallback(RelatedElementsChanged)
                ));

        /// <summary>
        /// Unless SoapApplication.IsSecretModeOn is set, results are first narrowed by
        /// RelationDetail.filterForValidEntries into a new local collection; the stored
        /// RelatedElements value is not changed.
        /// </summary>
        private static void RelatedElementsChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                var relatedElements = e.NewValue as ObservableCollection<RelationResult>;
                if (relatedElements != null && !SoapApplication.IsSecretModeOn)
                {
                    relatedElements = new ObservableCollection<RelationResult>(
                        relatedElements.Where(x => RelationDetail.filterForValidEntries.Invoke(x.RelationDetail)));
                }

                // CreateFlatList receives null when there is no collection. A null flat list is
                // replaced by an empty collection, so RelatedElementsFlat is never set to null
                // from here.
                var flatList = RelationResult.CreateFlatList(relatedElements?.ToList());
                if (flatList != null)
                {
                    thisCtrl.RelatedElementsFlat = new ObservableCollection<GroupedFlatWrapper<RelationResult>>(flatList);
                }
                else
                {
                    thisCtrl.RelatedElementsFlat = new ObservableCollection<GroupedFlatWrapper<RelationResult>>();
                }
                // Reapplied after each refresh so the new rows are laid out without horizontal
                // scrolling.
                thisCtrl.TurnOffVirtualStackPanelHorizontalScrolling();
            }
        }
        #endregion

        #region DeveloperMode (DP)

        public bool DeveloperMode
        {
            get { return (bool)GetValue(DeveloperModeProperty); }
            set
            {
                if (DeveloperMode == value)
                    return;

                SetValue(DeveloperModeProperty, value);
                RefreshProperty(nameof(DeveloperMode));
            }
        }
        public static readonly DependencyProperty DeveloperModeProperty =
            DependencyProperty.Register("DeveloperMode", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(false
                ));
        #endregion

        #region IsRelatedElementBeingSearched (DP)

        /// <summary>
        /// Busy flag raised only for single-item scans, where no progress dialog is shown. It is
        /// cleared in the scan's finally block whatever the outcome.
        /// </summary>
        public bool IsRelatedElementBeingSearched
        {
            get { return (bool)GetValue(IsRelatedElementBeingSearchedProperty); }
            set
            {
                if (IsRelatedElementBeingSearched == value)
                    return;

                SetValue(IsRelatedElementBeingSearchedProperty, value);
                RefreshProperty(nameof(IsRelatedElementBeingSearched));
            }
        }
        public static readonly DependencyProperty IsRelatedElementBeingSearchedProperty =
            DependencyProperty.Register("IsRelatedElementBeingSearched", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(false
                ));
        #endregion

        #region ExpandedStateCaption (DP)

        public string ExpandedStateCaption
        {
            get { return (string)GetValue(ExpandedStateCaptionProperty); }
            set
            {
                if (String.Equals(ExpandedStateCaption, value))
                    return;

                SetValue(ExpandedStateCaptionProperty, value);
                RefreshProperty(nameof(ExpandedStateCaption));
            }
        }
        public static readonly DependencyProperty ExpandedStateCaptionProperty =
            DependencyProperty.Register("ExpandedStateCaption", typeof(string), typeof(RelatedElementListControl), new PropertyMetadata(string.Empty
                ));
        #endregion

        #region RevitDocument (DP)

        /// <summary>
        /// Passed into CreateElementInfo and every scanning call in this control, so the store keys
        /// and scans refer to this document.
        /// </summary>
        public Document RevitDocument
        {
            get { return (Document)GetValue(RevitDocumentProperty); }
            set
            {
                if (Object.Equals(RevitDocument, value))
                    return;

                SetValue(RevitDocumentProperty, value);
                RefreshProperty(nameof(RevitDocument));
            }
        }
        public static readonly DependencyProperty RevitDocumentProperty =
            DependencyProperty.Register("RevitDocument", typeof(Document), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region DocumentEntityManager (DP)

        /// <summary>
        /// Supplies the context whose GuardianPropertyManager is suspended during a scan and asked
        /// to check scanned items afterwards; the scanning calls also receive it.
        /// </summary>
        public DocumentEntityManagerBase DocumentEntityManager
        {
            get { return (DocumentEntityManagerBase)GetValue(DocumentEntityManagerProperty); }
            set
            {
                if (Object.Equals(DocumentEntityManager, value))
                    return;

                SetValue(DocumentEntityManagerProperty, value);
                RefreshProperty(nameof(DocumentEntityManager));
            }
        }
        public static readonly DependencyProperty DocumentEntityManagerProperty =
            DependencyProperty.Register("DocumentEntityManager", typeof(DocumentEntityManagerBase), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region LookRelatedInIncomingOnly (DP)

        /// <summary>
        /// Forwarded unchanged to the scanning calls; no branch in this control depends on it.
        /// </summary>
        public bool LookRelatedInIncomingOnly
        {
            get { return (bool)GetValue(LookRelatedInIncomingOnlyProperty); }
            set
            {
                if (LookRelatedInIncomingOnly == value)
                    return;

                SetValue(LookRelatedInIncomingOnlyProperty, value);
                RefreshProperty(nameof(LookRelatedInIncomingOnly));
            }
        }
        public static readonly DependencyProperty LookRelatedInIncomingOnlyProperty =
            DependencyProperty.Register("LookRelatedInIncomingOnly", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(false
                ));
        #endregion

        #region LookRelatedUsages (DP)

        /// <summary>
        /// Selects the mode: true reads consumer sets (where the item is used), false reads
        /// consumed sets (what it depends on). The default is usages mode, and the setter refreshes
        /// every derived property whose value depends on the mode.
        /// </summary>
        public bool LookRelatedUsages
        {
            get { return (bool)GetValue(LookRelatedUsagesProperty); }
            set
            {
                if (LookRelatedUsages == value)
                    return;

                SetValue(LookRelatedUsagesProperty, value);
                RefreshProperty(nameof(NoItemMessage));
                RefreshProperty(nameof(AnalyzeCaption));
                RefreshProperty(nameof(CanAnalyzeElementUsage));
                RefreshProperty(nameof(ShowAnalyzeButton));
                RefreshProperty(nameof(HasInterseptedElements));
                RefreshProperty(nameof(LookRelatedUsages));
            }
        }
        public static readonly DependencyProperty LookRelatedUsagesProperty =
            DependencyProperty.Register("LookRelatedUsages", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
                , new PropertyChangedCallback(LookRelatedUsagesChanged)));

        /// <summary>
        /// Covers mode changes made through bindings, which skip the setter's refresh list; only
        /// AnalyzeCaption is refreshed here.
        /// </summary>
        private static void LookRelatedUsagesChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as RelatedElementListControl)?.RefreshProperty("AnalyzeCaption");
        }
        #endregion

        #region SelectedInterseptedElement (DP)

        /// <summary>
        /// The item whose relations are shown. Every change, whether from this setter,
        /// LastSelectedEntity or InterseptedElementsChanged, reaches
        /// HandleSelectedInterseptedElementChanged through the callback.
        /// </summary>
        public IPropertyItem SelectedInterseptedElement
        {
            get { return (IPropertyItem)GetValue(SelectedInterseptedElementProperty); }
            set
            {
                if (Object.Equals(SelectedInterseptedElement, value))
                    return;

                SetValue(SelectedInterseptedElementProperty, value);
                RefreshProperty(nameof(CanSelectedPropertyHaveDependents));
                RefreshProperty(nameof(IsSelectedElementRelationDetailSetComplete));
                RefreshProperty(nameof(NoItemMessage));
                RefreshProperty(nameof(SelectedInterseptedElement));
            }
        }
        public static readonly DependencyProperty SelectedInterseptedElementProperty =
            DependencyProperty.Register("SelectedInterseptedElement", typeof(IPropertyItem), typeof(RelatedElementListControl)
                , new PropertyMetadata(null
                    , new PropertyChangedCallback(SelectedInterseptedElementChanged)));

        private static void SelectedInterseptedElementChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as RelatedElementListControl)
                ?.HandleSelectedInterseptedElementChanged();
        }
        #endregion

        #region RelatedElementMessage (DP)

        /// <summary>
        /// Written only by ElementRelationSetRefreshed: it holds the cannot-retrieve notice when
        /// the completed set is limited, and null otherwise.
        /// </summary>
        public string RelatedElementMessage
        {
            get { return (string)GetValue(RelatedElementMessageProperty); }
            set
            {
                if (String.Equals(RelatedElementMessage, value))
                    return;

                SetValue(RelatedElementMessageProperty, value);
                RefreshProperty(nameof(RelatedElementMessage));
            }
        }
        public static readonly DependencyProperty RelatedElementMessageProperty =
            DependencyProperty.Register("RelatedElementMessage", typeof(string), typeof(RelatedElementListControl)
                , new PropertyMetadata(null
                    ));
        #endregion

        #region ElementRelationStore (DP)

        /// <summary>
        /// Store of relation overviews keyed by RelatedElementInfo. Lookups read from it and the
        /// scanning calls receive it. After a scan the control rereads it rather than using the
        /// calls' return values.
        /// </summary>
        public ElementRelationInfoStore ElementRelationStore
        {
            get { return (ElementRelationInfoStore)GetValue(ElementRelationStoreProperty); }
            set
            {
                if (Object.Equals(ElementRelationStore, value))
                    return;

                SetValue(ElementRelationStoreProperty, value);
                RefreshProperty(nameof(ElementRelationStore));
            }
        }
        public static readonly DependencyProperty ElementRelationStoreProperty =
            DependencyProperty.Register("ElementRelationStore", typeof(ElementRelationInfoStore), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region ShowExpandButton (DP)

        public bool ShowExpandButton
        {
            get { return (bool)GetValue(ShowExpandButtonProperty); }
            set
            {
                if (ShowExpandButton == value)
                    return;

                SetValue(ShowExpandButtonProperty, value);
                RefreshProperty(nameof(IsExpandedAndShowExpandedButton));
                RefreshProperty(nameof(ShowExpandButton));
            }
        }
        public static readonly DependencyProperty ShowExpandButtonProperty =
            DependencyProperty.Register("ShowExpandButton", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
                , new PropertyChangedCallback(ShowExpandButtonChanged)));

        /// <summary>
        /// Hiding the button zeroes both columns. The widths for the visible case are set by
        /// CollapseButtonAlignmentChanged.
        /// </summary>
        private static void ShowExpandButtonChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                if (!thisCtrl.ShowExpandButton)
                {
                    thisCtrl.leftColumn.Width = new GridLength(0);
                    thisCtrl.rightColumn.Width = new GridLength(0);
                }
            }
        }
        #endregion

        #region ShowInProjectCommand (DP)

        public ICommand ShowInProjectCommand
        {
            get { return (ICommand)GetValue(ShowInProjectCommandProperty); }
            set
            {
                if (Object.Equals(ShowInProjectCommand, value))
                    return;

                SetValue(ShowInProjectCommandProperty, value);
                RefreshProperty(nameof(ShowInProjectCommand));
            }
        }
        public static readonly DependencyProperty ShowInProjectCommandProperty =
            DependencyProperty.Register("ShowInProjectCommand", typeof(ICommand), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region ExportUsageCommand (DP)

        public ICommand ExportUsageCommand
        {
            get { return (ICommand)GetValue(ExportUsageCommandProperty); }
            set
            {
                if (Object.Equals(ExportUsageCommand, value))
                    return;

                SetValue(ExportUsageCommandProperty, value);
                RefreshProperty(nameof(ExportUsageCommand));
            }
        }
        public static readonly DependencyProperty ExportUsageCommandProperty =
            DependencyProperty.Register("ExportUsageCommand", typeof(ICommand), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region AnalyzeCommand (DP)

        /// <summary>
        /// Holds the constructor's ActionRelayCommand unless it is replaced.
        /// InvalidateRequerySuggested is only called when the value is an ActionRelayCommand.
        /// </summary>
        public ICommand AnalyzeCommand
        {
            get { return (ICommand)GetValue(AnalyzeCommandProperty); }
            set
            {
                if (Object.Equals(AnalyzeCommand, value))
                    return;

                SetValue(AnalyzeCommandProperty, value);
                RefreshProperty(nameof(AnalyzeCommand));
            }
        }
        public static readonly DependencyProperty AnalyzeCommandProperty =
            DependencyProperty.Register("AnalyzeCommand", typeof(ICommand), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region SelectedElementRelationDetailSet (DP)

        /// <summary>
        /// Written by HandleSelectedInterseptedElementChanged; its change callback rebuilds
        /// RelatedElements. The callback runs only when the reference changes, so reassigning the
        /// same set object does not rebuild. For that reason scans and usage-count changes call
        /// ElementRelationSetRefreshed directly.
        /// </summary>
        public RelationDetailSet SelectedElementRelationDetailSet
        {
            get { return (RelationDetailSet)GetValue(SelectedElementRelationDetailSetProperty); }
            set
            {
                if (Object.Equals(SelectedElementRelationDetailSet, value))
                    return;

                SetValue(SelectedElementRelationDetailSetProperty, value);
                RefreshProperty(nameof(IsSelectedElementRelationDetailSetComplete));
                RefreshProperty(nameof(NoItemMessage));
                RefreshProperty(nameof(SelectedElementRelationDetailSet));
            }
        }
        public static readonly DependencyProperty SelectedElementRelationDetailSetProperty =
            DependencyProperty.Register("SelectedElementRelationDetailSet", typeof(RelationDetailSet), typeof(RelatedElementListControl)
                , new PropertyMetadata(null
                , new PropertyChangedCallback(SelectedElementRelationDetailSetChanged)));

        private static void SelectedElementRelationDetailSetChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                thisCtrl.ElementRelationSetRefreshed();
            }
        }
        #endregion

        #region ElementRelationSetRefreshed

        /// <summary>
        /// Turns the selected set into RelatedElements. Only complete sets produce results; an
        /// incomplete or missing set yields null, which the RelatedElements callback turns into an
        /// empty flat list. In both modes, relations whose RelationDetail.IsApplied is false are
        /// dropped.
        /// </summary>
        private void ElementRelationSetRefreshed()
        {
            RelationDetailSet relationSet = SelectedElementRelationDetailSet;
            ObservableCollection<RelationResult>? relatedElements = null;

            if (relationSet != null && relationSet.IsSetComplete)
            {
                // Usages mode keeps one result per related element: results with an equal
                // RelatedElementInfo collapse into the first one encountered.
                if (LookRelatedUsages)
                {
                    relatedElements = new ObservableCollection<RelationResult>(
                        relationSet.RelationResultList?.Where(x => x.RelationDetail.IsApplied)
                        ?.DistinctBy(x => x.RelatedElementInfo));
                }
                else
                {
                    // Dependents mode keeps results that point to a cloud object, or to a Revit
                    // object with a valid DerivedId. A missing Revit object falls back to
                    // InvalidElementId and is dropped.
                    relatedElements = new ObservableCollection<RelationResult>(
                        relationSet.RelationResultList?.Where(x => x.RelationDetail.IsApplied)
                        ?.Where(x => x.RelatedElementInfo.CloudObject != null
                            || (x.RelatedElementInfo.RevitObject?.DerivedId ?? ElementId.InvalidElementId) != ElementId.InvalidElementId));
                }

                // IsSetLimited shows the cannot-retrieve notice next to whatever results were
                // kept; otherwise any earlier notice is cleared.
                if (relationSet.IsSetLimited)
                    SetValue(RelatedElementMessageProperty, Properties.Resources.RelatedElementListControl_CannotRetrieveUsage);
                else
                    SetValue(RelatedElementMessageProperty, null);
            }
            else
            {
                SetValue(RelatedElementMessageProperty, null);
            }

            // SetValue skips the RelatedElements setter and its refreshes. The callback's new
            // RelatedElementsFlat assignment refreshes HasRelatedElements and RelatedElementsCount
            // instead, and the remaining dependents are refreshed below.
            SetValue(RelatedElementsProperty, relatedElements);
            RefreshProperty(nameof(NoItemMessage));
            RefreshProperty(nameof(CanAnalyzeElementUsage));
            RefreshProperty(nameof(ShowAnalyzeButton));
        }
        #endregion

        #region ShowBottomToolbar (DP)

        public bool ShowBottomToolbar
        {
            get { return (bool)GetValue(ShowBottomToolbarProperty); }
            set
            {
                if (ShowBottomToolbar == value)
                    return;

                SetValue(ShowBottomToolbarProperty, value);
                RefreshProperty(nameof(ShowBottomToolbar));
            }
        }
        public static readonly DependencyProperty ShowBottomToolbarProperty =
            DependencyProperty.Register("ShowBottomToolbar", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
            )
        );
        #endregion

        #region ShowAnalyzeButtonAlways (DP)

        /// <summary>
        /// With the default true, the analyze button is shown even when nothing can be analyzed.
        /// </summary>
        public bool ShowAnalyzeButtonAlways
        {
            get { return (bool)GetValue(ShowAnalyzeButtonAlwaysProperty); }
            set
            {
                if (ShowAnalyzeButtonAlways == value)
                    return;

                SetValue(ShowAnalyzeButtonAlwaysProperty, value);
                RefreshProperty(nameof(ShowAnalyzeButton));
                RefreshProperty(nameof(ShowAnalyzeButtonAlways));
            }
        }
        public static readonly DependencyProperty ShowAnalyzeButtonAlwaysProperty =
            DependencyProperty.Register("ShowAnalyzeButtonAlways", typeof(bool), typeof(RelatedElementListControl), new PropertyMetadata(true
                , new PropertyChangedCallback(ShowAnalyzeButtonAlwaysChanged)
                ));

        private static void ShowAnalyzeButtonAlwaysChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is RelatedElementListControl thisCtrl)
            {
                thisCtrl.RefreshProperty("ShowAnalyzeButton");
            }
        }
        #endregion

        #region ShowAnalyzeButton (get)

        /// <summary>
        /// Example: ShowAnalyzeButtonAlways false and every item complete gives false, which hides
        /// the button.
        /// </summary>
        public bool ShowAnalyzeButton
        {
            get
            {
                return CanAnalyzeElementUsage || ShowAnalyzeButtonAlways;
            }
        }
        #endregion

        #region IsExpandedAndShowExpandedButton (get)

        public bool IsExpandedAndShowExpandedButton
        {
            get
            {
                return IsExpanded && ShowExpandButton;
            }
        }
        #endregion

        #endregion

        #region AnalyzeAllInterseptedElements

        /// <summary>
        /// Entry point for the command and the button. Awaiting with ConfigureAwait(true) keeps the
        /// continuation on the UI thread, where the control's properties are touched.
        /// </summary>
        public async void CheckUsageForAllInterseptedElements()
        {
            await AnalyzeAllInterseptedElementsAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Snapshot written in InterseptedElementsChanged when the item list is replaced; it does
        /// not follow later scans.
        /// </summary>
        bool hasInterseptedEntitiesWithIncompleteRelationCache;
        private bool HasInterseptedEntitiesWithIncompleteRelationCache
        {
            get { return hasInterseptedEntitiesWithIncompleteRelationCache; }
            set
            {
                if (hasInterseptedEntitiesWithIncompleteRelationCache == value)
                    return;

                hasInterseptedEntitiesWithIncompleteRelationCache = value;
                RefreshProperty(nameof(HasInterseptedEntitiesWithIncompleteRelationCache));
            }
        }
        /// <summary>
        /// Lazily yields the items that can be scanned in the current mode and whose relation set
        /// exists but is not complete. Items with no overview or no set in the store are skipped,
        /// so an item that was never looked up is not counted. Each enumeration rereads the store,
        /// so the results change after a scan.
        /// </summary>
        private IEnumerable<IPropertyItem?> GetInterseptedEntitiesWithIncompleteRelationCache()
        {
            if (InterseptedElements != null)
            {
                foreach (var propertyItem in InterseptedElements)
                {
                    // Together the two nested conditions mean that usages mode checks only
                    // IsScannableForUsage and dependents mode checks only
                    // IsScannableForDependents.
                    if (LookRelatedUsages == false || propertyItem.IsScannableForUsage)
                    {
#pragma warning disable CS8629 // Nullable value type may be null.

                        if (LookRelatedUsages == true || propertyItem.IsScannableForDependents)
#pragma warning restore CS8629 // Nullable value type may be null.

                        {
                            RelatedElementInfo? elementInfo = CreateElementInfo(propertyItem);
                            RelationOverview relationOverview = ElementRelationStore?.GetRelationOverview(elementInfo);
                            RelationDetailSet? relationSet;
                            // Usages mode reads the consumer set and dependents mode the consumed
                            // set. HandleSelectedInterseptedElementChanged makes the same choice,
                            // so both see the same set for an item.
                            if (LookRelatedUsages)
                                relationSet = relationOverview?.ConsumerSet_INTEGRATED;
                            else
                                relationSet = relationOverview?.ConsumedSet_INTEGRATED;

                            if (relationSet != null)
                            {
                                if (!relationSet.IsSetComplete)
                                {
                                    yield return propertyItem;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the store key for an item. Cloud properties are keyed by the cloud property
        /// together with its type and name; everything else is keyed by its element or category id.
        /// A null entity reaches the second branch and passes a null id.
        /// </summary>
        RelatedElementInfo? CreateElementInfo(IPropertyItem? entity)
        {
            if (entity != null && entity.IsCloudProperty)
            {
                return RelatedElementInfo.Create(RevitDocument, entity.GetCloudProperty(), true, entity.PropertyType, entity.Name, true);
            }
            return RelatedElementInfo.Create(RevitDocument, entity?.GetElementOrCategoryId(), true, null, null, true);
        }
        /// <summary>
        /// Nearest Window ancestor of the control, used as owner for the progress dialog and the
        /// scanning calls.
        /// </summary>
        private Window? GetHostWindow()
        {
            return UIUtils.FindParentOfType<Window>(this);
        }
        /// <summary>
        /// Blocks or restores input on the host window during a scan, but only when that window
        /// implements IPropertyExplorerView; other hosts stay interactive.
        /// </summary>
        void SetFormHitVisibility(bool visible)
        {
            if (UIUtils.FindParentOfType<Window>(this) is IPropertyExplorerView window)
            {
                window.SetFormHitVisibility(visible);
            }
        }
        /// <summary>
        /// Scans every pending item and then refreshes the display. Order matters: input is blocked
        /// and rename reassessment suspended before any work, the user-choice step runs, one batch
        /// call covers all element ids, and then each item is processed in turn. The finally block
        /// reports the result, ends the suspension and restores input. Only after that are the
        /// hard-used checks run and the selected item's relations reread from the store.
        /// </summary>
        async Task AnalyzeAllInterseptedElementsAsync()
        {
            ProgressViewHelper? progress = null;
            var isProgressbarCancelled = false;

            // ToList evaluates the lazy iterator once, before scanning changes the store. The same
            // list drives the progress count, the scanning and the hard-used checks.
            var propertyItems = GetInterseptedEntitiesWithIncompleteRelationCache().ToList();
            int totalProgress = propertyItems.Count();
            // Example: 3 pending items show a dialog counting 1 to 3, and a single item shows the
            // busy flag instead. Zero items still pass through the user-choice step and the
            // post-scan checks.
            bool useProgressbar = totalProgress > 1;
            int currentProgress = 0;
            PropertyExplorerContext? propertyExplorerContext = DocumentEntityManager?.Context;
            // Records whether this call began the suspension, so the finally block ends only a
            // suspension it started.
            bool suspentionStarted = false;

            try
            {
                SetFormHitVisibility(false);
                suspentionStarted = propertyExplorerContext?.GuardianPropertyManager?.BeginSuspension_ReassessRenameCandidates() ?? false;

                // The ids are taken in the same order as propertyItems.
                List<ElementId> elementIds = propertyItems.Select(x => x.GetElementOrCategoryId()).ToList();

                // A false answer from the user-choice step counts as cancellation: no scan runs,
                // and the finally block reports the process as cancelled.
                isProgressbarCancelled = !RevitKBManager.GetUserChoiceFor_ConsumerElements_deleteForScope_set_processInGroup(RevitDocument, ElementRelationStore, elementIds);

                if (!isProgressbarCancelled)
                {
                    if (useProgressbar)
                    {
                        // The cancel callback marks the run as cancelled for the finally block and
                        // returns true. The loop polls IsCancelledByUser before each item, so work
                        // stops between items.
                        progress = ProgressViewHelper.SetupNewProgressDialog(GetHostWindow(), "Guardian", "", 100,
                            () =>
                            {
                                isProgressbarCancelled = true;
                                return true;
                            }
                            , canCancel: true);
                    }
                    else
                    {
                        // DoEvents lets the UI draw the busy state before the synchronous scanning
                        // below holds the thread.
                        IsRelatedElementBeingSearched = true;
                        SoapCommonUtils.DoEvents();
                    }

                    try
                    {
                        progress.SetProgress(Properties.Resources.Scanning_selected_properties, value: 0, maxValue: totalProgress);
                        // Batch pass over all ids with the progress dialog. Its out result is
                        // discarded because results are read back from ElementRelationStore
                        // afterwards.
                        RevitKBManager.GetConsumerElements_deleteForScope_set_processInGroup(RevitDocument, true, DocumentEntityManager, ElementRelationStore, LookRelatedInIncomingOnly, elementIds, out _, progress, false, GetHostWindow());

                        foreach (var item in propertyItems)
                        {
                            // The counter is pre-incremented, so the first item shows 1 of
                            // totalProgress and the last shows totalProgress of totalProgress.
                            progress.SetProgress(Properties.Resources.Scanning_selected_properties, item.Caption, ++currentProgress, totalProgress);

                            if (progress?.IsCancelledByUser() == true)
                            {
                                progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
                                break;
                            }

                            // Cloud properties go through asynchronous CloudKBManager calls
                            // awaited on the UI thread, and Revit items through synchronous
                            // ProjectCleanupViewModel calls. Usages mode fetches consumers and
                            // dependents mode fetches consumed elements.
                            if (item != null)
                            {
                                if (LookRelatedUsages)
                                {
                                    if (item.IsCloudProperty)
                                        await CloudKBManager.GetConsumerCloudPropertiesSetAsync(item.GetCloudProperty(), ElementRelationStore).ConfigureAwait(true);
                                    else
                                        ProjectCleanupViewModel.RevealConsumerElements_set(RevitDocument, item, DocumentEntityManager, ElementRelationStore, LookRelatedInIncomingOnly, out _, GetHostWindow());
                                }
                                else
                                {
                                    if (item.IsCloudProperty)
                                        await CloudKBManager.GetConsumedCloudPropertiesSetAsync(item.GetCloudProperty(), ElementRelationStore).ConfigureAwait(true);
                                    else
                                        ProjectCleanupViewModel.RevealConsumedElements_set(RevitDocument, item, DocumentEntityManager, ElementRelationStore, LookRelatedInIncomingOnly);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is shown in a dialog and not rethrown, which ends the loop;
                        // the finally block and the refresh after it still run.
                        ex.ShowGuardianExceptionDialog(RevitDocument);
                    }
                }
            }
            finally
            {
                // Marks the dialog as finished or cancelled according to the flag, which covers
                // both a declined user choice and the dialog's cancel button.
                if (!isProgressbarCancelled)
                    progress?.ProgressViewModel?.SetProcessSuccessFullyFinished();
                else
                    progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();

                if (suspentionStarted)
                    propertyExplorerContext?.GuardianPropertyManager?.EndSuspension_ReassessRenameCandidates();

                IsRelatedElementBeingSearched = false;
                SetFormHitVisibility(true);
            }

            // For each external family item that is not itself a family symbol, its dependencies
            // that are IPropertyItem are also passed to the hard-used check.
            foreach (var propertyItem in propertyItems)
            {
                if (propertyItem.PropertyType == PropertyType.ExternalFamily && propertyItem.UPI != null && !propertyItem.UPI.IsFamilySymbol)
                {
                    var consumersFamilySymbols = propertyItem.Dependencies.Select(x => x as IPropertyItem).WhereNN().ToList();
                    if (consumersFamilySymbols != null && consumersFamilySymbols.Any())
                        DocumentEntityManager.Context.GuardianPropertyManager.CheckScannedItemsForHardUsed(consumersFamilySymbols);
                }
            }
            // Then all scanned items are checked together.
            DocumentEntityManager.Context.GuardianPropertyManager.CheckScannedItemsForHardUsed(propertyItems);

            // Reloads the selected item's set from the updated store, then rebuilds
            // RelatedElements explicitly, because the set reference may be unchanged and would
            // then not fire its callback.
            HandleSelectedInterseptedElementChanged();

            ElementRelationSetRefreshed();

            // Brings the host window back to the front after the dialogs, only when it is loaded
            // and visible; errors from Show or Activate are ignored.
            var window = Window.GetWindow(this);
            if (window != null)
            {
                if (window.IsLoaded && window.IsVisible)
                {
                    try
                    {
                        window?.Show();
                        window?.Activate();
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        #region HandleSelectedInterseptedElementChanged
        /// <summary>
        /// Chooses the relation set to show for the new selection, refreshes the dependents flag
        /// and the command state, and moves the usage-count subscription to the new item. When
        /// CreateElementInfo returns null, the previous set stays in place.
        /// </summary>
        void HandleSelectedInterseptedElementChanged()
        {
            //! Update SelectedElementRelationDetailSet Start

            if (SelectedInterseptedElement != null)
            {
                // In usages mode, an external family whose UPI type is a Revit Family gets a set
                // merged from its family symbols' consumer sets instead of a lookup of the family
                // itself.
                if (LookRelatedUsages && SelectedInterseptedElement.PropertyType == PropertyType.ExternalFamily && SelectedInterseptedElement?.UPI?.Type?.Is(typeof(Autodesk.Revit.DB.Family)) == true)
                {
                    SelectedElementRelationDetailSet = GetOrAggreateConsumerSet(RevitDocument, SelectedInterseptedElement, ElementRelationStore);
                }
                else
                {
                    var elementInfo = CreateElementInfo(SelectedInterseptedElement);
                    if (elementInfo != null)
                    {
                        var relationOverview = ElementRelationStore?.GetRelationOverview(elementInfo);
                        if (LookRelatedUsages)
                            SelectedElementRelationDetailSet = relationOverview?.ConsumerSet_INTEGRATED;
                        else
                            SelectedElementRelationDetailSet = relationOverview?.ConsumedSet_INTEGRATED;

                    }
                }
            }
            else
            {
                // Clearing the set fires its callback, which empties RelatedElements.
                SelectedElementRelationDetailSet = null;
            }

            //! Update SelectedElementRelationDetailSet End

            CanSelectedPropertyHaveDependentsFlag = CanSelectedPropertyHaveDependents;
            // The setter already raises this name when the value changes; this extra call raises
            // it even when the value stayed the same.
            RefreshProperty(nameof(CanSelectedPropertyHaveDependentsFlag));

            (AnalyzeCommand as ActionRelayCommand)?.InvalidateRequerySuggested();

            // Subscribes to the new item's PropertyChanged; a null selection only removes the
            // previous subscription.
            RegisterPropertyChangedEventForNewlySelectedItem(SelectedInterseptedElement);
        }
        #endregion

        #region GetOrAggreateConsumerSet (KB-Mapping)
        /// <summary>
        /// Collects the consumer set of each dependency that is a family symbol and merges them
        /// with RelationDetailSet.Union. Dependencies that are not IPropertyItem, or are not family
        /// symbols, are skipped. Each set is added through AddSafeUnique, and element infos come
        /// from CreateElementInfo.
        /// </summary>
        public RelationDetailSet? GetOrAggreateConsumerSet(Document? revitDocument, IPropertyItem? propertyItem, ElementRelationInfoStore? elementRelationInfoStore)
        {
            List<RelationDetailSet> consumersConsumerSet = [];

            foreach (IPropertyItem? propertyConsumer in propertyItem.Dependencies.Select(x => x as IPropertyItem))
            {
                if (propertyConsumer?.UPI?.IsFamilySymbol == true)
                {
                    RelatedElementInfo? elementInfo = CreateElementInfo(propertyConsumer);
                    if (elementInfo != null)
                    {
                        RelationDetailSet? relationSet = elementRelationInfoStore?.GetRelationOverview(elementInfo)?.ConsumerSet_INTEGRATED;
                        consumersConsumerSet.AddSafeUnique(relationSet);
                    }
                }
            }

            return RelationDetailSet.Union(consumersConsumerSet);
        }
        #endregion

        #region RegisterPropertyChangedEventForNewlySelectedItem
        /// <summary>
        /// Keeps at most one subscription: handlers on previously registered items are removed
        /// first, so an earlier selection can no longer trigger refreshes.
        /// </summary>
        void RegisterPropertyChangedEventForNewlySelectedItem(INotifyPropertyChanged? propertyItem)
        {
            RegisteredPropertyItems.ForEach(x => x.PropertyChanged -= SelectedInterseptedElement_PropertyChanged);
            RegisteredPropertyItems.Clear();

            if (propertyItem != null)
            {
                propertyItem.PropertyChanged += SelectedInterseptedElement_PropertyChanged;
                RegisteredPropertyItems.Add(propertyItem);
            }
        }

        /// <summary>
        /// Only PropertyUsageCount changes matter. The rebuild is queued with InvokeAsync so it
        /// runs on the UI dispatcher after the current notification returns; with no dispatcher
        /// nothing is queued.
        /// </summary>
        private void SelectedInterseptedElement_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName?.Equals("PropertyUsageCount") == true)
            {
                UIUtils.UIDispatcher?.InvokeAsync(() => ElementRelationSetRefreshed());
            }
        }

        List<INotifyPropertyChanged> registeredPropertyItems = [];
        private List<INotifyPropertyChanged> RegisteredPropertyItems
        {
            get { return registeredPropertyItems; }
            set
            {
                if (Object.Equals(registeredPropertyItems, value))
                    return;

                registeredPropertyItems = value;
                RefreshProperty(nameof(RegisteredPropertyItems));
            }
        }
        #endregion

        #region InterseptedElementsChanged
        /// <summary>
        /// Runs when a new item list is assigned. The selection goes to LastSelectedEntity if it is
        /// set, otherwise to the first item, otherwise to null; writing the property fires its
        /// callback and reloads the relation set. Example: a new list [A, B] with
        /// LastSelectedEntity null selects A. The pending-scan snapshot and all list-dependent
        /// properties are refreshed afterwards, and the analyze command is asked to requery.
        /// </summary>
        void InterseptedElementsChanged()
        {
            SetValue(SelectedInterseptedElementProperty
                , LastSelectedEntity
                ?? InterseptedElements?.FirstOrDefault());

            HasInterseptedEntitiesWithIncompleteRelationCache = GetInterseptedEntitiesWithIncompleteRelationCache()?.Any() == true;
            RefreshProperty(nameof(HasInterseptedEntitiesWithIncompleteRelationCache));
            RefreshProperty(nameof(CollapsedStateCaption));
            RefreshProperty(nameof(HasInterseptedElements));
            RefreshProperty(nameof(HasRelatedElements));
            RefreshProperty(nameof(RelatedElementsCount));
            RefreshProperty(nameof(SelectedInterseptedElement));
            RefreshProperty(nameof(CanAnalyzeElementUsage));
            RefreshProperty(nameof(ShowAnalyzeButton));

            (AnalyzeCommand as ActionRelayCommand)?.InvalidateRequerySuggested();
        }

        /// <summary>
        /// True when at least one item can be scanned in the current mode. An empty or null list
        /// gives false. Example: in dependents mode, a list whose items only have
        /// IsScannableForUsage gives false.
        /// </summary>
        public bool HasInterseptedElements
        {
            get
            {
                return InterseptedElements?.Any(x => (LookRelatedUsages && x.IsScannableForUsage)
                || (LookRelatedUsages == false && x.IsScannableForDependents)) == true;
            }
        }
        /// <summary>
        /// Count() on a collection uses its Count property, so nothing is enumerated. A null list
        /// gives false here and 0 in RelatedElementsCount.
        /// </summary>
        public bool HasRelatedElements
        {
            get
            {
                return RelatedElements?.Count() > 0;
            }
        }
        public int RelatedElementsCount
        {
            get
            {
                return RelatedElements?.Count() ?? 0;
            }
        }
        #endregion

        #region CollapsedStateCaption (DP)

        /// <summary>
        /// The value is set from outside. The control only raises refresh notifications for it when
        /// messages or lists change.
        /// </summary>
        public string CollapsedStateCaption
        {
            get { return (string)GetValue(CollapsedStateCaptionProperty); }
            set
            {
                if (String.Equals(CollapsedStateCaption, value))
                    return;

                SetValue(CollapsedStateCaptionProperty, value);
                RefreshProperty(nameof(CollapsedStateCaption));
            }
        }
        public static readonly DependencyProperty CollapsedStateCaptionProperty =
            DependencyProperty.Register("CollapsedStateCaption", typeof(string), typeof(RelatedElementListControl), new PropertyMetadata(null
                ));
        #endregion

        #region RelatedElementListView2 (ViewModelish)
        ObservableCollection<GroupedFlatWrapper<RelationResult>> _relatedElementsFlat;
        /// <summary>
        /// Flattened rows for the list box. Assigning a new collection also rebuilds
        /// RelatedElementsFlat_DataOnly and refreshes the count and caption bindings.
        /// </summary>
        public ObservableCollection<GroupedFlatWrapper<RelationResult>> RelatedElementsFlat
        {
            get
            {
                return _relatedElementsFlat;
            }
            set
            {
                if (Object.Equals(_relatedElementsFlat, value))
                    return;

                _relatedElementsFlat = value;
                RefreshProperty(nameof(RelatedElementsFlat));
                // Rows whose Data is null are left out of the data-only list but stay in the full
                // flat list. When the new value is null, the data-only list keeps its old
                // contents.
                var temp = _relatedElementsFlat?.Where(x => x.Data != null)?.ToList();
                if (temp != null)
                {
                    RelatedElementsFlat_DataOnly = new ObservableCollection<GroupedFlatWrapper<RelationResult>>(temp);
                }
                HandleRelatedElemenets();
            }
        }

        /// <summary>
        /// The panel exists only after the list box has generated it, so the lookup can return null
        /// early on; the step is then skipped until the next refresh or scroll change.
        /// </summary>
        private void TurnOffVirtualStackPanelHorizontalScrolling()
        {
            var virtualStackPanel = listbox.FindVisualChild<VirtualizingStackPanel>();
            if (virtualStackPanel != null)
                virtualStackPanel.CanHorizontallyScroll = false;
        }

        ObservableCollection<GroupedFlatWrapper<RelationResult>> relatedElementsFlat_DataOnly;
        public ObservableCollection<GroupedFlatWrapper<RelationResult>> RelatedElementsFlat_DataOnly
        {
            get
            {
                return relatedElementsFlat_DataOnly;
            }
            set
            {
                if (Object.Equals(relatedElementsFlat_DataOnly, value))
                    return;

                relatedElementsFlat_DataOnly = value;
                RefreshProperty(nameof(RelatedElementsFlat_DataOnly));
            }
        }

        /// <summary>
        /// Called from the RelatedElementsFlat setter, so every flattening also updates the count
        /// and caption bindings.
        /// </summary>
        private void HandleRelatedElemenets()
        {
            RefreshProperty(nameof(RelatedElementsFlat));
            RefreshProperty(nameof(HasRelatedElements));
            RefreshProperty(nameof(RelatedElementsCount));
            RefreshProperty(nameof(CollapsedStateCaption));

        }
        #endregion

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            Expand();
        }

        /// <summary>
        /// Writes the dependency property directly, skipping the setter's equality check, so
        /// ExpandCollapseStateChanged is raised even when the control was already expanded. The
        /// IsExpanded change callback still refreshes IsExpandedAndShowExpandedButton whenever the
        /// value actually changes.
        /// </summary>
        public void Expand()
        {
            var oldValue = GetValue(IsExpandedProperty);
            SetValue(IsExpandedProperty, true);
            ExpandCollapseStateChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<Object>(oldValue, true));
        }

        /// <summary>
        /// Width, in device-independent units, given to whichever grid column holds the collapse
        /// button.
        /// </summary>
        const double COLLAPSE_BUTTON_WIDTH = 20;
        public const int COLLAPSE_ANIMATION_DURATION = 20;

        private void CollapseButton_Click(object sender, RoutedEventArgs e)
        {
            Collapse();
        }
        /// <summary>
        /// Same steps as Expand with false: it raises ExpandCollapseStateChanged with the previous
        /// value even when the control is already collapsed.
        /// </summary>
        public void Collapse()
        {
            var oldValue = GetValue(IsExpandedProperty);
            SetValue(IsExpandedProperty, false);
            ExpandCollapseStateChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<Object>(oldValue, false));
        }

        /// <summary>
        /// Starts the same scan as the default AnalyzeCommand.
        /// </summary>
        private void AnalyzeButton_Click(object sender, RoutedEventArgs e)
        {
            CheckUsageForAllInterseptedElements();
        }

        private void ShowInProjectButton_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Reapplied on every scroll change, which also covers a panel that did not yet exist at
        /// the last refresh.
        /// </summary>
        private void listbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            TurnOffVirtualStackPanelHorizontalScrolling();
        }
    }
}
