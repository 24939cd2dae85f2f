using System;
using System.Windows;
using Soap.Windows;
using System.Windows.Input;

namespace Soap.MVVM
{
    /// <summary>
    /// Base for view models. It holds the busy cursor state, the dialog result, links to the owning
    /// window and view, and the dispose pattern.
    /// </summary>
    public class ViewModelBase : NotifyPropertyBase, System.IDisposable
    {
        public ViewModelBase()
        {
        }

        private Cursor _cursorState;
        public Cursor NormalCursor = Cursors.Arrow;
        public Cursor WaitCursor = Cursors.Wait;

        public System.Windows.Input.Cursor CursorState { get => _cursorState;
            set
            {
                if(Equals(_cursorState, value)) return;
                _cursorState = value;
                RefreshProperty(nameof(CursorState));
            }
        }

        private bool _isBusy;

        public bool IsBusy { get => _isBusy;
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                RefreshProperty(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Views bind to CursorState and IsBusy. These two methods keep both in step.
        /// </summary>
        public void SetBusyCursor()
        {
            this.CursorState = this.WaitCursor;
            this.IsBusy = true;
        }

        public void SetNormalCursor()
        {
            this.CursorState = this.NormalCursor;
            this.IsBusy = false;
        }

        bool _dialogResult;

        public bool DialogResult
        {
            get => _dialogResult;
            set
            {
                if (_dialogResult == value) return;
                _dialogResult = value;
                RefreshProperty(nameof(DialogResult));
            }
        }

        /// <summary>
        /// Only sets DialogResult. AssociatedWindow is not touched.
        /// </summary>
        public virtual void ConfirmDialog()
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Gets the AssociatedWindow object as a SoapWindow.
        /// Use this in the viewmodel if a SoapWindow is associated with view
        /// </summary>
        public SoapWindow? AssociatedSoapWindow
        {
            get
            {
                // A null window passes through. A window that is not a SoapWindow makes this cast
                // throw InvalidCastException.
                return (SoapWindow?)this.AssociatedWindow;
            }
        }

        IAssociatedWindow _associatedWindow;
        /// <summary>
        /// Allows manipulation of a view's window object via the viewmodel.
        /// If the view is a child of another view, then disposing of this viewmodel does not need to be called.
        /// </summary>
        public virtual IAssociatedWindow? AssociatedWindow
        {
            get => _associatedWindow;
            set
            {
                if (Equals(_associatedWindow, value)) return;
                _associatedWindow = value;
                // AssociatedSoapWindow is read from the same field, so it is notified as well.
                RefreshProperty(nameof(AssociatedSoapWindow));
                RefreshProperty(nameof(AssociatedWindow));
            }
        }

        IAssociatedView _associatedView;
        /// <summary>
        /// Allows manipulation of a view from the viewmodel.
        /// </summary>
        public virtual IAssociatedView? AssociatedView
        {
            get => _associatedView;
            set
            {
                if (Equals(_associatedView, value)) return;
                _associatedView = value;
                RefreshProperty(nameof(AssociatedView));
            }
        }

        /// <summary>
        /// In WPF, setting DialogResult closes a window opened with ShowDialog and throws for a
        /// window that was not. Nothing happens when no window is attached.
        /// </summary>
        public virtual void AttemptCloseAssociatedWindow(bool dialogResult)
        {
            if (this.AssociatedWindow?.GetWindow() is not null)
            {
                this.AssociatedWindow.GetWindow().DialogResult = dialogResult;
            }
        }

        /// <summary>
        /// Closes without setting a dialog result. Nothing happens when AssociatedWindow is null.
        /// </summary>
        public virtual void AttemptCloseAssociatedWindow()
        {
            this.AssociatedWindow?.GetWindow().Close();
        }

        /// <summary>
        /// Returns the view model unchanged so the call can wrap construction. Objects that are not
        /// ViewModelBase, or have no view, pass through untouched.
        /// </summary>
        public static T BindDataContextToView<T>(T viewModel)
        {
            if (viewModel is ViewModelBase viewModelBase && 
                viewModelBase.AssociatedView is not null)
            {
                viewModelBase.AssociatedView.DataContext = viewModel;
            }

            return viewModel;
        }

        /// <summary>
        /// Same as BindDataContextToView, but sets the window's DataContext.
        /// </summary>
        public static T BindDataContextToWindow<T>(T viewModel)
        {
            if (viewModel is ViewModelBase viewModelBase &&
                viewModelBase.AssociatedWindow is not null)
            {
                viewModelBase.AssociatedWindow.DataContext = viewModel;
            }

            return viewModel;
        }

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Cleanup runs once. DisposeManaged runs only from Dispose, never from the finalizer,
        /// since other managed objects may already be finalized by then.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DisposeManaged();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        ///  Override this to dispose of only specific objects or properties owned by this class.
        /// Some viewmodels may be shared by multple views, so it is important to dispose of objects and
        /// other objects on an individual basis.
        /// 
        /// If this viewmodel is used to create multiple windows, the setter for AssociatedWindow 
        /// should be used to swap Window objects independently
        /// </summary>
        protected virtual void DisposeManaged()
        {
        }

        ~ViewModelBase()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    public static class ViewModelBaseExtensions
    {
        /// <summary>
        /// The call form of ViewModelBase.BindDataContextToView on the view model itself.
        /// </summary>
        public static T BindDataContextToView<T>(this T viewModel) where T : ViewModelBase => ViewModelBase.BindDataContextToView(viewModel);
    }
}
