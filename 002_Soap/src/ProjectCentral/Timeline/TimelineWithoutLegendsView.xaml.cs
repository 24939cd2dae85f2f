using System.Windows;

namespace Soap.ProjectCentral.Timeline
{
    public partial class TimelineWithoutLegendsView 
    {
        public TimelineWithoutLegendsView()
        {
            InitializeComponent();
            Loaded += TimelineWithoutLegendsView_Loaded;
        }

        //plz be careful when you want to sue cahrtName.ChartLegend = null inside your constructor
        //You may never see the required sideEffect or you may see a nullPointerException making you
        //think that the program is no longer controller.
        //Use the below method instead.
        private void TimelineWithoutLegendsView_Loaded(object sender, RoutedEventArgs e)
        {
            // The legend is hidden on Loaded rather than in the constructor. Earlier, the chart's
            // legend may not exist yet, so access can fail or have no effect.
            chartName.ChartLegend.Visibility = Visibility.Collapsed;
        }

       
    }
}
