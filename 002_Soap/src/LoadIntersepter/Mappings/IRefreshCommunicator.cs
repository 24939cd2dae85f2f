namespace Soap.LoadIntersepter.Mappings;

/// <remarks>
/// This is an interface to XAML UI callback (e.g., to trigger INotifyPropertyChanged)
/// </remarks>
public interface IRefreshCommunicator
{
    /// <summary>
    /// The argument is the name of the bound property to refresh.
    /// </summary>
    void Refresh(string PropertyName);
}
