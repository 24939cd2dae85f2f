/*
 * Code-behind for the small dialog that both creates and renames a project group. When it loads,
 * it moves keyboard focus to the name box.
 */
using System.Windows;
using System.Windows.Input;
using Soap.MVVM;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup;

/// <summary>
/// Interaction logic for NewOrRenameProjectGroup.xaml
/// </summary>
public partial class NewOrRenameProjectGroup : IAssociatedWindow
{
    public NewOrRenameProjectGroup(Window parent) : base(parent: parent,
                                                         hideCloseButton: false,
                                                         noResize: true)
    {
        InitializeComponent();

        Loaded += NewOrRenameProjectGroup_Loaded;
    }
    
    private void NewOrRenameProjectGroup_Loaded(object sender, RoutedEventArgs e)
    {
        Keyboard.Focus(projectNameTextBox);
        // When the box already holds text, selecting all of it lets the first keystroke replace
        // it; a blank box is left as it is.
        if (!string.IsNullOrWhiteSpace(projectNameTextBox.Text))
        {
            projectNameTextBox.SelectAll();
        }
    }
}
