/*
 * Window that hosts a scrolling messages accordion and a fixed accordion. It keeps a computed
 * height for the messages accordion in a property the view can bind to. A resize or a newly
 * selected accordion item recomputes that height, and a changed value makes the messages accordion
 * refresh its maximum content height. Closing the window disposes the view model.
 */
using Soap.CustomControls;
using Soap.Model.Accordion;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.Windows;
using System;
using System.Windows;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Soap.Messaging;

/// <summary>
/// Interaction logic for ViewMessagesView.xaml
/// </summary>
public partial class ViewMessagesView : SoapWindow, INotifyPropertyChanged
{
    #region Constructor

    public ViewMessagesView(System.Windows.Window parentWindow, bool showAsDialog = true) : base(parentWindow, isModal: showAsDialog)
    {
        InitializeComponent();
        SizeChanged += ViewMessagesView_SizeChanged;
    }
    #endregion

    #region Public properties
    
    /// <summary>
    /// This is null when the DataContext is not a ViewMessagesViewModel, which is why Closed uses a
    /// null-conditional call.
    /// </summary>
    public ViewMessagesViewModel ViewModel => this.DataContext as ViewMessagesViewModel;

    #endregion


    public event PropertyChangedEventHandler PropertyChanged;

    public void RefreshProperty(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Raises one notification for every public property found by reflection, including those
    /// inherited from the window base classes.
    /// </summary>
    public void RefreshAllProperties()
    {
        foreach (var property in this.GetType().GetProperties())
        {
            RefreshProperty(property.Name);
        }
    }


    #region DynamicAccordionPermissibleHeight Property
    private double _dynamicAccordionPermissibleHeight;

    private void ViewMessagesView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        ReviseDynamicAccorionPermissibleHeight();
    }

    public double DynamicAccordionPermissibleHeight
    {
        get => _dynamicAccordionPermissibleHeight;
        set
        {
            // The exact equality check skips a notification when the value is unchanged.
            if (_dynamicAccordionPermissibleHeight == value) return;
            
            _dynamicAccordionPermissibleHeight = value;            
            RefreshProperty(nameof(Soap.Messaging.ViewMessagesView.DynamicAccordionPermissibleHeight));
        }
    }

    public void ReviseDynamicAccorionPermissibleHeight()
    {
        var newDynamicAccordionPermissibleHeight = CalcDynamicAccorionPermissibleHeight();

        // The accordion refresh runs only when the computed height actually differs.
        if (this.DynamicAccordionPermissibleHeight != newDynamicAccordionPermissibleHeight)
        {
            this.DynamicAccordionPermissibleHeight = newDynamicAccordionPermissibleHeight;
            refreshAccordionMaxHeight(refreshDynamic: true, refreshActivity: false);
        }           
    }

    /// <summary>
    /// With no item open, the result is 0. Otherwise the result is the larger of the open item's
    /// default height plus all headers, and the grid height left after the fixed accordion. For
    /// example, minimum 200 with grid 600 and fixed 250 gives 350, while the same minimum with grid
    /// 400 gives 200.
    /// </summary>
    private double CalcDynamicAccorionPermissibleHeight()
    {
        if (messagesAccordion.IsAnyItemOpen == false) return 0;

        var minHeight = messagesAccordion.GetAllHeadersPlusOpenedItemDefaultHeight();
        var dynamicHeight = this.accordionGrid.ActualHeight - fixedFeedAccordion.GetAllHeadersPlusOpenedItemScrollableContentHeight();
        
        return Math.Max(minHeight, dynamicHeight);
    }
    #endregion

    /// <summary>
    /// Only refreshDynamic has an effect here, refreshing the messages accordion's maximum content
    /// height.
    /// </summary>
    private void refreshAccordionMaxHeight(bool refreshDynamic = true, bool refreshActivity = true)
    {
        if (refreshDynamic == true) messagesAccordion.RefreshMaxContentHeight();
    }

    /// <summary>
    /// Because this is async void, exceptions are caught and logged here instead of escaping. Only
    /// newly added selections are acted on. Each one's data is loaded in turn before the height is
    /// recomputed, so the height reflects the loaded content.
    /// </summary>
    private async void Accordion_SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        try
        {
            var isAccordionSelectionRecent = e.NewItems?.Count > 0;
            if (isAccordionSelectionRecent == false)
            {
                return;
            }
            foreach (var newAccordionItem in e.NewItems)
            {
                if (newAccordionItem is IRevitAccordionItem revitAccordionViewModel)
                    await revitAccordionViewModel.LoadAccordionDataSync();
            }

            ReviseDynamicAccorionPermissibleHeight();
        }
        catch (Exception ex)
        {
            DiagnosticLogging.Instance.LogException(ex);
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    protected override void SoapWindow_Closed(object sender, EventArgs e)
    {
        // The view model is disposed before the base close handling runs.
        this.ViewModel?.Dispose();
        base.SoapWindow_Closed(sender, e);
    }

}
