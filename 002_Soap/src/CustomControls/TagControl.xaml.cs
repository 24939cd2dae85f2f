/*
 * Shows a bound ITaggable item and runs its delete action on button click, while static counters
 * record controls created and finalized, giving a live count of those not yet collected.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for TagControl.xaml
    /// </summary>
    public partial class TagControl : UserControl
    {
        public static int totalCount = 0;
        public static int removedCount = 0;
        private int instNumber;
        public TagControl()
        {
            // The count is taken before the increment, so the first control gets 0.
            instNumber = totalCount++;
            InitializeComponent();
            this.DataContextChanged += TagControl_DataContextChanged;
        }

        private void TagControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.DataContextChanged -= TagControl_DataContextChanged;
        }

        public static int currentCount => totalCount - removedCount;

        /// <summary>
        /// With 5 created and 2 finalized this reads "5 / 2 (3)".
        /// </summary>
        public static string status => $"{totalCount} / {removedCount} ({currentCount})";
        ~TagControl()
        {
            // A control counts as removed only once the garbage collector finalizes it.
            removedCount++;
        }

        public static readonly DependencyProperty TagItemProperty =
        DependencyProperty.Register("TagItem", typeof(ITaggable), typeof(TagControl));

        public ITaggable TagItem
        {
            get { return (ITaggable)GetValue(TagItemProperty); }
            set { SetValue(TagItemProperty, value); }
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no item is bound or it has no delete action.
            if (TagItem?.DeleteAction != null) TagItem.DeleteAction();
        }
    }
}
