/*
 * A templated alert overlay with OK and Cancel buttons that fades its opacity in when shown and
 * out when closed. The constructor collapses the control, loads its style and builds two shared
 * storyboards on first use. OnApplyTemplate finds the two button parts and wires their clicks.
 * Each click starts the close fade and then runs the matching command with its parameter if that
 * command can execute. IsAlertVisible stops a repeat show, and it is reset only when the fade-out
 * completes. CanClose false keeps the alert open, but the buttons' commands still run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
namespace Soap.CustomControls.Alert
{
    /// <summary>
    /// These declare the named parts OnApplyTemplate looks up; a template without one of them just
    /// leaves that button unwired.
    /// </summary>
    [TemplatePart(Name = PART_OkButton, Type = typeof(Button))]
    [TemplatePart(Name = PART_CancelButton, Type = typeof(Button))]
    public class AlertControl : Control
    {
        #region Constants
        private const string PART_OkButton = @"PART_OkButton";
        private const string PART_CancelButton = @"PART_CancelButton";
        #endregion

        #region Fields
        private Button okButton;
        private Button cancelButton;
        private bool _isAlertVisible;
        /// <summary>
        /// Static, so every alert shares the storyboards that the first constructed instance
        /// builds; each use begins a Clone of them.
        /// </summary>
        public static Storyboard ShowStoryboard;
        public static Storyboard CloseStoryboard;
        #endregion

        #region DependencyProperties
        public static readonly DependencyProperty OkCommandProperty = DependencyProperty.Register("OkCommand", typeof(ICommand), typeof(AlertControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty OkCommandParameterProperty = DependencyProperty.Register("OkCommandParameter", typeof(object), typeof(AlertControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(AlertControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CancelCommandParameterProperty = DependencyProperty.Register("CancelCommandParameter", typeof(object), typeof(AlertControl), new PropertyMetadata(null));
        public static readonly DependencyProperty OkButtonContentTemplateProperty = DependencyProperty.Register("OkButtonContentTemplate", typeof(DataTemplate), typeof(AlertControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CancelButtonContentTemplateProperty = DependencyProperty.Register("CancelButtonContentTemplate", typeof(DataTemplate), typeof(AlertControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty OkButtonStyleProperty = DependencyProperty.Register("OkButtonStyle", typeof(Style), typeof(AlertControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CancelButtonStyleProperty = DependencyProperty.Register("CancelButtonStyle", typeof(Style), typeof(AlertControl), new PropertyMetadata(null));
        public static readonly DependencyProperty OkButtonContentProperty = DependencyProperty.Register("OkButtonContent", typeof(object), typeof(AlertControl), new PropertyMetadata(null));
        public static readonly DependencyProperty CancelButtonContentProperty = DependencyProperty.Register("CancelButtonContent", typeof(object), typeof(AlertControl), new PropertyMetadata(null));
        /// <summary>
        /// The default of 20.0 applies to both buttons unless it is set.
        /// </summary>
        public static readonly DependencyProperty OkButtonWidthProperty = DependencyProperty.Register("OkButtonWidth", typeof(double), typeof(AlertControl), new PropertyMetadata(20.0));
        public static readonly DependencyProperty CancelButtonWidthProperty = DependencyProperty.Register("CancelButtonWidth", typeof(double), typeof(AlertControl), new PropertyMetadata(20.0));
        /// <summary>
        /// When this is false, Close does nothing, so the alert stays visible after a button click.
        /// </summary>
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register("CanClose", typeof(bool), typeof(AlertControl), new FrameworkPropertyMetadata(true));
        #endregion

        #region CTORs
        /// <summary>
        /// This points the default style key at this type, so the style lookup finds the style
        /// keyed by typeof(AlertControl).
        /// </summary>
        static AlertControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlertControl), new FrameworkPropertyMetadata(typeof(AlertControl)));
        }

        public AlertControl()
        {
            // The control starts hidden and out of layout; only ShowAlert makes it visible.
            Visibility = Visibility.Collapsed;
            // Its look, the template with both parts, is the style in AlertControl.xaml.
            Style = (Style)((ResourceDictionary)Application.LoadComponent(new Uri("/Guardian;component/CustomControls/Alert/AlertControl.xaml", UriKind.Relative)))[typeof(AlertControl)];
            // The storyboards are built here, so ShowAlert and Close always find them non-null.
            InitializeStoryboards();
        }
        #endregion

        #region Properties
        public ICommand OkCommand
        {
            get { return (ICommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        public object OkCommandParameter
        {
            get { return GetValue(OkCommandParameterProperty); }
            set { SetValue(OkCommandParameterProperty, value); }
        }

        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public object CancelCommandParameter
        {
            get { return GetValue(CancelCommandParameterProperty); }
            set { SetValue(CancelCommandParameterProperty, value); }
        }

        public DataTemplate OkButtonContentTemplate
        {
            get { return (DataTemplate)GetValue(OkButtonContentTemplateProperty); }
            set { SetValue(OkButtonContentTemplateProperty, value); }
        }

        public DataTemplate CancelButtonContentTemplate
        {
            get { return (DataTemplate)GetValue(CancelButtonContentTemplateProperty); }
            set { SetValue(CancelButtonContentTemplateProperty, value); }
        }

        public Style OkButtonStyle
        {
            get { return (Style)GetValue(OkButtonStyleProperty); }
            set { SetValue(OkButtonStyleProperty, value); }
        }

        public Style CancelButtonStyle
        {
            get { return (Style)GetValue(CancelButtonStyleProperty); }
            set { SetValue(CancelButtonStyleProperty, value); }
        }

        public object OkButtonContent
        {
            get { return GetValue(OkButtonContentProperty); }
            set { SetValue(OkButtonContentProperty, value); }
        }

        public object CancelButtonContent
        {
            get { return GetValue(CancelButtonContentProperty); }
            set { SetValue(CancelButtonContentProperty, value); }
        }

        public double OkButtonWidth
        {
            get { return (double)GetValue(OkButtonWidthProperty); }
            set { SetValue(OkButtonWidthProperty, value); }
        }

        public double CancelButtonWidth
        {
            get { return (double)GetValue(CancelButtonWidthProperty); }
            set { SetValue(CancelButtonWidthProperty, value); }
        }

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }
        #endregion

        /// <summary>
        /// This is set true by ShowAlert and set false only in the close storyboard's Completed
        /// handler, so it stays true through the 600 ms fade-out.
        /// </summary>
        public bool IsAlertVisible
        {
            get { return _isAlertVisible; }
            private set { _isAlertVisible = value; }
        }

        #region Methods
        /// <summary>
        /// This can run again when the template is reapplied. Removing the handler before adding it
        /// keeps a single handler on a button that is returned again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            okButton = GetTemplateChild(PART_OkButton) as Button;
            cancelButton = GetTemplateChild(PART_CancelButton) as Button;
            if (okButton != null)
            {
                okButton.Click -= OkButton_Click;
                okButton.Click += OkButton_Click;
            }
            if (cancelButton != null)
            {
                cancelButton.Click -= CancelButton_Click;
                cancelButton.Click += CancelButton_Click;
            }
        }

        /// <summary>
        /// A call while the alert is already visible does nothing.
        /// </summary>
        public void ShowAlert()
        {
            if (!IsAlertVisible)
            {
                // Visibility is set before the fade starts, so the opacity animation is seen from
                // 0.
                Visibility = Visibility.Visible;
                IsAlertVisible = true;
                // Begin(this) targets this control's Opacity, because the animation names a
                // property but no target.
                ShowStoryboard.Clone().Begin(this);
            }
        }

        /// <summary>
        /// The same CanClose and visibility rules apply as for a button click, but no command runs.
        /// </summary>
        public void CloseAlert()
        {
            Close();
        }

        private void InitializeStoryboards()
        {
            if (ShowStoryboard == null)
            {
                // An AccelerationRatio of 0.9 over 600 ms means opacity speeds up from rest for
                // 540 ms and then moves at a constant rate for the last 60 ms.
                DoubleAnimation showAnimation = new()
                {
                    AccelerationRatio = 0.9,
                    BeginTime = TimeSpan.FromSeconds(0.0),
                    Duration = TimeSpan.FromMilliseconds(600),
                    From = 0.0,
                    To = 1.0
                };
                Storyboard.SetTargetProperty(showAnimation, new PropertyPath(OpacityProperty));
                ShowStoryboard = new Storyboard();
                ShowStoryboard.Children.Add(showAnimation);
                // Freezing makes the shared storyboard read-only. The CanFreeze check avoids the
                // exception that Freeze throws when freezing is not possible.
                if (ShowStoryboard.CanFreeze)
                {
                    ShowStoryboard.Freeze();
                }
            }

            // This mirrors the show animation, running opacity from 1.0 to 0.0 with the same
            // timing.
            if (CloseStoryboard == null)
            {
                DoubleAnimation closeAnimation = new()
                {
                    AccelerationRatio = 0.9,
                    BeginTime = TimeSpan.FromSeconds(0.0),
                    Duration = TimeSpan.FromMilliseconds(600),
                    From = 1.0,
                    To = 0.0
                };
                Storyboard.SetTargetProperty(closeAnimation, new PropertyPath(OpacityProperty));
                CloseStoryboard = new Storyboard();
                CloseStoryboard.Children.Add(closeAnimation);
                if (CloseStoryboard.CanFreeze)
                {
                    CloseStoryboard.Freeze();
                }
            }
        }

        #region Events
        /// <summary>
        /// Close runs before the command, so the fade starts first. The command still runs when
        /// CanClose is false or the alert is not visible.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // The parameter is read once, so CanExecute and Execute receive the same value.
            object commandParameter = OkCommandParameter;
            if (OkCommand != null && OkCommand.CanExecute(commandParameter))
            {
                OkCommand.Execute(commandParameter);
            }
        }

        /// <summary>
        /// This follows the OK path, but with the cancel command and its parameter.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            object commandParameter = CancelCommandParameter;
            if (CancelCommand != null && CancelCommand.CanExecute(commandParameter))
            {
                CancelCommand.Execute(commandParameter);
            }
        }
        #endregion
        /// <summary>
        /// Collapsing waits for the Completed event: collapsing at once would cut off the fade.
        /// Skipping the collapse would leave an opacity-0 control in layout that still takes hit
        /// tests.
        /// </summary>
        private void Close()
        {
            if (CanClose && IsAlertVisible)
            {
                // The handler goes on a clone because a frozen storyboard cannot take a new event
                // handler.
                Storyboard storyboard = CloseStoryboard.Clone();
                storyboard.Completed += (s, eArgs) =>
                {
                    Visibility = Visibility.Collapsed;
                    IsAlertVisible = false;
                };
                storyboard.Begin(this);
            }
        }
        #endregion
    }
}
