/*
 * Contract for a disposable accordion panel: header, caption and visibility for binding, loading
 * state flags, async data loading, and saving or restoring user profile settings.
 */
#region References

using System.Threading.Tasks;
using System.Windows;

#endregion

namespace Soap.Model.Accordion;

public interface IRevitAccordionItem : IDisposable
{
    string Header { get; set; }
    bool IsLoading { get; set; }
    bool IsLoaded { get; set; }
    bool IsAccordionItemSelected { get; set; }
    Visibility Visibility { get; set; }
    string? Caption { get; set; }
    Visibility CaptionVisibility { get; set; }

    Task LoadDataAsync();
    Task LoadAccordionDataSync();
    void LoadUserProfileSettings();
    void SaveUserProfileSettings();
}
