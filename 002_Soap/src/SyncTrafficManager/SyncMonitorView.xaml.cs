/*
 * Window whose closing detaches its own handler and asks the shared view model singleton to purge
 * its projects and reset.
 */
using System.Windows;
using Soap.Windows;

namespace Soap.SyncTrafficManager
{
   public partial class SyncMonitorView : SoapWindow
   {
      public SyncMonitorView( Window parentWindow )
      : base( parentWindow, false, true, true, false, false, false, false )
      {
         InitializeComponent();

         Closed += SyncMonitorView_Closed;
      }

      private void SyncMonitorView_Closed( object sender, System.EventArgs e )
      {
         Closed -= SyncMonitorView_Closed;

         // The view model is a singleton, so its state outlives this window unless it is reset
         // here.
         SyncMonitorViewModel.Instance.CloseViewPurgeProjectsAndResetViewModel();
      }

      private void CloseButton_Click( object sender, RoutedEventArgs e )
      {
         Close();
      }
   }
}
