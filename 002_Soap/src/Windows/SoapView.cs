namespace Soap.Windows {
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Runtime.CompilerServices;
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    
    
    public class SoapView : System.Windows.Controls.UserControl, Soap.MVVM.IAssociatedView, System.ComponentModel.INotifyPropertyChanged {
        public SoapView() {
        }

        #region INotifyPropertyChanged Members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void RefreshProperty(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshAllProperties() {
            // This raises one notification for every public property, including the ones inherited
            // from UserControl.
            foreach (var vProp in GetType().GetProperties()) {
                RefreshProperty(vProp.Name);
            }
        }
        #endregion

        public object GetView() {
            return this;
        }

        /// <summary>
        /// This maps onto the element's own DataContext, so bindings in the view see what the view
        /// model layer sets.
        /// </summary>
        object Soap.MVVM.IAssociatedView.DataContext {
            get => base.DataContext;
            set => base.DataContext = value;
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PropertyChanged.Fody", "4.1.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected void RaisePropertyChanged(global::System.ComponentModel.PropertyChangedEventArgs eventArgs) {
            // The handler is copied to a local first, so a subscriber removed between the check
            // and the call cannot cause a null invocation.
            global::System.ComponentModel.PropertyChangedEventHandler changedEvent = this.PropertyChanged;
            if ((changedEvent != null)) {
                changedEvent(this, eventArgs);
            }
        }
    }
}
