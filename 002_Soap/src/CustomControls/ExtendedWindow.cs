/*
 * Defines a window that adds four styleable title-bar properties to SoapWindow and passes its
 * constructor flags through to it. The static constructor registers these properties and sets the
 * default style key to this type, so the window's look comes from a style keyed by ExtendedWindow.
 * Each instance binds the system close command to itself. That binding is removed again once the
 * window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Soap.Windows;

namespace Soap.CustomControls
{
    public class ExtendedWindow : SoapWindow
    {
        /// <summary>
        /// Brush for the title-bar area. It defaults to null until a style or a caller supplies
        /// one.
        /// </summary>
        public static readonly DependencyProperty TitleBarBackgroundProperty;

        public static readonly DependencyProperty TitleBarBorderBrushProperty;

        public static readonly DependencyProperty TitleBarBorderThicknessProperty;

        public static readonly DependencyProperty TitleForegroundProperty;

        static ExtendedWindow()
        {
            ExtendedWindow.TitleBarBackgroundProperty = DependencyProperty.Register("TitleBarBackground", typeof(Brush), typeof(ExtendedWindow), new PropertyMetadata(null));
            ExtendedWindow.TitleBarBorderBrushProperty = DependencyProperty.Register("TitleBarBorderBrush", typeof(Brush), typeof(ExtendedWindow), new PropertyMetadata(null));
            // The default thickness is zero on the left, top and right and 1 on the bottom, which
            // gives a single line under the title bar.
            ExtendedWindow.TitleBarBorderThicknessProperty = DependencyProperty.Register("TitleBarBorderThickness", typeof(Thickness), typeof(ExtendedWindow), new PropertyMetadata(new Thickness(0.0, 0.0, 0.0, 1.0)));
            ExtendedWindow.TitleForegroundProperty = DependencyProperty.Register("TitleForeground", typeof(Brush), typeof(ExtendedWindow), new PropertyMetadata(null));
            // Without this override the window would use its base type's style instead of the
            // style keyed by ExtendedWindow.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedWindow), new FrameworkPropertyMetadata(typeof(ExtendedWindow)));
        }

        public ExtendedWindow(Window parentWidnow, bool activeAsParent = false, bool hideMinMaxButton = true, bool useSizeAndLocation = true, bool ignoreSize = false, bool isWhiteDialog = false, bool hideCloseButton = false, bool isModal = false) : base(parentWidnow, activeAsParent, hideMinMaxButton, useSizeAndLocation, ignoreSize, isWhiteDialog, hideCloseButton, isModal)
        {
            // CanExecute follows IsLoaded, so any control bound to CloseWindowCommand stays
            // disabled until the window has loaded.
            base.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (object s, ExecutedRoutedEventArgs e) => SystemCommands.CloseWindow(this), (object s, CanExecuteRoutedEventArgs e) => e.CanExecute = base.IsLoaded));
        }

        /// <summary>
        /// Chains with a null parent and leaves every other flag at its default: min/max buttons
        /// hidden, size and location used, close button shown, not modal.
        /// </summary>
        public ExtendedWindow() : this(null)
        {
        }

        /// <summary>
        /// The form the label dialogs call by name: a window owned by Revit whose title-bar buttons,
        /// taskbar entry, resizing and top-most state follow the flags.
        /// </summary>
        public ExtendedWindow(bool showInTaskbar, bool showCloseButton, bool showMinimizeButton, bool alwaysOnTop, bool showMaximizeButton, bool showMaximizeRestore, bool allowResize)
            : this(null, hideMinMaxButton: !showMinimizeButton && !showMaximizeButton && !showMaximizeRestore, hideCloseButton: !showCloseButton)
        {
            // Taskbar and top-most state are set after the base constructor has run, so these
            // flags take effect over whatever it set.
            ShowInTaskbar = showInTaskbar;
            Topmost = alwaysOnTop;
            // Resizing takes precedence over minimizing. When allowResize is true the result is
            // CanResize whatever the other flags are. With allowResize false and
            // showMinimizeButton true it is CanMinimize, and with both false it is NoResize.
            ResizeMode = allowResize ? ResizeMode.CanResize : showMinimizeButton ? ResizeMode.CanMinimize : ResizeMode.NoResize;
        }

        public Brush TitleBarBackground
        {
            get
            {
                return (Brush)base.GetValue(ExtendedWindow.TitleBarBackgroundProperty);
            }
            set
            {
                base.SetValue(ExtendedWindow.TitleBarBackgroundProperty, value);
            }
        }

        public Brush TitleBarBorderBrush
        {
            get
            {
                return (Brush)base.GetValue(ExtendedWindow.TitleBarBorderBrushProperty);
            }
            set
            {
                base.SetValue(ExtendedWindow.TitleBarBorderBrushProperty, value);
            }
        }

        public Thickness TitleBarBorderThickness
        {
            get
            {
                return (Thickness)base.GetValue(ExtendedWindow.TitleBarBorderThicknessProperty);
            }
            set
            {
                base.SetValue(ExtendedWindow.TitleBarBorderThicknessProperty, value);
            }
        }
        public Brush TitleForeground
        {
            get
            {
                return (Brush)base.GetValue(ExtendedWindow.TitleForegroundProperty);
            }
            set
            {
                base.SetValue(ExtendedWindow.TitleForegroundProperty, value);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Drops the close binding, whose handlers capture this window, so the closed instance
            // no longer holds them.
            base.CommandBindings.Clear();
        }
    }
}
