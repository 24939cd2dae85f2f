using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.Models.Enums;
using Soap.MVVM;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Resolves the differences of several properties at once (a property and its associated
    /// properties): one resolution item per sync info, all applied together on OK.
    /// </summary>
    public class SyncDifferenceResolutionViewModel : ViewModelBase
    {
        public SyncDifferenceResolutionViewModel(List<PropertyItemSyncInfo> propertyItemSyncInfos, ISyncDataProvider syncDataProvider)
        {
            SyncDataProvider = syncDataProvider;
            SyncItems = propertyItemSyncInfos?
                .Select(x => new SyncDifferenceResolutionDialogViewModel(x.PrimaryPropertyItem, x.CounterpartItem, syncDataProvider, x.ProcessAction))
                .ToList() ?? new List<SyncDifferenceResolutionDialogViewModel>();
            ProceedWithActionCommand = new ActionRelayCommand(ProceedWithAction);
        }

        public ISyncDataProvider SyncDataProvider { get; }

        public List<SyncDifferenceResolutionDialogViewModel> SyncItems { get; }

        public ActionRelayCommand ProceedWithActionCommand { get; }

        /// <summary>
        /// Hands each item's chosen sync options to its process action, then confirms.
        /// </summary>
        private void ProceedWithAction()
        {
            var window = AssociatedWindow?.GetWindow();
            foreach (var item in SyncItems.Where(x => x.ProcessAction != null))
            {
                var dispatcher = window?.Dispatcher ?? SyncDataProvider.Dispatcher;
                dispatcher.Invoke(item.ProcessAction, new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(null, item.GetSyncOptions(), item.CounterpartItem?.Item), window);
            }
            ConfirmDialog();
        }

        /// <summary>
        /// True when the user went ahead with the sync.
        /// </summary>
        public static bool ShowDialogAndGetSyncOptions(List<PropertyItemSyncInfo> propertyItemSyncInfos, ISyncDataProvider syncDataProvider, Window ownerWindow)
        {
            var viewModel = new SyncDifferenceResolutionViewModel(propertyItemSyncInfos, syncDataProvider);
            var view = new SyncDifferenceResolutionView(ownerWindow);
            viewModel.AssociatedWindow = view;
            view.DataContext = viewModel;
            view.ShowDialog();
            view.DataContext = null;
            return viewModel.DialogResult;
        }
    }
}
