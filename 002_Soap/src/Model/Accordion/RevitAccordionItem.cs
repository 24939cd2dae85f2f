using System;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.ProjectCentral;
using Soap.Utils;

namespace Soap.Model.Accordion;

/// <summary>
/// Base of the view models shown as accordion panels (Project Central and the messages window).
/// A panel made for Project Central takes its project and document from the insight view model;
/// LoadDataAsync runs the panel's own InternalLoadDataAsync.
/// </summary>
public abstract class RevitAccordionItem : ViewModelBase, IRevitAccordionItem
{
    private string _header;
    private bool _isLoading;
    private bool _isLoaded;
    private bool _isAccordionItemSelected;
    private bool _isAccordionItemExpandable = true;
    private bool _canAccordionItemBeViewed = true;
    private Visibility _visibility = Visibility.Visible;
    private string? _caption;
    private Visibility _captionVisibility = Visibility.Collapsed;
    private object _validationInfo;
    private double _defaultContentHeight;

    protected RevitAccordionItem()
    {
    }

    protected RevitAccordionItem(ProjectInsightViewModel projectInsightViewModel)
    {
        ProjectInsightViewModel = projectInsightViewModel;
        AssociatedWindow = projectInsightViewModel?.AssociatedWindow;
    }

    public ProjectInsightViewModel ProjectInsightViewModel { get; }

    public Models.ProjectInfo ProjectInfo => ProjectInsightViewModel?.ProjectInfo;

    public Document Document => ProjectInsightViewModel?.Document;

    public string Header
    {
        get => _header;
        set
        {
            if (string.Equals(_header, value)) return;
            _header = value;
            RefreshProperty(nameof(Header));
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value) return;
            _isLoading = value;
            RefreshProperty(nameof(IsLoading));
        }
    }

    public bool IsLoaded
    {
        get => _isLoaded;
        set
        {
            if (_isLoaded == value) return;
            _isLoaded = value;
            RefreshProperty(nameof(IsLoaded));
        }
    }

    public bool IsAccordionItemSelected
    {
        get => _isAccordionItemSelected;
        set
        {
            if (_isAccordionItemSelected == value) return;
            _isAccordionItemSelected = value;
            RefreshProperty(nameof(IsAccordionItemSelected));
        }
    }

    public bool IsAccordionItemExpandable
    {
        get => _isAccordionItemExpandable;
        set
        {
            if (_isAccordionItemExpandable == value) return;
            _isAccordionItemExpandable = value;
            RefreshProperty(nameof(IsAccordionItemExpandable));
        }
    }

    public bool CanAccordionItemBeViewed
    {
        get => _canAccordionItemBeViewed;
        set
        {
            if (_canAccordionItemBeViewed == value) return;
            _canAccordionItemBeViewed = value;
            RefreshProperty(nameof(CanAccordionItemBeViewed));
        }
    }

    public Visibility Visibility
    {
        get => _visibility;
        set
        {
            if (_visibility == value) return;
            _visibility = value;
            RefreshProperty(nameof(Visibility));
            RefreshProperty(nameof(IsVisible));
        }
    }

    /// <summary>
    /// The accordion binds its item's visibility to this.
    /// </summary>
    public bool IsVisible => Visibility == Visibility.Visible;

    public string? Caption
    {
        get => _caption;
        set
        {
            if (string.Equals(_caption, value)) return;
            _caption = value;
            RefreshProperty(nameof(Caption));
        }
    }

    public Visibility CaptionVisibility
    {
        get => _captionVisibility;
        set
        {
            if (_captionVisibility == value) return;
            _captionVisibility = value;
            RefreshProperty(nameof(CaptionVisibility));
        }
    }

    /// <summary>
    /// Shown as the header's tooltip.
    /// </summary>
    public object ValidationInfo
    {
        get => _validationInfo;
        set
        {
            if (Equals(_validationInfo, value)) return;
            _validationInfo = value;
            RefreshProperty(nameof(ValidationInfo));
        }
    }

    public double DefaultContentHeight
    {
        get => _defaultContentHeight;
        set
        {
            if (_defaultContentHeight == value) return;
            _defaultContentHeight = value;
            RefreshProperty(nameof(DefaultContentHeight));
        }
    }

    /// <summary>
    /// Loads the panel's data; a failure is logged, not thrown, since the view calls this from an
    /// event handler.
    /// </summary>
    public async Task LoadDataAsync()
    {
        try
        {
            await InternalLoadDataAsync();
        }
        catch (Exception ex)
        {
            DiagnosticLogging.Instance.LogException(ex);
        }
    }

    public Task LoadAccordionDataSync() => LoadDataAsync();

    protected abstract Task InternalLoadDataAsync();

    public virtual void LoadUserProfileSettings()
    {
    }

    public virtual void SaveUserProfileSettings()
    {
    }
}
