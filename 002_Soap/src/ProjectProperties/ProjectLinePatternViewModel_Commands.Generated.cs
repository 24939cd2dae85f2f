/*
 * Declares the get-only commands that the dialog's buttons and menus bind to; the main part's
 * constructor assigns each one to its handler, most with a can-execute predicate.
 */
namespace Soap.ProjectProperties;

public partial class ProjectLinePatternViewModel {
    public Soap.MVVM.ActionRelayCommand EditLinePatternCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand AddNewLinePatternCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand RenameLinePatternCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand DeleteLinePatternCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand DuplicateLinePatternCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand ShowLinePatternHistoryCommand {
        get;
    }

    /// <summary>
    /// Its parameter is a sort choice convertible to an int.
    /// </summary>
    public Soap.MVVM.ActionRelayParameterCommand SortByFilterOptionCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand ProceedWithPrimaryActionCommand {
        get;
    }

    /// <summary>
    /// Its parameter is the item to sync.
    /// </summary>
    public Soap.MVVM.ActionRelayParameterCommand SyncActionCommand {
        get;
    }

    public Soap.MVVM.ActionRelayCommand FilterForHideCloudPropertiesCommand {
        get;
    }
}
