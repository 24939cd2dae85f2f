/*
 * Code-behind for a dialog whose OK button closes it with a true result, so the caller's
 * ShowDialog returns true.
 */
using Soap.Windows;
using System.Windows;

#nullable disable
namespace Soap.CompanySettings;

public partial class AddEditMasterPostableCommandView : SoapWindow
{
  public AddEditMasterPostableCommandView(Window parentWindow)
    : base(parentWindow, false, true, true, false, false, false, false)
  {
    // Loads the XAML-defined controls, which must happen before any of them are used.
    this.InitializeComponent();
  }

  private void BtnOk_Click(object sender, RoutedEventArgs e)
  {
    this.DialogResult = new bool?(true);
    this.Close();
  }
}
