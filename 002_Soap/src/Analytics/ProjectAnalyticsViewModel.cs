/*
 * View model for the project analytics window; it adds no members of its own to ViewModelBase.
 */
using Soap.MVVM;
using Soap.Models;
using System.Windows;
using PropertyChanged;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Soap.Utils;
using System.Windows.Markup;
using UIFramework;

namespace Soap.Analytics
{
    public class ProjectAnalyticsViewModel : ViewModelBase
    {
        public ProjectAnalyticsViewModel()
        {

        }
    }
}
