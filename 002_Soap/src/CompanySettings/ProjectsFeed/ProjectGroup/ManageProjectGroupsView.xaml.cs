/*
 * Code-behind for the fixed-size window that manages project groups. It takes the parent window
 * and keeps the close button, and when the window loads it asks the view model found in
 * DataContext to fetch the groups.
 */
using System.Windows;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup;

public partial class ManageProjectGroupsView
{
    #region Constructors

    public ManageProjectGroupsView(Window parent) : base(parent: parent,
                                                          hideCloseButton: false,
                                                          noResize: true)
    {
        InitializeComponent();

        // The view model comes from DataContext, so loading waits for Loaded; with no DataContext
        // nothing is loaded.
        Loaded += async (_, _) =>
        {
            if (ViewModel is { } viewModel)
                await viewModel.LoadDataAsync();
        };
    }

    #endregion Constructors

    #region Event handling

    #endregion Event handling

    #region Methods

    #endregion Methods

    #region Properties, Indexers

    /// <summary>
    /// Null when DataContext is unset or holds another type, and the Loaded handler then skips
    /// loading.
    /// </summary>
    public ManageProjectGroupsViewModel ViewModel => DataContext as ManageProjectGroupsViewModel;

    #endregion Properties, Indexers
}
