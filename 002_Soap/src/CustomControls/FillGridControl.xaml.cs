/*
 * Binds a fill grid to editable offset and shift fields, where the Up and Down arrow keys nudge
 * the FillGrid held in DataContext by one millimetre expressed in feet. After each key release and
 * each binding write-back to the source, the control raises its own bubbling routed event, so
 * ancestors can react without knowing the inner text boxes. The FillGrid and DeleteCommand
 * dependency properties carry a model and a command in from outside. The key handlers work on
 * DataContext rather than on the FillGrid property.
 */
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;



namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for FillGridControl.xaml
    /// </summary>
    public partial class FillGridControl : UserControl
    {

        /// <summary>
        /// Step added or removed per arrow key press. For example, an offset of 1.0 ft becomes
        /// 1.00328084 after Up and 0.99671916 after Down.
        /// </summary>
        double FeetValue = 0.00328084; // 1 mm in feet, Shift and Offset values are in feet 


        public static readonly DependencyProperty FillGridProperty =
       DependencyProperty.Register(
           "FillGrid",
           typeof(FillGrid),
           typeof(FillGridControl),
           new PropertyMetadata(default(FillGrid)));



        public FillGrid FillGrid
        {
            get
            {


                return (FillGrid)GetValue(FillGridProperty);
            }
            set
            {
                // Set value for this dependency property
                SetValue(FillGridProperty, value);
            }
        }

        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register(
                nameof(DeleteCommand),
                typeof(ActionRelayParameterCommand),
                typeof(FillGridControl));

        public ActionRelayParameterCommand DeleteCommand
        {
            get => (ActionRelayParameterCommand)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        /// <summary>
        /// Re-raises a binding write-back as FillGridSourceUpdated, so listeners above this control
        /// learn that an edited value reached its source.
        /// </summary>
        private void TextBox_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            RoutedEventArgs e2 = new RoutedEventArgs(FillGridSourceUpdatedEvent);
            RaiseEvent(e2);

        }

        /// <summary>
        /// Requires DataContext to be a FillGrid, since the arrow branches cast it without a check.
        /// FillGridKeyUp is raised on every key release, not only on Up and Down.
        /// </summary>
        private void OffsetTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            
                if (e.Key == Key.Up)
                {
                (DataContext as FillGrid).FillGridOffset = (DataContext as FillGrid).FillGridOffset + FeetValue;
            }
                else if (e.Key == Key.Down)
                {
                (DataContext as FillGrid).FillGridOffset = (DataContext as FillGrid).FillGridOffset - FeetValue;
            }



            RoutedEventArgs e2 = new RoutedEventArgs(FillGridKeyUpEvent);
            RaiseEvent(e2);
        }

        private void ShiftTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                (DataContext as FillGrid).FillGridShift = (DataContext as FillGrid).FillGridShift + FeetValue;
            }
            else if (e.Key == Key.Down)
            {
                (DataContext as FillGrid).FillGridShift = (DataContext as FillGrid).FillGridShift - FeetValue;
            }

            RoutedEventArgs e2 = new RoutedEventArgs(FillGridKeyUpEvent);
            RaiseEvent(e2);
        }

        public FillGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bubble routing lets any ancestor element handle this event through an attached handler.
        /// </summary>
        public static readonly RoutedEvent FillGridSourceUpdatedEvent = EventManager.RegisterRoutedEvent(
          "FillGridSourceUpdated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FillGridControl));
        public event RoutedEventHandler FillGridSourceUpdated
        {
            add { AddHandler(FillGridSourceUpdatedEvent, value); }
            remove { RemoveHandler(FillGridSourceUpdatedEvent, value); }
        }

        public static readonly RoutedEvent FillGridKeyUpEvent = EventManager.RegisterRoutedEvent(
        "FillGridKeyUp", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FillGridControl));
        public event RoutedEventHandler FillGridKeyUp
        {
            add { AddHandler(FillGridKeyUpEvent, value); }
            remove { RemoveHandler(FillGridKeyUpEvent, value); }
        }
    }
}
