/*
 * Presents a prompt window whose size is fitted to a rich-text message, and forwards its buttons,
 * password box, snooze menu and tree selection to the GuardianInterventionViewModel held in
 * DataContext. On load, the message is fetched from the view model. When the view model's
 * reference extent is incomplete, a hidden RichTextBoxControl measures the text, the result is
 * stored back on the reference, and ResizeWindow fits width and height to the content, clamped to
 * the monitor chosen at construction. The two calibration flags make that resize run once per
 * measurement, so later size changes of the label do not repeat it. The snooze menu is rebuilt on
 * every DataContext change, and closing without a true DialogResult runs the view model's cancel
 * command.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.CustomControls;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Application = Autodesk.Revit.ApplicationServices.Application;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using LanguageType = Autodesk.Revit.ApplicationServices.LanguageType;
using Margin = System.Windows.Thickness;
using Panel = System.Windows.Controls.Panel;
using SessionLightCache = Soap.SessionCaching.SessionLightCache;
using Size = System.Windows.Size;
using Visibility = System.Windows.Visibility;
using Window = System.Windows.Window;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for GuardianInterventionView.xaml
    /// </summary>
    public partial class GuardianInterventionView : SoapWindow
    {
        /// <summary>
        /// Width floor for ResizeWindow: the constructor's positive width, 570 for French, German
        /// or Spanish Revit, or the XAML MinWidth otherwise.
        /// </summary>
        private readonly double defaultMinWidth;
        /// <summary>
        /// Monitor used to clamp and centre the window; taken from Revit's main window when the
        /// Revit application is valid, else from this window.
        /// </summary>
        private Screen screen;
        /// <summary>
        /// Set by ResizeWindow; while either flag is true, RTBLabel_SizeChanged does nothing.
        /// Loaded clears both after a fresh measurement so the resize runs again.
        /// </summary>
        bool isHeightCalibrated = false;
        bool isWidthCalibrated = false;


        public GuardianInterventionView(Window parentWindow = null, double? width = null,double topOffset = 0) : 
            base(parentWindow, false, true, false, false, false,false, true)
        {
            InitializeComponent();

            // A positive width wins over the language rule; a null or non-positive width leaves
            // the XAML width unless the language matches.
            if (width is > 0)
            {
                MinWidth = Width = width!.Value;
            }
            else if (Global.REVIT_LANGUAGE is LanguageType.French or LanguageType.German or LanguageType.Spanish)
            {
                MinWidth = Width = 570;
            }

            // Captured after the width rules so ResizeWindow never narrows the window below them.
            defaultMinWidth = MinWidth;
            this.topOffset = topOffset;
            Loaded += GuardianInterventionView_Loaded;
            Closing += GuardianInterventionView_Closing;
            DataContextChanged += GuardianInterventionView_DataContextChanged;
            
            var application = SoapApplication.TryGettingRevitApplication();
            if (application?.IsValidObject == true)
            {
                UIApplication uiApp = new UIApplication(application);
                screen = ScreenUtils.GetScreenFromHandle(uiApp.MainWindowHandle);
            }

            if (screen == null)
            {
                screen = ScreenUtils.GetScreenFrom(this);
            }
        }

        private void GuardianInterventionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            populateFrequencyOptionsContextMenuOptions();
        }

        /// <summary>
        /// Null when DataContext is unset or of another type, which is why most handlers check it
        /// first.
        /// </summary>
        public GuardianInterventionViewModel ViewModel => DataContext as GuardianInterventionViewModel;
        public override async Task SystemCommandBasedResize()
        {
            await base.SystemCommandBasedResize();
            // User resizing is switched off again after the base resize, keeping the window at its
            // content-fitted size.
            ResizeMode = ResizeMode.NoResize;
        }
        private async void GuardianInterventionView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel is GuardianInterventionViewModel)
            {
                // A reference that already holds both extents lets the window be sized before the
                // message text is fetched.
                if (ViewModel.RTFReference is { ExtentHeight: > 0, ExtentWidth: > 0 })
                {
                    RTBLabel_SizeChanged(null, null);
                }

                var rtbString = await ViewModel.GetRTFMessageAsync();
                if (!string.IsNullOrWhiteSpace(rtbString))
                {
                    RTBLabel.RichTextContent = rtbString;
                    // Measurement only happens when a reference exists and one of its extents is
                    // below 1; a null reference or null extents do not match and skip it.
                    if (ViewModel.RTFReference is { ExtentHeight: < 1 } or { ExtentWidth: < 1 })
                    {
                        var rtbMessageResult = await GetRTFMessageExtent(rtbString);
                        if (rtbMessageResult is { ExtentHeight: > 0, ExtentWidth: > 0 })
                        {
                            ViewModel.RTFReference.ExtentHeight = rtbMessageResult.ExtentHeight;
                            ViewModel.RTFReference.ExtentWidth = rtbMessageResult.ExtentWidth;
                            // The flags are cleared because the earlier resize may already have
                            // run; without this, RTBLabel_SizeChanged would return at once and
                            // ignore the new extents.
                            isHeightCalibrated = isWidthCalibrated = false;
                            RTBLabel_SizeChanged(null, null);
                        }
                    }
                }
            }

            // Unsubscribed so this work runs only once, even if the window is loaded again.
            Loaded -= GuardianInterventionView_Loaded;
            GetCompanyLogo();
        }

        private void GuardianInterventionView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
            // Any close without a true DialogResult counts as a cancel, unless the view model's
            // isCancelClicked is already set.
            if (DialogResult != true && ViewModel != null && !ViewModel.isCancelClicked)
            {
                if (ViewModel?.CancelledActionCommand?.CanExecute(null)==true)
                {
                    ViewModel.CancelledActionCommand.Execute(null);
                }
            }

            if (DialogResult != true)
            {
                if (ViewModel?.isForMultipleUnpin == true)
                {
                    // BtnCancel clears isForMultipleUnpin before closing, so its own close is not
                    // refused here.
                    e.Cancel = true; //let's cancel here and button cancel will close the window.
                }
            }

            // Removed even when the close was cancelled, so a second close attempt skips both
            // checks above.
            Closing -= GuardianInterventionView_Closing;
        }
        private void GetCompanyLogo()
        {
            // When no image is produced from the cached logo stream, the image from XAML stays.
            ImageSource? img = Utils.UIUtils.GetImageSourceFromStream(SessionCaching.SessionLightCache.Instance.GetSquareCompanyLogoStream());

            if (img != null)
            {
                imgMain.Source = img;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            //proceed with the action
            if (ViewModel != null)
            {
                // Only runs the proceed command; this handler neither sets DialogResult nor closes
                // the window.
                if (ViewModel?.ProceedWithActionCommand?.CanExecute(null)==true)
                {
                    ViewModel.ProceedWithActionCommand.Execute(null);
                }
            }
        }
        private void passwordTextbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // PasswordBox.Password is not a dependency property and cannot be bound, so it is
                // copied by hand on each change.
                ViewModel.UserPassword = passwordTextbox.Password;
            }
        }
        private void populateFrequencyOptionsContextMenuOptions()
        {
            var frequencyDropdownCaptionList = new List<MenuItemMetaData>();

            if (ViewModel != null)
            {
                var frequencyDropdownCommands = new List<MenuItemMetaData>();
                // Refreshes UserSnoozePreferenceList before it is read; each entry's Key becomes
                // the command parameter and its Value the caption.
                ViewModel.GetSnoozeSettingList();

                ViewModel.UserSnoozePreferenceList.ToList().ForEach(x =>
                {
                    frequencyDropdownCommands.Add(GetFrequencyCommandData(x.Value, x.Key));
                });
                frequencyDropdownCaptionList.AddRange(frequencyDropdownCommands);
            }

            // Checks the item whose code equals SelectedSnoozeValue, or the first item when none
            // matches. With no view model the list is empty, the predicate never runs, and nothing
            // is checked.
            var selectedItem = frequencyDropdownCaptionList.FirstOrDefault(x => (int)x.CommandParam == ViewModel.SelectedSnoozeValue) ?? frequencyDropdownCaptionList.FirstOrDefault();
            if (selectedItem is { })
            {
                selectedItem.IsChecked = true; // the selected... let us make it sticky
            }

            frequencyDropdown.MenuItemMetaDataList = frequencyDropdownCaptionList;

        }

        private MenuItemMetaData GetFrequencyCommandData(string caption, int frequencyCode)
        {
            // All menu items share this one command and differ only in CommandParam.
            var command = ViewModel.FrequecySelectedActionCommand;

            var itemDescription = new MenuItemMetaData()
            {
                Caption = caption,
                Command = command,
                CommandParam = frequencyCode
            };

            return itemDescription;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Cleared first so the Closing handler does not refuse this close.
                if (ViewModel.isForMultipleUnpin)
                {
                    ViewModel.isForMultipleUnpin = false;
                }

                if (ViewModel?.CancelledActionCommand?.CanExecute(null)==true)
                {
                    ViewModel.CancelledActionCommand.Execute(null);
                }
            }

            DialogResult = false;
            Close();
        }

        private void RTBLabel_SizeChanged(object? sender, SizeChangedEventArgs? e)
        {
            // Once ResizeWindow has run, later label size changes are ignored until Loaded clears
            // the flags.
            if (isHeightCalibrated || isWidthCalibrated)
            {
                return;
            }

            double extentWidth = RTBLabel.ExtentWidth;
            double extentHeight =RTBLabel.ExtentHeight;

            if (ViewModel.RTFReference is not null) // the user reference prevails in any case
            {
                // Only positive reference extents replace the label's own; a zero or null extent
                // keeps the label's measured value.
                if (ViewModel.RTFReference.ExtentWidth is > 0)
                {
                    extentWidth = ViewModel.RTFReference.ExtentWidth.Value;
                }
                if (ViewModel.RTFReference.ExtentHeight is > 0)
                {
                    extentHeight = ViewModel.RTFReference.ExtentHeight.Value;
                }
            }
            else
            {
                // Without a reference, a manual call with null arguments has nothing to size by,
                // so only real size-change events continue.
                if (sender == null && e == null)
                {
                    return;
                }
            }

            // Checks the label itself even when reference extents exist. Lowering Height by one
            // forces a new layout pass, and the method returns without resizing, leaving the work
            // to a later call.
            if(RTBLabel.ExtentHeight < 1)
            {
                //force an update 
                Height--;
                return;
            }

            ResizeWindow(extentWidth, extentHeight);
        }

        private void ResizeWindow(double extentWidth, double extentHeight)
        {
            var source = PresentationSource.FromVisual(this);
            // TransformFromDevice.M11 converts device pixels to device-independent units, and
            // WorkingArea is in pixels. At 150% scaling M11 is about 0.667, so a 1920-pixel-wide
            // area minus the 50-pixel margin gives 1870 × 0.667 ≈ 1247 units.
            var dpi = source?.CompositionTarget?.TransformFromDevice.M11 ?? 1;

            var margin = 50;
            bool hasOverFlowWidth = false;
            bool hasOverFlowHeight = false;
            // Keeps the chrome around the label and swaps the label's width for the content's: a
            // 500-wide window with a 400-wide label and a 600 extent gives 700.
            double width = Width - RTBLabel.ActualWidth + extentWidth;
            if ((screen.WorkingArea.Width - margin) * dpi < width)
            {
                hasOverFlowWidth = true;
                width = (screen.WorkingArea.Width - margin) * dpi;
            }

            double height = Height - RTBLabel.ActualHeight + extentHeight;

            if ((screen.WorkingArea.Height - margin) * dpi < height)
            {
                hasOverFlowHeight = true;
                height = (screen.WorkingArea.Height - margin) * dpi;
            }

            // A clamped width brings a horizontal scroll bar, which takes height, and a clamped
            // height brings a vertical one, which takes width. The bar size is added after the
            // clamp.
            if (hasOverFlowWidth)
            {
                height += SystemParameters.HorizontalScrollBarHeight;
            }

            if (hasOverFlowHeight)
            {
                width += SystemParameters.VerticalScrollBarWidth;
            }

            //we round here to avoid artifacted scroll bars.
            width = Math.Round(width);
            // Setting Min, Max and Width to the same value locks the width, never below
            // defaultMinWidth.
            MaxWidth = Width = MinWidth = width < defaultMinWidth ? defaultMinWidth : width;
            isWidthCalibrated = true;
            height = Math.Round(height);
            // One unit of slack above the height lets the Height++ nudge below take effect.
            MaxHeight = height + 1;
            Height = MinHeight = height;
            isHeightCalibrated = true;

            if (screen is not null)
            {
                // Centres on the working area in device-independent units; a positive topOffset
                // moves the window up.
                Left = (screen.WorkingArea.Width * dpi) / 2 + screen.WorkingArea.X * dpi - this.ActualWidth / 2;
                Top = (screen.WorkingArea.Height * dpi) / 2 + screen.WorkingArea.Y * dpi - this.Height / 2 - topOffset;
            }

            //force fixing scroll bars sizes.
            Dispatcher.BeginInvoke(() =>
            {
                // Queued on the dispatcher so it runs after the size changes above. Turning the
                // bars off, nudging the height up and back, then restoring Auto makes the label
                // recheck its scroll bars at the final size.
                RTBLabel.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                RTBLabel.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                Height++;
                Height--;
                RTBLabel.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                RTBLabel.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            });
        }
        /// <summary>
        /// Extents measured for a message in the hidden control; both stay 0 unless set.
        /// </summary>
        class RichTextBoxMessageResult
        {
            public double ExtentHeight { get; set; } = 0;
            public double ExtentWidth { get; set; } = 0;
        }
        private Task<RichTextBoxMessageResult?> GetRTFMessageExtent(string rtfDocument)
        {
            var tcs = new TaskCompletionSource<RichTextBoxMessageResult?>();


            // Drops the first child, the control left from an earlier measurement, before adding a
            // new one.
            if (hiddenRichTextBoxGrid.Children.Count > 0)
            {
                hiddenRichTextBoxGrid.Children.Remove(hiddenRichTextBoxGrid.Children[0]);
            }
            // Hidden rather than Collapsed, because WPF still measures hidden elements, so the
            // extent becomes available without the control being shown.
            var rtbControl = new RichTextBoxControl()
            {
                Padding = new Thickness(0, 2, 0, 2),
                Visibility = Visibility.Hidden
            };

            hiddenRichTextBoxGrid.Children.Add(rtbControl);
            hiddenRichTextBoxGrid.Visibility = Visibility.Hidden;

            RoutedEventHandler loadedEventHandler = null;
            loadedEventHandler = async (_, _) =>
            {
                // Detaches at once so a second Loaded cannot complete the task again, which
                // TaskCompletionSource rejects with an exception.
                rtbControl.richTextEditor.Document.Loaded -= loadedEventHandler;

                // Polls up to six times, 100 ms apart (about 500 ms in all), because the extent
                // can still be zero when the document loads. On the sixth miss the result is null,
                // and Loaded leaves the reference unchanged.
                for (int secondPass=0; secondPass < 6 ; secondPass++)
                {
                    if(rtbControl.richTextEditor.ExtentHeight > 0)
                    {
                        var results = new RichTextBoxMessageResult()
                        {
                            ExtentHeight = rtbControl.richTextEditor.ExtentHeight,
                            ExtentWidth = rtbControl.richTextEditor.ExtentWidth,
                        };

                        hiddenRichTextBoxGrid.Visibility = Visibility.Collapsed;
                        tcs.SetResult(results);
                        break;
                    }
                    else
                    {
                        if (secondPass == 5)
                        {
                            hiddenRichTextBoxGrid.Visibility = Visibility.Collapsed;
                            tcs.SetResult(null);
                            break;
                        }
                    }
                    await Task.Delay(100);
                }
            };

            // Subscribed before the content is set so the Loaded event is not missed; the returned
            // task completes only from this handler.
            rtbControl.richTextEditor.Document.Loaded += loadedEventHandler;
            rtbControl.SetRichTextFormatContent(rtfDocument);
            return tcs.Task;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove requires the left button to be held, hence the check.
                this.DragMove();
            }
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click expands the clicked item if it can be expanded, otherwise collapses
            // it.
            if ((sender as FrameworkElement).DataContext is PropertyHierarchyItem treeDataContext)
            {
                var items = ListUtils.New(treeDataContext);
                if (PropertyHierarchyItem.CanExpandItems(items))
                {
                    PropertyHierarchyItem.ExpandItems(items);
                    return;
                }

                if (PropertyHierarchyItem.CanCollapseItems(items))
                {
                    PropertyHierarchyItem.CollapseItems(items);
                }
            }
        }

        private void dependentElementsTreeControl_SelectedItemChanged(object sender,RoutedPropertyChangedEventArgs<object> e)
        {
            if(sender is PropertyItemTreeView treeView && ViewModel != null)
            {
                // An empty or missing selection is stored as null, not as an empty list.
                if (treeView.SelectionHandler?.SelectedList?.Any() == true)
                {
                    ViewModel.SelectedItems = treeView.SelectionHandler?.SelectedList?.ToList();
                }
                else
                {
                    ViewModel.SelectedItems = null;
                }
                
            }
            
        }
    }
}
