/*
 * Implements IDisplayObject as a captioned, checkable item that raises change notifications so
 * bindings refresh. Setting Caption notifies DisplayText, DisplayTextOrderValue and Caption,
 * because both display properties read from it, while IsChecked and ToggleAction notify only
 * themselves. Each setter returns early on an equal value, so an assignment that changes nothing
 * raises no event.
 */
using System;
using static Soap.CustomControls.EditableComboBox;
using Soap.MVVM;

namespace Soap.CompanySettings
{
    public class DisplayObjectWithPayload : NotifyPropertyBase, IDisplayObject
    {
        #region Implementation of IDisplayObject

        private string caption;
        public string DisplayText 
        { 
            get
            {
                return Caption;
            } 
        }
        public string Caption
        {
            get => caption;
            set
            {
                // Ordinal comparison means a change of letter case alone, "abc" to "ABC", still
                // counts as a change.
                if (string.Equals(caption, value, StringComparison.Ordinal))
                {
                    return;
                }

                caption = value;
                OnPropertyChanged(nameof(DisplayText));
                OnPropertyChanged(nameof(DisplayTextOrderValue));
                OnPropertyChanged(nameof(Caption));
            }
        }
        private bool isChecked;
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }

                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }
        #endregion
        public string DisplayTextOrderValue => DisplayText;
        private Action toggleAction;
        public Action ToggleAction
        {
            get => toggleAction;
            set
            {
                if (object.Equals(toggleAction, value))
                {
                    return;
                }

                toggleAction = value;
                OnPropertyChanged(nameof(ToggleAction));
            }
        }

        /// <summary>
        /// Going through the setter means an IsChecked notification is raised; ToggleAction is not
        /// invoked here.
        /// </summary>
        public bool Toggle()
        {
            IsChecked = !IsChecked;
            return IsChecked;
        }



        /// <summary>
        /// Match by DisplayObject's value instead of by identity. I.e. return True when value.IsChecked == this.IsChecked
        /// </summary>
        public bool MatchByValue(object value)
        {
            // Captions are ignored, so items with equal IsChecked match; null or any other type
            // gives false.
            if (value is DisplayObjectWithPayload other)
            {
                return other.IsChecked == this.IsChecked;
            }

            return false;
        }
    }
}
