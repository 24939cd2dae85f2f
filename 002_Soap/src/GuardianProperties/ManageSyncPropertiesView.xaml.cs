/*
 * Code-behind for a WPF window that shows fourteen expandable sections of sync properties, from
 * fill patterns through filled regions, and sends their open and close actions to the view model
 * held in DataContext. Each section's Expander raises its own Expanded handler, which runs that
 * section's command, while all fourteen share one Collapsed handler that runs a single collapse
 * command. For each section's list box there is a ScrollChanged handler that sets the right margin
 * of a matching header text block to 32 while the list shows a vertical scrollbar and to 0
 * otherwise. The constructor attaches the expander handlers and the window's Loaded, Closing and
 * DataContextChanged handlers. The Closing handler removes them all, and the Loaded handler
 * removes itself after its first run.
 */
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using Soap.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for ManageSyncPropertiesView.xaml as a SoapWindow
    /// </summary>
    public partial class ManageSyncPropertiesView : SoapWindow
    {
        /// <summary>
        /// Because of the "as" cast this is null when DataContext is unset or holds another type;
        /// every expander handler reads it through ?., so in that state opening or closing a
        /// section runs nothing.
        /// </summary>
        public ManageSyncPropertiesViewModel ViewModel => DataContext as ManageSyncPropertiesViewModel;

        /// <summary>
        /// Passes the parent window and seven boolean flags to SoapWindow; what each flag switches
        /// is decided by SoapWindow, so change their order or values only against that class.
        /// </summary>
        public ManageSyncPropertiesView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            // Must run before InitializeExpanderEvents, because InitializeComponent creates the
            // named Expander fields that method subscribes to; calling it later would hit null
            // fields.
            InitializeComponent();
            // Loaded is removed again inside its own handler, so its work runs only on the first
            // load even though WPF can raise Loaded more than once.
            Loaded += ManageSyncPropertiesView_Loaded;
            Closing += ManageSyncPropertiesView_Closing;
            // The DataContextChanged handler has an empty body, so a view model swap after
            // construction triggers nothing in this class; ViewModel simply returns the new one on
            // the next read.
            DataContextChanged += ManageSyncPropertiesView_DataContextChanged;

            // Wire up expander events
            InitializeExpanderEvents();
        }

        /// <summary>
        /// Attaches one Collapsed handler shared by all fourteen expanders and a separate Expanded
        /// handler for each; a new section needs a line in both blocks here and the matching
        /// removals in the Closing handler, or its handler stays attached after the window closes.
        /// </summary>
        private void InitializeExpanderEvents()
        {
            // Collapse events
            FillPatternExpander.Collapsed += Expander_Collapsed;
            // Every Collapsed subscription points to the same Expander_Collapsed method, so
            // closing any section runs the same collapse command.
            LineStyleExpander.Collapsed += Expander_Collapsed;
            LinePatternExpander.Collapsed += Expander_Collapsed;
            ArrowheadExpander.Collapsed += Expander_Collapsed;
            AngularDimensionExpander.Collapsed += Expander_Collapsed;
            LinearDimensionExpander.Collapsed += Expander_Collapsed;
            DiameterDimensionExpander.Collapsed += Expander_Collapsed;
            RadialDimensionExpander.Collapsed += Expander_Collapsed;
            SpotElevationDimensionExpander.Collapsed += Expander_Collapsed;
            SpotCoordinateDimensionExpander.Collapsed += Expander_Collapsed;
            SpotSlopeDimensionExpander.Collapsed += Expander_Collapsed;
            TextExpander.Collapsed += Expander_Collapsed;
            RevitGridExpander.Collapsed += Expander_Collapsed;
            FilledRegionExpander.Collapsed += Expander_Collapsed;

            // Expand events
            FillPatternExpander.Expanded += FillPatternExpander_Expanded;
            // Unlike collapse, each section gets its own Expanded handler, because each one runs a
            // different command on the view model.
            LineStyleExpander.Expanded += LineStyleExpander_Expanded;
            LinePatternExpander.Expanded += LinePatternExpander_Expanded;
            ArrowheadExpander.Expanded += ArrowheadExpander_Expanded;
            AngularDimensionExpander.Expanded += AngularDimensionExpander_Expanded;
            LinearDimensionExpander.Expanded += LinearDimensionExpander_Expanded;
            DiameterDimensionExpander.Expanded += DiameterDimensionExpander_Expanded;
            RadialDimensionExpander.Expanded += RadialDimensionExpander_Expanded;
            SpotElevationDimensionExpander.Expanded += SpotElevationDimensionExpander_Expanded;
            SpotCoordinateDimensionExpander.Expanded += SpotCoordinateDimensionExpander_Expanded;
            SpotSlopeDimensionExpander.Expanded += SpotSlopeDimensionExpander_Expanded;
            TextExpander.Expanded += TextExpander_Expanded;
            RevitGridExpander.Expanded += RevitGridExpander_Expanded;
            FilledRegionExpander.Expanded += FilledRegionExpander_Expanded;
        }

        private void ManageSyncPropertiesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Detaches every handler this class attached, itself first, so it does its cleanup once
        /// even if Closing is raised again; removing a delegate that is no longer subscribed, such
        /// as Loaded after it already removed itself, is a no-op for .NET events.
        /// </summary>
        private void ManageSyncPropertiesView_Closing(object? sender, CancelEventArgs e)
        {
            // Unsubscribe events
            Closing -= ManageSyncPropertiesView_Closing;
            DataContextChanged -= ManageSyncPropertiesView_DataContextChanged;
            // Covers a window that closes before Loaded ever fired, when the Loaded handler would
            // still be attached.
            Loaded -= ManageSyncPropertiesView_Loaded;

            // Unsubscribe expander events
            FillPatternExpander.Collapsed -= Expander_Collapsed;
            LineStyleExpander.Collapsed -= Expander_Collapsed;
            LinePatternExpander.Collapsed -= Expander_Collapsed;
            ArrowheadExpander.Collapsed -= Expander_Collapsed;
            AngularDimensionExpander.Collapsed -= Expander_Collapsed;
            LinearDimensionExpander.Collapsed -= Expander_Collapsed;
            DiameterDimensionExpander.Collapsed -= Expander_Collapsed;
            RadialDimensionExpander.Collapsed -= Expander_Collapsed;
            SpotElevationDimensionExpander.Collapsed -= Expander_Collapsed;
            SpotCoordinateDimensionExpander.Collapsed -= Expander_Collapsed;
            SpotSlopeDimensionExpander.Collapsed -= Expander_Collapsed;
            TextExpander.Collapsed -= Expander_Collapsed;
            RevitGridExpander.Collapsed -= Expander_Collapsed;
            FilledRegionExpander.Collapsed -= Expander_Collapsed;

            // These fourteen Expanded removals mirror the second block of InitializeExpanderEvents
            // one to one.
            FillPatternExpander.Expanded -= FillPatternExpander_Expanded;
            LineStyleExpander.Expanded -= LineStyleExpander_Expanded;
            LinePatternExpander.Expanded -= LinePatternExpander_Expanded;
            ArrowheadExpander.Expanded -= ArrowheadExpander_Expanded;
            AngularDimensionExpander.Expanded -= AngularDimensionExpander_Expanded;
            LinearDimensionExpander.Expanded -= LinearDimensionExpander_Expanded;
            DiameterDimensionExpander.Expanded -= DiameterDimensionExpander_Expanded;
            RadialDimensionExpander.Expanded -= RadialDimensionExpander_Expanded;
            SpotElevationDimensionExpander.Expanded -= SpotElevationDimensionExpander_Expanded;
            SpotCoordinateDimensionExpander.Expanded -= SpotCoordinateDimensionExpander_Expanded;
            SpotSlopeDimensionExpander.Expanded -= SpotSlopeDimensionExpander_Expanded;
            TextExpander.Expanded -= TextExpander_Expanded;
            RevitGridExpander.Expanded -= RevitGridExpander_Expanded;
            FilledRegionExpander.Expanded -= FilledRegionExpander_Expanded;
        }

        /// <summary>
        /// Runs RevitParentWindow.HideMinimizeMaximizeButton on this window once the window has
        /// loaded, then unsubscribes so later Loaded events do not repeat the call.
        /// </summary>
        private void ManageSyncPropertiesView_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);

            Loaded -= ManageSyncPropertiesView_Loaded;
        }

        /// <summary>
        /// ScrollChanged fires when the offset, extent or viewport of the list's scroll area
        /// changes, so this runs both when the user scrolls and when items added or removed make a
        /// scrollbar appear or vanish. Example: twenty rows in a list tall enough for ten gives
        /// Visible, so InCloudTextBlock gets a right margin of 32; cut to five rows and the
        /// visibility is no longer Visible, so the margin goes back to 0.
        /// </summary>
        private void fillPatternsListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // A null list box field makes the handler do nothing.
            if (fillPatternsListbox != null)
            {
                // Looks up the list box's ScrollViewer through UIUtils.FindVisualChild; a null
                // result leaves the header margin unchanged.
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(fillPatternsListbox);
                if (scrollViewer != null)
                {
                    // Only Visible counts as showing a scrollbar; any other value resets the
                    // margin to zero, so the header never keeps a stale 32.
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        InCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        InCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as the fill pattern list: LineStyleInCloudTextBlock gets a right margin of 32
        /// while lineStylesListbox shows a vertical scrollbar, and 0 otherwise.
        /// </summary>
        private void lineStylesListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (lineStylesListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(lineStylesListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        LineStyleInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        LineStyleInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for line patterns: LinePatternInCloudTextBlock follows the vertical scrollbar
        /// of linePatternsListbox.
        /// </summary>
        private void linePatternsListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (linePatternsListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(linePatternsListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        LinePatternInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        LinePatternInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for arrowheads: SystemFamilyArrowheadInCloudTextBlock gets 32 or 0 depending
        /// on the scrollbar of systemFamilyArrowheadsListbox.
        /// </summary>
        private void systemFamilyArrowheadsListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (systemFamilyArrowheadsListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(systemFamilyArrowheadsListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        SystemFamilyArrowheadInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        SystemFamilyArrowheadInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for angular dimensions: angularDimensionInCloudTextBlock follows
        /// angularDimensionListbox.
        /// </summary>
        private void angularDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (angularDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(angularDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        angularDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        angularDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for linear dimensions: linearDimensionInCloudTextBlock follows
        /// linearDimensionListbox.
        /// </summary>
        private void linearDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (linearDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(linearDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        linearDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        linearDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for diameter dimensions: diameterDimensionInCloudTextBlock follows
        /// diameterDimensionListbox.
        /// </summary>
        private void diameterDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (diameterDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(diameterDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        diameterDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        diameterDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for radial dimensions: radialDimensionInCloudTextBlock follows
        /// radialDimensionListbox.
        /// </summary>
        private void radialDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (radialDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(radialDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        radialDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        radialDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for spot elevations: spotElevationDimensionInCloudTextBlock follows
        /// spotElevationDimensionListbox.
        /// </summary>
        private void spotElevationDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (spotElevationDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(spotElevationDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        spotElevationDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        spotElevationDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for spot coordinates: spotCoordinateDimensionInCloudTextBlock follows
        /// spotCoordinateDimensionListbox.
        /// </summary>
        private void spotCoordinateDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (spotCoordinateDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(spotCoordinateDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        spotCoordinateDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        spotCoordinateDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for spot slopes: spotSlopeDimensionInCloudTextBlock follows
        /// spotSlopeDimensionListbox.
        /// </summary>
        private void spotSlopeDimensionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (spotSlopeDimensionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(spotSlopeDimensionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        spotSlopeDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        spotSlopeDimensionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for text: textInCloudTextBlock follows textListbox.
        /// </summary>
        private void textListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (textListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(textListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        textInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        textInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for grids: revitGridInCloudTextBlock follows revitGridListbox.
        /// </summary>
        private void revitGridListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (revitGridListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(revitGridListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        revitGridInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        revitGridInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for filled regions: filledRegionInCloudTextBlock follows filledRegionListbox.
        /// </summary>
        private void filledRegionListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (filledRegionListbox != null)
            {
                var scrollViewer = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(filledRegionListbox);
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        filledRegionInCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        filledRegionInCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        #region Expander Event Handlers

        /// <summary>
        /// Each Expanded handler calls Execute with a null parameter and does not check CanExecute
        /// first, so any guard has to live inside the command itself. Expanded is a bubbling routed
        /// event, so an Expander nested in this section's content would also trigger this handler.
        /// </summary>
        private void FillPatternExpander_Expanded(object sender, RoutedEventArgs e)
        {
            ViewModel?.FillPatternExpandCommand?.Execute(null);
        }

        private void LineStyleExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the line style section's command; a null view model or a null command skips the
            // call without error.
            ViewModel?.LineStyleExpandCommand?.Execute(null);
        }

        private void LinePatternExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the line pattern section's command under the same null handling.
            ViewModel?.LinePatternExpandCommand?.Execute(null);
        }

        private void ArrowheadExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the arrowhead section's command.
            ViewModel?.ArrowheadExpandCommand?.Execute(null);
        }

        private void AngularDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the angular dimension section's command.
            ViewModel?.AngularDimensionExpandCommand?.Execute(null);
        }

        private void LinearDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the linear dimension section's command.
            ViewModel?.LinearDimensionExpandCommand?.Execute(null);
        }

        private void DiameterDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the diameter dimension section's command.
            ViewModel?.DiameterDimensionExpandCommand?.Execute(null);
        }

        /// <summary>
        /// All fourteen expanders share this handler, and it ignores the sender and passes null, so
        /// the collapse command cannot learn from this call which section was closed.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            ViewModel?.CollapseExpanderCommand?.Execute(null);
        }

        private void RadialDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the radial dimension section's command.
            ViewModel?.RadialDimensionExpandCommand?.Execute(null);
        }

        private void SpotElevationDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the spot elevation section's command.
            ViewModel?.SpotElevationDimensionExpandCommand?.Execute(null);
        }

        private void SpotCoordinateDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the spot coordinate section's command.
            ViewModel?.SpotCoordinateDimensionExpandCommand?.Execute(null);
        }

        private void SpotSlopeDimensionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the spot slope section's command.
            ViewModel?.SpotSlopeDimensionExpandCommand?.Execute(null);
        }

        private void TextExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the text section's command.
            ViewModel?.TextExpandCommand?.Execute(null);
        }

        private void RevitGridExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the grid section's command.
            ViewModel?.RevitGridExpandCommand?.Execute(null);
        }

        private void FilledRegionExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs the filled region section's command, the last of the fourteen subscribed in
            // InitializeExpanderEvents.
            ViewModel?.FilledRegionExpandCommand?.Execute(null);
        }

        #endregion
    }
}
