/*
 * Code-behind for a XAML view whose constructor only loads its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soap.ProjectCentral.Timeline
{
    public partial class MultiPointTimelineWithUserView 
    {
        public MultiPointTimelineWithUserView()
        {
            InitializeComponent();
        }
    }
}
