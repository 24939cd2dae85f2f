/*
 * Code-behind whose constructor only loads the XAML markup. PopulateTimelines shares one instance
 * of this view between two timelines.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.ProjectCentral.Timeline.TimelineCharts;

namespace Soap.ProjectCentral.Timeline
{
    public partial class TimelineWithUsersView 
    {
        public TimelineWithUsersView()
        {
            InitializeComponent();
        }
    }
}
