using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for TagManagerControl.xaml
    /// </summary>
    public partial class TagManagerControl : UserControl
    {
        public TagManagerControl()
        {
            InitializeComponent();
        }
        public IEnumerable<ITaggable> TagList
        {
            // No default value is registered, so this reads null until set or bound. A cast is
            // needed because GetValue returns an object.
            get { return (IEnumerable<ITaggable>)GetValue(TagListProperty); }
            set { SetValue(TagListProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TagList.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TagListProperty =
            DependencyProperty.Register("TagList", typeof(IEnumerable<ITaggable>), typeof(TagManagerControl));

    }
}
