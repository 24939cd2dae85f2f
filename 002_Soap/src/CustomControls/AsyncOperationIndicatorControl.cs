/*
 * A WPF user control that exposes the settings for a status indicator of an asynchronous operation
 * as dependency properties, with no drawing or event code of its own. It holds a disabled image,
 * an image and a command for each of the New, Success and Failed statuses, the current status, the
 * image size and whether to animate on success. Because these are dependency properties, callers
 * can bind, style or trigger on them. Each CLR property is a thin wrapper over GetValue/SetValue,
 * so values set through XAML or bindings and values set in code end up in the same store.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Soap.CustomControls
{
    internal class AsyncOperationIndicatorControl : UserControl
    {
        /// <summary>
        /// An empty PropertyMetadata gives a null default, so this image and the three status
        /// images stay null until they are assigned.
        /// </summary>
        public static readonly DependencyProperty DisabledImageProperty =
            DependencyProperty.Register("DisabledImage", typeof(BitmapSource), typeof(AsyncOperationIndicatorControl),
                new PropertyMetadata());

        public static readonly DependencyProperty ImageNewStatusProperty = DependencyProperty.Register(
            "ImageNewStatus", typeof(BitmapSource), typeof(AsyncOperationIndicatorControl), new PropertyMetadata());

        public static readonly DependencyProperty ImageSuccessStatusProperty = DependencyProperty.Register(
            "ImageSuccessStatus", typeof(BitmapSource), typeof(AsyncOperationIndicatorControl), new PropertyMetadata());

        public static readonly DependencyProperty ImageFailedStatusProperty = DependencyProperty.Register(
            "ImageFailedStatus", typeof(BitmapSource), typeof(AsyncOperationIndicatorControl), new PropertyMetadata());

        /// <summary>
        /// The three command properties also default to null.
        /// </summary>
        public static readonly DependencyProperty CommandSuccessProperty = DependencyProperty.Register(
            "CommandSuccess", typeof(ICommand), typeof(AsyncOperationIndicatorControl), new PropertyMetadata());

        public static readonly DependencyProperty CommandNewProperty = DependencyProperty.Register(
            "CommandNew", typeof(ICommand), typeof(AsyncOperationIndicatorControl), new PropertyMetadata());

        public static readonly DependencyProperty CommandFailedProperty = DependencyProperty.Register(
            "CommandFailed", typeof(ICommand), typeof(AsyncOperationIndicatorControl), new PropertyMetadata());

        /// <summary>
        /// A control that is never given a status reports AsyncOperationStatus.New.
        /// </summary>
        public static readonly DependencyProperty AsyncOperationStatusProperty =
            DependencyProperty.Register("AsyncOperationStatus", typeof(AsyncOperationStatus),
                typeof(AsyncOperationIndicatorControl), new PropertyMetadata(AsyncOperationStatus.New));

        /// <summary>
        /// The default must be the double literal 16.0, not 16. Register rejects a default value
        /// whose type does not match the property type, and an int would fail when the type is
        /// initialized.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth",
            typeof(double), typeof(AsyncOperationIndicatorControl), new PropertyMetadata(16.0));

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight",
            typeof(double), typeof(AsyncOperationIndicatorControl), new PropertyMetadata(16.0));

        /// <summary>
        /// Animation on success is on unless the caller turns it off.
        /// </summary>
        public static readonly DependencyProperty AnimateOnSuccessProperty = DependencyProperty.Register(
            "AnimateOnSuccess", typeof(bool), typeof(AsyncOperationIndicatorControl), new PropertyMetadata(true));

        /// <summary>
        /// These wrappers must contain nothing but GetValue and SetValue. WPF bindings and XAML
        /// write straight to the dependency property, so any extra logic here would be skipped.
        /// </summary>
        public BitmapSource DisabledImage
        {
            get => (BitmapSource) GetValue(DisabledImageProperty);
            set => SetValue(DisabledImageProperty, value);
        }

        public BitmapSource ImageNewStatus
        {
            get => (BitmapSource) GetValue(ImageNewStatusProperty);
            set => SetValue(ImageNewStatusProperty, value);
        }

        public BitmapSource ImageSuccessStatus
        {
            get => (BitmapSource) GetValue(ImageSuccessStatusProperty);
            set => SetValue(ImageSuccessStatusProperty, value);
        }

        public BitmapSource ImageFailedStatus
        {
            get => (BitmapSource) GetValue(ImageFailedStatusProperty);
            set => SetValue(ImageFailedStatusProperty, value);
        }

        public ICommand CommandSuccess
        {
            get => (ICommand) GetValue(CommandSuccessProperty);
            set => SetValue(CommandSuccessProperty, value);
        }

        public ICommand CommandNew
        {
            get => (ICommand) GetValue(CommandNewProperty);
            set => SetValue(CommandNewProperty, value);
        }

        public ICommand CommandFailed
        {
            get => (ICommand) GetValue(CommandFailedProperty);
            set => SetValue(CommandFailedProperty, value);
        }

        /// <summary>
        /// The property shares its name with its enum type. Inside this class, the cast and the
        /// Register call still resolve AsyncOperationStatus to the type.
        /// </summary>
        public AsyncOperationStatus AsyncOperationStatus
        {
            get => (AsyncOperationStatus) GetValue(AsyncOperationStatusProperty);
            set => SetValue(AsyncOperationStatusProperty, value);
        }

        public double ImageWidth
        {
            get => (double) GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double) GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public bool AnimateOnSuccess
        {
            get => (bool) GetValue(AnimateOnSuccessProperty);
            set => SetValue(AnimateOnSuccessProperty, value);
        }
    }
}
