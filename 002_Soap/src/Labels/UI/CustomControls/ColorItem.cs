/*
 * A bindable palette entry that pairs a hex colour string with its brush and a selection flag.
 * Each setter raises RefreshProperty only on a real change: ColorHex is compared ordinally, and
 * the brush is compared with Equals.
 */
using System;
using System.Windows.Media;
using Soap.MVVM;

namespace Soap.Labels.UI.CustomControls
{
    public class ColorItem : NotifyPropertyBase
    {
        private string _colorHex;
        public string ColorHex
        {
            get { return _colorHex; }
            set
            {
                if (string.Equals(_colorHex, value, System.StringComparison.Ordinal)) return;
                _colorHex = value; RefreshProperty(nameof(ColorHex));
            }
        }

        private SolidColorBrush _colorBrush;
        public SolidColorBrush ColorBrush { get { return _colorBrush; } set { if (Equals(_colorBrush, value)) return; _colorBrush = value; RefreshProperty(nameof(ColorBrush)); } }

        private bool _isSelected;
        /// <summary>
        /// The palette picker rewrites this flag for every entry on each selection, so at most one
        /// entry with a matching hex is selected.
        /// </summary>
        public bool IsSelected { get => _isSelected; set { if (_isSelected == value) return; _isSelected = value; RefreshProperty(nameof(IsSelected)); } }
    }
}
