/*
 * Declares a user control whose five bindable settings (an item source, display and value member
 * paths, a selected value and display text) are registered as dependency properties with null
 * defaults, so markup can set or bind them. The class holds no logic of its own: each CLR property
 * only reads or writes its registered dependency property, and the constructor loads the control's
 * markup through InitializeComponent.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    public partial class DropDownControl : UserControl
    {
        /// <summary>
        /// Typed as IEnumerable so any collection can be bound; with the null default the control
        /// has no items until a source is supplied.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
                nameof(Source), typeof(IEnumerable),
                typeof(DropDownControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register(
                nameof(DisplayMemberPath), typeof(string),
                typeof(DropDownControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ValueMemberPathProperty =
            DependencyProperty.Register(
                nameof(ValueMemberPath), typeof(string),
                typeof(DropDownControl), new PropertyMetadata(null));

        /// <summary>
        /// Registered with plain PropertyMetadata rather than metadata flagged to bind two-way by
        /// default, so a binding that should receive the user's selection must state Mode=TwoWay
        /// explicitly.
        /// </summary>
        public static readonly DependencyProperty SelectedItemValueProperty =
            DependencyProperty.Register(
                nameof(SelectedItemValue), typeof(object),
                typeof(DropDownControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register(
                nameof(DisplayText), typeof(string),
                typeof(DropDownControl), new PropertyMetadata(null));

        public DropDownControl()
        {
            InitializeComponent();
        }

        public IEnumerable Source
        {
            get { return (IEnumerable)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public string ValueMemberPath
        {
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        /// <summary>
        /// Typed as object so the selected value can be of any type the value member path yields.
        /// </summary>
        public object SelectedItemValue
        {
            get { return GetValue(SelectedItemValueProperty); }
            set { SetValue(SelectedItemValueProperty, value); }
        }

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }
    }
}
