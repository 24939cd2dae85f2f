/*
 * Keeps a multi-choice dropdown in sync with whichever of four condition types is bound as its
 * DataContext. On load, the options named in the condition's Values are ticked, and the summary
 * text and tooltip are refreshed. When the dropdown closes, the summary is refreshed again and the
 * editable combo box is reset. Each handler tries the four types in a fixed order, and only the
 * first match is acted on.
 */
using Soap.CustomControls;
using MelreNix.NestedCondition.Condition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.NestedCondition.CustomControls
{
    public partial class DropdownConditionControl : UserControl
    {
        public DropdownConditionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler refreshes the bound condition's summary from the options now ticked. It then
        /// resets the combo box so that no typed text or selection is left over after closing.
        /// </summary>
        private void editableComboBox_DropDownClosed(object sender, System.EventArgs e)
        {
            // An as cast gives null when the type does not match. If the DataContext is none of
            // the four types, every branch is skipped and the handler does nothing.
            var multiChoiceFixedList = this.DataContext as MultiChoiceFixedListCondition;
            var category = this.DataContext as CategoryCondition;
            var discipline = this.DataContext as DisciplineCondition;
            var viewType = this.DataContext as ViewTypeCondition;

            if (multiChoiceFixedList != null)
            {
                multiChoiceFixedList.UpdateSelectedTextAndToolTip();

                // Selection and Text are cleared after the filter, so the combo box goes back to
                // its empty state. Keyboard.ClearFocus then takes keyboard focus away from it.
                editableComboBox.ClearFilter();
                editableComboBox.SelectedItem = null;
                editableComboBox.Text = string.Empty;
                Keyboard.ClearFocus();
            }
            else if (category != null)
            {
                category.UpdateSelectedTextAndToolTip();

                editableComboBox.ClearFilter();
                editableComboBox.SelectedItem = null;
                editableComboBox.Text = string.Empty;
                Keyboard.ClearFocus();
            }
            else if (discipline != null)
            {
                discipline.UpdateSelectedTextAndToolTip();

                editableComboBox.ClearFilter();
                editableComboBox.SelectedItem = null;
                editableComboBox.Text = string.Empty;
                Keyboard.ClearFocus();
            }
            else if (viewType != null)
            {
                viewType.UpdateSelectedTextAndToolTip();

                editableComboBox.ClearFilter();
                editableComboBox.SelectedItem = null;
                editableComboBox.Text = string.Empty;
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Options are ticked before UpdateSelectedTextAndToolTip runs, so the first summary
        /// already reflects the stored Values.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var multiChoiceFixedList = this.DataContext as MultiChoiceFixedListCondition;
            var category = this.DataContext as CategoryCondition;
            var discipline = this.DataContext as DisciplineCondition;
            var viewType = this.DataContext as ViewTypeCondition;

            if (multiChoiceFixedList != null)
            {
                InitializeRules(multiChoiceFixedList);
                multiChoiceFixedList.UpdateSelectedTextAndToolTip();
            }
            else if (category != null)
            {
                InitializeRules(category);
                category.UpdateSelectedTextAndToolTip();
            }
            else if (discipline != null)
            {
                InitializeRules(discipline);
                discipline.UpdateSelectedTextAndToolTip();
            }
            else if (viewType != null)
            {
                InitializeRules(viewType);
                viewType.UpdateSelectedTextAndToolTip();
            }
        }

        /// <summary>
        /// Each Id in Values ticks the first option with that Id, and Ids with no option are
        /// skipped. For example, Values {3, 7} with option Ids 1, 3 and 5 ticks only option 3. Null
        /// or empty Values changes nothing. This method only ever sets HasChecked to true and never
        /// clears it.
        /// </summary>
        private void InitializeRules(MultiChoiceFixedListCondition multiChoiceFixedListCondition)
        {
            if (multiChoiceFixedListCondition?.Values?.Any() == true)
            {
                foreach (var item in multiChoiceFixedListCondition.Values)
                {
                    // FirstOrDefault means that if two options share an Id, only the first of them
                    // is ticked.
                    var condition = multiChoiceFixedListCondition.Options.FirstOrDefault(x => x.Id == item);

                    if (condition != null)
                        condition.HasChecked = true;
                }
            }
        }

        private void InitializeRules(CategoryCondition categoryCondition)
        {
            if (categoryCondition?.Values?.Any() == true)
            {
                foreach (var item in categoryCondition.Values)
                {
                    var condition = categoryCondition.Options.FirstOrDefault(x => x.Id == item);

                    if (condition != null)
                        condition.HasChecked = true;
                }
            }
        }

        private void InitializeRules(DisciplineCondition disciplineCondition)
        {
            if (disciplineCondition?.Values?.Any() == true)
            {
                foreach (var item in disciplineCondition.Values)
                {
                    var condition = disciplineCondition.Options.FirstOrDefault(x => x.Id == item);

                    if (condition != null)
                        condition.HasChecked = true;
                }
            }
        }

        private void InitializeRules(ViewTypeCondition viewTypeCondition)
        {
            if (viewTypeCondition?.Values?.Any() == true)
            {
                foreach (var item in viewTypeCondition.Values)
                {
                    var condition = viewTypeCondition.Options.FirstOrDefault(x => x.Id == item);

                    if (condition != null)
                        condition.HasChecked = true;
                }
            }
        }
    }
}
