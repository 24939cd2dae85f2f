/*
 * A bindable pair holding a group caption and a visible flag. Each setter acts only on a real
 * change, then reports the property name to both AddChangedState and RefreshProperty.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System;
using System.Collections.Concurrent;
using System.Text.Json.Serialization;

namespace Soap.Model
{
    public class GroupHolder : NotifyPropertyBase
    {
        private string groupCaption;
        public string GroupCaption
        {
            get => groupCaption;
            set
            {
                // Ordinal comparison, so a change of case alone, such as "a" to "A", counts as a
                // change. Setting the same string does nothing.
                if (!string.Equals(groupCaption, value, StringComparison.Ordinal))
                {
                    groupCaption = value;
                    AddChangedState(nameof(GroupCaption));
                    RefreshProperty("GroupCaption");
                }
            }
        }

        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // Assigning the current value again triggers neither call.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    AddChangedState(nameof(IsVisible));
                    RefreshProperty("IsVisible");
                }
            }
        }
    }
}
