namespace Soap.Windows {
    using System;
    using System.Windows;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using System.Runtime.CompilerServices;
    using System.CodeDom.Compiler;
    
    
    public class SoapWindow : System.Windows.Window, Soap.MVVM.IAssociatedWindow {
        private bool isLocationChanged = false;
        private bool isSizeChanged = false;
        private bool hideMinMaxButton = false;
        private bool hideCloseButton = false;
        private bool useSizeAndLocation = false;
        private bool ignoreSize = false;
        private bool isWhiteDialog = false;
        
        private double height;
        

        private double width;
        
        private double left;
        
        private double top;
        
        private bool _isClosed = false;

        protected double topOffset;

        public SoapWindow(System.Windows.Window parentWidnow, bool activeAsParent = false, bool hideMinMaxButton = true, bool useSizeAndLocation = true, bool ignoreSize = false, bool isWhiteDialog = false, bool hideCloseButton = false, bool isModal = false) {
            this.hideMinMaxButton = hideMinMaxButton;
            this.useSizeAndLocation = useSizeAndLocation;
            this.ignoreSize = ignoreSize;
            this.isWhiteDialog = isWhiteDialog;
            this.hideCloseButton = hideCloseButton;
            this.isModal = isModal;

            // Without an explicit parent, the owner comes from the host application, or from the
            // active window when activeAsParent is set.
            if (parentWidnow == null) {
                if (activeAsParent) {
                    MVVM.RevitParentWindow.SetActiveWindowAsParent(this);
                }
                else {
                    MVVM.RevitParentWindow.SetRevitAsParent(this);
                }
            }
            else {
                bool isClosed = false;
                try {
                    // WPF throws if Owner is set to a closed window, so a closed SoapWindow parent
                    // is skipped.
                    isClosed = (parentWidnow as SoapWindow)?.IsClosed ?? false;
                }
                catch { }
                if (!isClosed) this.Owner = parentWidnow;
            }

            this.Loaded += SoapWindow_Loaded;
            this.Closing += SoapWindow_Closing;
            this.Closed += SoapWindow_Closed;

            if (useSizeAndLocation) {
                Utils.UIUtils.ApplyWindowSizeAndLocation(this, null, ignoreSize);
            }
        }

        /// <summary>
        /// The form the project group dialogs call by name: an owned window whose close button may
        /// be hidden and whose size may be fixed.
        /// </summary>
        public SoapWindow(bool noResize, System.Windows.Window parent, bool hideCloseButton) : this(parent, hideCloseButton: hideCloseButton) {
            if (noResize) this.ResizeMode = ResizeMode.NoResize;
        }

        public bool IsModal { get => isModal; set => isModal = value; }

        public bool IsClosed { get => _isClosed; set => _isClosed = value; }

        public List<KeyValuePair<string, object>> ExtraParams { get => _extraParams; set => _extraParams = value; }

        protected virtual async void SoapWindow_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            if (hideMinMaxButton)
                MVVM.RevitParentWindow.HideMinimizeMaximizeButton(this,hideCloseButton);
            
            if (useSizeAndLocation) {
                // Placement is applied again after load, and the baseline below is taken from the
                // result. Comparing at closing then counts only what the user changed.
                Utils.UIUtils.ApplyWindowSizeAndLocation(this,null,ignoreSize);
                if (!ignoreSize) {
                    height = this.Height;
                    width = this.Width;
                }
                left = this.Left;
                top = this.Top;

                // Removing before adding keeps one handler each, because Loaded can fire more than
                // once.
                this.LocationChanged -= SoapWindow_LocationChanged;
                this.LocationChanged += SoapWindow_LocationChanged;
                this.SizeChanged -= SoapWindow_SizeChanged;
                this.SizeChanged += SoapWindow_SizeChanged;
            }

            var rect = Utils.PersistentUIStateManager.Instance.GetWindowRect(this, null);
            if(rect!=null)ExtraParams = rect.ExtraParameters;

            if (isWhiteDialog) {
                var revitHandle = MVVM.RevitParentWindow.GetRevitMainWindowHandle();
                // The resize runs only when the host window handle exists and that application is
                // active.
                if (revitHandle != IntPtr.Zero && Win32.Functions.IsItActiveApplication(revitHandle)) {
                    await SystemCommandBasedResize();
                }
            }
        }

        private List<KeyValuePair<string, object>> _extraParams;

