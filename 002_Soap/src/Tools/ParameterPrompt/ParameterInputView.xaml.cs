/*
 * Runs the parameter prompt window. Escape closes it, and Enter runs the view model's set-values
 * command when that command allows it. On first load every guardian parameter in the view model's
 * list is flagged as loaded. The handlers detach themselves once they are no longer needed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.NewDocLoader;
using Soap.Revit.Updaters;
using Soap.Utils;
using Soap.Windows;

namespace Soap.Tools.ParameterPrompt
{
    /// <summary>
    /// Interaktionslogik für ParameterInputView.xaml
    /// </summary>
    public partial class ParameterInputView : SoapWindow
    {
        public ParameterInputView(Window parentWindow)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
            // Loaded detaches itself after its first run. Closing removes itself and the key
            // handler.
            Loaded += ParameterInputView_Loaded;
            Closing += ParameterInputView_Closing;
            PreviewKeyDown += ParameterInputView_PreviewKeyDown;
        }

        void ParameterInputView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                return;
            }
            if (e.Key == Key.Enter)
            {
                // Enter does nothing when the command refuses, or when the view model or command
                // is null, since null compared with true is false.
                if (ViewModel?.SetParameterValuesCommand?.CanExecute(null) == true)
                {
                    ViewModel?.SetParameterValuesCommand?.Execute(null);
                }
            }
        }

        void ParameterInputView_Closing(object sender, CancelEventArgs e)
        {
            // Once closing starts, key presses can no longer close the window again or run the
            // command.
            Closing -= ParameterInputView_Closing;
            PreviewKeyDown -= ParameterInputView_PreviewKeyDown;
        }

        void ParameterInputView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= ParameterInputView_Loaded;
            // With no view model or no list, the null-conditional chain skips the loop.
            ViewModel?.ParameterSettingsAndElementList?.ForEach((ParameterPromptsUpdater.ParameterSettingAndInstances paramSetting) =>
            {
                paramSetting.GuardianParameter.IsLoaded = true;
            });

        }

        /// <summary>
        /// This is null until DataContext holds a ParameterInputViewModel, so every caller goes
        /// through ?..
        /// </summary>
        public ParameterInputViewModel ViewModel => DataContext as ParameterInputViewModel;
    }
}
