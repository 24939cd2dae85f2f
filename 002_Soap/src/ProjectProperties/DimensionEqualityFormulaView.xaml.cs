/*
 * Hosts the dialog whose DataContext is a DimensionEqualityFormulaViewModel. The view model edits
 * its list in place and then calls RefreshCollectionoView, so the grid's default collection view
 * reads the list again. The refresh runs only when a view model is attached, and any exception it
 * raises is logged instead of thrown.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Models;
using Soap.Models.Enums;
using Soap.ClientModel.SpecialParameters;
using Soap.Windows;
using Soap.GuardianProperties;
using Soap.Utils;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// Interaction logic for DimensionEqualityFormulaView.xaml
    /// </summary>
    public partial class DimensionEqualityFormulaView : SoapWindow
    {
        public DimensionEqualityFormulaView(System.Windows.Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
        }

        public DimensionEqualityFormulaViewModel ViewModel
        {
            // Returns null when no DataContext is set or when it holds another type, and in that
            // case RefreshCollectionoView does nothing.
            get { return (this.DataContext as DimensionEqualityFormulaViewModel); }
        }

        public void RefreshCollectionoView()
        {
            if (ViewModel != null)
            {
                try
                {
                    SoapCommonUtils.RefreshIfNotDeferred(CollectionViewSource.GetDefaultView(this.dimensionEqualityFormulaDataGrid.ItemsSource) as CollectionView);
                }
                catch (Exception ex) { DiagnosticLogging.Instance.LogException(ex, "Ex while refreshing list"); }
            }
        }
    }
}