        private bool isModal = false;

        public virtual async Task SystemCommandBasedResize() {
            //Revit partitions the Win32 SC_SIZE command request by simulating the sizing action that reflected on the UI.
            // To acheive this, we simply manually initiate window resizing and cancel it. This gives Revit context/chance/trigger to activate inner graphic elements.

            var width = this.Width;
            this.Width = width + 1;
            // Yielding at Render priority lets a render pass happen at the wider size before the
            // width is restored.
            await this.Dispatcher.InvokeAsync(() => { }, DispatcherPriority.Render);
            this.Width = width;
            await Task.Delay(200);
            
            Windows.LLKeyPress.PostCharKey('(');
            Windows.LLKeyPress.PostCharKey('&');
            Windows.LLKeyPress.PostCharKey('(');
            Windows.LLKeyPress.PostCharKey((char)(27));
            //cancel
            
            Win32.Functions.SendSizeCommand(this);
        }

        private void SoapWindow_LocationChanged(object sender, EventArgs e) {
            isLocationChanged = true;
        }
        
        private void SoapWindow_SizeChanged(object sender, SizeChangedEventArgs e) {
            isSizeChanged = true;
        }
        
        protected virtual void SoapWindow_Closing(object sender, CancelEventArgs e) { 
            if(useSizeAndLocation) {
                // Placement is stored only if it changed or extra parameters exist, so an
                // untouched window doesn't rewrite saved state.
                if (SizeAndLocationChanged()||ExtraParams!=null) {
                    Utils.UIUtils.StoreWindowSizeAndLocation(this,extraParams: ExtraParams);
                }

                this.LocationChanged -= SoapWindow_LocationChanged;
                this.SizeChanged -= SoapWindow_SizeChanged;
            }
            
            this.Loaded -= SoapWindow_Loaded;
        }

        protected virtual void SoapWindow_Closed(object sender, EventArgs e) {
            IsClosed = true;
        }

        private bool SizeAndLocationChanged() {
            bool isChanged = false;

            if (isLocationChanged || isSizeChanged) {
                // Values are rounded so sub-pixel drift counts as no change. For example, 120.4
                // and 119.6 both round to 120.
                if (Math.Round(height) != Math.Round(this.Height) || Math.Round(width) != Math.Round(this.Width) || Math.Round(left) != Math.Round(this.Left) || Math.Round(top) != Math.Round(this.Top)) {
                    isChanged = true;
                }
            }

            return isChanged;
        }

        /// <summary>
        /// True when a size and location of this window were stored earlier.
        /// </summary>
        public bool WindowSizeLocationExists() {
            return Utils.PersistentUIStateManager.Instance.GetWindowRect(this, null) != null;
        }

        /// <summary>
        /// Centres the window on the work area of its screen (the owner's screen before it is shown).
        /// </summary>
        public static void PositionWindowToScreenCenter(Window window) {
            Window placed = window.IsLoaded || window.Owner == null ? window : window.Owner;
            var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(placed).Handle);
            var area = screen.WorkingArea;
            // The work area is in device pixels; the window's position is in device-independent units.
            var toDip = PresentationSource.FromVisual(placed)?.CompositionTarget?.TransformFromDevice ?? System.Windows.Media.Matrix.Identity;
            var origin = toDip.Transform(new Point(area.Left, area.Top));
            var size = toDip.Transform(new Vector(area.Width, area.Height));
            double windowWidth = double.IsNaN(window.Width) ? window.ActualWidth : window.Width;
            double windowHeight = double.IsNaN(window.Height) ? window.ActualHeight : window.Height;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = origin.X + (size.X - windowWidth) / 2;
            window.Top = origin.Y + (size.Y - windowHeight) / 2;
        }

        public Window GetWindow() { 
            return this;
        }

        public void CloseWindow(bool dialogResult=true) {
            // A window that is closed or not yet loaded is left alone.
            if (IsClosed || !IsLoaded) return;
            // Invoke lets callers on other threads close the window.
            this.Dispatcher.Invoke(() => {
                // A modal window is closed by setting DialogResult, which WPF allows only on a
                // window shown as a dialog.
                if (isModal)
                    DialogResult = dialogResult;
                else this.Close();
            });
        }

        object Soap.MVVM.IAssociatedWindow.DataContext {
            get => base.DataContext;
            set => base.DataContext = value;
        }
    }
}
