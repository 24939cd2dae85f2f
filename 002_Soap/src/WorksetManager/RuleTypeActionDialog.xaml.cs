using Soap.MVVM;
using System.Windows;
using Soap.Mapping;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Interaction logic for RuleTypeActionDialog.xaml
    /// </summary>
    public partial class RuleTypeActionDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuleTypeActionDialog"/> class.
        /// </summary>
        public RuleTypeActionDialog(Window parentWindow, bool isCategoryConditionAdded)
        {
            InitializeComponent();

            if (parentWindow is null)
                RevitParentWindow.SetRevitAsParent(this);
            else
                Owner = parentWindow;

            Loaded += RuleTypeActionDialog_Loaded;
            Closing += RuleTypeActionDialog_Closing;

            // The flag is inverted: when a category condition already exists the Category button
            // is disabled, so a rule gets at most one category condition.
            IsCategoryConiditionAdded = !isCategoryConditionAdded;
        }

        #region Public Properties

        /// <summary>
        /// Condition is Category.
        /// </summary>
        public bool IsCategoryConiditionAdded { get; set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        ///     When the window is loaded.
        /// </summary>
        private void RuleTypeActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);

            Loaded -= RuleTypeActionDialog_Loaded;

            // Moves focus onto the first enabled option button, so keyboard users can choose
            // without clicking.
            MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }

        /// <summary>
        ///     When the window is closing.
        /// </summary>
        private void RuleTypeActionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Loaded -= RuleTypeActionDialog_Loaded;
            Closing -= RuleTypeActionDialog_Closing;
        }

        /// <summary>
        /// Selected condition type.
        /// </summary>
        public ConditionType SelectedConditionType { get; set; }

        /// <summary>
        /// When the user clicks on the parameter option button.
        /// </summary>
        private void ParameterOptionButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedConditionType = ConditionType.Parameter;

            Close();
        }

        /// <summary>
        /// When the user clicks on the category option button.
        /// </summary>
        private void CatrgoryOptionButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedConditionType = ConditionType.Category;

            Close();
        }

        /// <summary>
        /// When the user clicks on the file name option button.
        /// </summary>
        private void FileNameOptionButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedConditionType = ConditionType.FileName;

            Close();
        }

        /// <summary>
        /// When the user clicks on the family option button.
        /// </summary>
        private void FamilyOptionButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedConditionType = ConditionType.Family;

            Close();
        }

        /// <summary>
        /// When the user clicks on the familty type option button.
        /// </summary>
        private void FamilyTypeOptionButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedConditionType = ConditionType.FamilyType;

            Close();
        }

        #endregion Private Methods
    }
}
