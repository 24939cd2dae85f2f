using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// The change history of one property: the changesets already held by the item, or else the
    /// ones fetched for it, from the project's history when a Revit document is given and from
    /// the cloud's otherwise.
    /// </summary>
    public class PropertyHistoryViewModel : ViewModelBase
    {
        private readonly string _projectCookie;
        private readonly Document _revitDocument;
        private readonly CloudDocumentLazyLoad _cloudDocument;
        private bool _isLoading;

        public PropertyHistoryViewModel(string projectCookie, Document revitDocument, CloudDocumentLazyLoad cloudDocumentLazyLoad, IPropertyItem propertyItem, Window ownerWindow)
        {
            _projectCookie = projectCookie;
            _revitDocument = revitDocument;
            _cloudDocument = cloudDocumentLazyLoad;
            PropertyItem = propertyItem;
            WindowTitle = $"{Resources.PropertyHistoryView_Title} - {propertyItem?.CaptionWithSuffix}";
            CloseCommand = new ActionRelayCommand(() => AssociatedWindow?.GetWindow()?.Close());
            LoadHistoryAsync(ownerWindow).ConfigureAwait(false);
        }

        public IPropertyItem PropertyItem { get; }

        public string WindowTitle { get; }

        public ObservableCollection<IChangeset> Changesets { get; } = new ObservableCollection<IChangeset>();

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

        public ActionRelayCommand CloseCommand { get; }

        private async Task LoadHistoryAsync(Window ownerWindow)
        {
            var historyItem = PropertyItem as IHistoryItem;
            IEnumerable<IChangeset> changesets = historyItem?.ElementChangesets;
            if (changesets == null && PropertyItem != null && ownerWindow != null)
            {
                IsLoading = true;
                try
                {
                    HistoryDataProviderBase provider = _revitDocument != null
                        ? new ProjectHistoryDataProvider(null, ownerWindow, null)
                        : new CloudHistoryDataProvider(null, ownerWindow, null);
                    IDocumentWrapper documentWrapper = _revitDocument != null ? new RevitDocumentWrapper(_revitDocument) : new CloudDocumentWrapper(_cloudDocument);
                    changesets = await provider.GetChangesetRelatedToElement(_projectCookie, new List<IPropertyItem> { PropertyItem }, documentWrapper).ConfigureAwait(false);
                    if (changesets != null)
                    {
                        historyItem?.SetElementChangesets(changesets.ToList());
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            }

            var dispatcher = ownerWindow?.Dispatcher ?? Application.Current?.Dispatcher;
            Action fill = () =>
            {
                Changesets.Clear();
                foreach (var changeset in (changesets ?? Enumerable.Empty<IChangeset>()).OrderByDescending(x => x.ChangeDateLocalTime))
                {
                    Changesets.Add(changeset);
                }
            };
            if (dispatcher != null) dispatcher.Invoke(fill); else fill();
        }
    }
}
