/*
 * Holds the display data for one taggable entry: an id, a caption, tooltip text, whether it can be
 * deleted and the action that deletes it. Each setter raises PropertyChanged only when the value
 * actually changes.
 */
using System;
using System.ComponentModel;

namespace Soap.CustomControls
{
    public class TaggbleItem : INotifyPropertyChanged, ITaggable
    {
        private int _id;
        private string _caption;
        private string _toolTipCaption;
        private bool _isDeletable;
        private Action _deleteAction;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public Action DeleteAction
        {
            get { return _deleteAction; }
            set
            {
                // Delegate equality compares target and method, so assigning an equivalent
                // delegate raises no notification.
                if (Equals(_deleteAction, value))
                    return;

                _deleteAction = value;
                OnPropertyChanged(nameof(DeleteAction));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Caption
        {
            get { return _caption; }
            set
            {
                // string.Equals here is ordinal and case-sensitive, and two nulls count as equal.
                if (string.Equals(_caption, value))
                    return;

                _caption = value;
                OnPropertyChanged(nameof(Caption));
            }
        }

        public string ToolTipCaption
        {
            get { return _toolTipCaption; }
            set
            {
                if (string.Equals(_toolTipCaption, value))
                    return;

                _toolTipCaption = value;
                OnPropertyChanged(nameof(ToolTipCaption));
            }
        }

        public bool IsDeletable
        {
            get { return _isDeletable; }
            set
            {
                if (_isDeletable == value)
                    return;

                _isDeletable = value;
                OnPropertyChanged(nameof(IsDeletable));
            }
        }

        /// <summary>
        /// A null name, the default, tells listeners that all properties changed; the setters here
        /// always pass their own name.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
