/*
 * Code-behind for the sync-time timeline view, whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soap.ProjectCentral.Timeline.TimelineViews
{
    public partial class TimeToSyncTimelineView 
    {
        public TimeToSyncTimelineView()
        {
            InitializeComponent();
        }
    }
}
