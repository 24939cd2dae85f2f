/*
 * Watches the hosting window's Win32 messages so that the page size is recalculated once a
 * user-driven resize has finished. The window hook can only be attached after the view is in a
 * window, so the first SizeChanged attaches it. At the end of a size/move, the work waits until
 * the dispatcher is idle. If the view grew taller, the new size is written to the DialogProfile,
 * PaginationAction is asked for a new page size, and the hook is removed; the next SizeChanged
 * attaches it again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Soap.CompanySettings.ProjectsFeed
{
    public partial class ProjectsTabContentView
    {
        /// <summary>
        /// Win32 messages sent when the user starts and ends moving or resizing a window.
        /// </summary>
        private const int WM_ENTERSIZEMOVE = 0x0231;    
        private const int WM_EXITSIZEMOVE = 0x0232;


        /// <summary>
        /// Size captured when a resize starts, compared with the size after it ends.
        /// </summary>
        private Size _sizeBeforeResize;
        private HwndSource _hwndSource;
        private double _lastDataLoadHeight;

        private ProjectsTabViewModel ViewModel => DataContext as ProjectsTabViewModel;

        public ProjectsTabContentView()
        {
            InitializeComponent();
            _hwndSource = null;
            Loaded += ProjectsTabContentView_Loaded;
            this.SizeChanged += ProjectsTabContentView_SizeChanged;
        }

        /// <summary>
        /// The profile's tab view size (which sizes the grid) and the page size follow the size the
        /// view has when it is loaded, once for each height: the first load runs before layout.
        /// </summary>
        private void ProjectsTabContentView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null && ActualHeight > 0 && ActualHeight != _lastDataLoadHeight)
            {
                _lastDataLoadHeight = ActualHeight;
                ViewModel.PaginationAction.CalculateAndUpdatePageSizeBeforeDataLoad();
            }
        }

        /// <summary>
        /// Attaches the hook only while none is held, so repeated size changes don't stack hooks.
        /// </summary>
        private void ProjectsTabContentView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_hwndSource == null)
            {
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    _hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
                    _hwndSource.AddHook(WndProc);
                }
            }
        }

        /// <summary>
        /// The message is never marked as handled and always returns zero, so the window's normal
        /// processing is unaffected.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {

            if (this == null || !IsInitialized || !IsLoaded)
            {
                return IntPtr.Zero;
            }

            // Skips messages while the dispatcher is shutting down, since queued work could no
            // longer run.
            if (Dispatcher == null || Dispatcher.HasShutdownStarted)
            {
                return IntPtr.Zero;
            }

            var window = Window.GetWindow(this);
            if (window == null)
            {
                return IntPtr.Zero;
            }

            switch (msg)
            {
                case WM_ENTERSIZEMOVE:
                    _sizeBeforeResize = new Size(ActualWidth, ActualHeight);
                    break;
                case WM_EXITSIZEMOVE:
                    if (Dispatcher != null && !Dispatcher.HasShutdownStarted)
                    {
                        // Runs at ApplicationIdle so that layout has settled and ActualHeight
                        // reflects the final size.
                        Dispatcher.BeginInvoke(() =>
                        {
                            if (this == null || !IsInitialized || !IsLoaded)
                            {
                                return;
                            }

                            var sizeAfterResize = _sizeBeforeResize;
                            sizeAfterResize = new Size(ActualWidth, ActualHeight);
                            const double threshold = 1.0;
                            bool hasSignificantHeightChange = Math.Abs(_sizeBeforeResize.Height - sizeAfterResize.Height) > threshold;
                            bool isHeightIncreased = sizeAfterResize.Height > _sizeBeforeResize.Height;

                            // Only growth of more than 1 unit triggers a recalculation; shrinking
                            // and tiny changes are ignored.
                            if (hasSignificantHeightChange && isHeightIncreased)
                            {
                                if (ViewModel.DialogProfile != null)
                                {
                                    if (ViewModel.DialogProfile.TabViewHeight != this.ActualHeight)
                                    {
                                        ViewModel.DialogProfile.TabViewHeight = this.ActualHeight;
                                    }
                                    if (ViewModel.DialogProfile.TabViewWidth != this.ActualWidth)
                                    {
                                        ViewModel.DialogProfile.TabViewWidth = this.ActualWidth;
                                    }
                                }

                                ViewModel.PaginationAction.CalculateAndUpdatePageSize(ActualHeight, ActualWidth);
                                // After this, resizes are not tracked until SizeChanged attaches
                                // the hook again.
                                CleanupHooks();
                            }
                        }, DispatcherPriority.ApplicationIdle);
                    }
                    break;
            }

            return IntPtr.Zero;
        }


        private void CleanupHooks()
        {
            if (_hwndSource != null)
            {
                _hwndSource.RemoveHook(WndProc);
                _hwndSource = null;
            }
        }
    }
}
