/*
 * Modal window that shows one load suggestion. On its first Loaded event it shifts its position by
 * InitialPositionOffset. It also forwards tree interaction to the bound SuggestionViewModel: tree
 * selection is copied into a duplicate-entities suggestion, a double-click runs that suggestion's
 * mapping command, and a change of tree source asks the view model to expand the content view.
 */
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using Soap.Windows;
using System;
using System.Windows;
using System.Windows.Input;


namespace Soap.LoadIntersepter.Suggestions
{
    /// <summary>
    /// Interaction logic for SuggestionView.xaml
    /// </summary>
    public partial class SuggestionView : SoapWindow
    {
        /// <summary>
        /// Pixels added to both Top and Left once, when the window loads; 30 shifts it 30 down and
        /// 30 right of where it opened.
        /// </summary>
        public int InitialPositionOffset { get; set; }

        public SuggestionView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
            this.Loaded += SuggestionView_Loaded;

            // The window centres on its owner only when WindowSizeLocationExists reports no stored
            // placement.
            if (!this.WindowSizeLocationExists())
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }



        private SuggestionViewModel ViewModel => DataContext as SuggestionViewModel;

        private void ContentControl_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only duplicate-entities suggestions react to a double-click, and only when their
            // mapping command exists and can execute.
            if (ViewModel.SuggestionInfo is SuggestionMapDuplicateEntities suggestion)
            {
                var mappingCommand = suggestion.MappingCommand;
                if (mappingCommand != null && mappingCommand.CanExecute(null))
                    mappingCommand.Execute(null);
            }

        }

        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel?.SuggestionInfo is SuggestionMapDuplicateEntities suggestion)
            {
               // Falls back to an empty collection when the tree has no selection handler, so this
               // assignment never stores null.
               suggestion.SelectedElements = usedBranchTreeControl.SelectionHandler?.SelectedList ?? new RangeObservableCollection<VisualHierarchy.PropertyHierarchyItem>();
            }
        }

        private void SuggestionView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once in WPF, and unsubscribing keeps the offset from being
            // added again.
            this.Loaded -= SuggestionView_Loaded;
            Top += InitialPositionOffset;
            Left += InitialPositionOffset; 
        }

        private void TreeControl_TreeviewItemSourceChanged(object sender, EventArgs e)
        {
            // A new tree source triggers an expansion, which the view model dispatches
            // asynchronously.
            ViewModel?.InvokeExpandContentView();
        }
    }
}
