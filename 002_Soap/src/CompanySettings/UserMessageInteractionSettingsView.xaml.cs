/*
 * Dialog window for editing user message interaction settings, bound to a
 * UserMessageInteractionSettingsViewModel through its DataContext. For pin protection settings
 * shown in German, Spanish or French Revit, it widens to 600. The OK button closes it with a true
 * dialog result.
 */
using Soap.Mapping;
using Soap.MVVM;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings
{
  /// <summary>
  /// Interaction test message Interaction Message Dialog.
  /// </summary>
  public partial class UserMessageInteractionSettingsView : SoapWindow
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="UserMessageInteractionSettingsView"/> class.
    /// </summary>
    public UserMessageInteractionSettingsView(Window parentWindow, CustomControls.UserMessageSettingsType messageSettingsType)
      : base(parentWindow, false, true, true, false, false, false, false)
    {
      this.InitializeComponent();
      var currentLanguage = Global.REVIT_LANGUAGE;

      // Only pin protection settings in these three languages are widened. Other types and
      // languages keep the default width.
      if (messageSettingsType == CustomControls.UserMessageSettingsType.PinProtection)
      {
        if (currentLanguage == Autodesk.Revit.ApplicationServices.LanguageType.German ||
             currentLanguage == Autodesk.Revit.ApplicationServices.LanguageType.Spanish ||
             currentLanguage == Autodesk.Revit.ApplicationServices.LanguageType.French)
        {
          this.Width = 600;
        }
      }
    }
    /// <summary>
    /// Yields null if DataContext is unset or of another type.
    /// </summary>
    public UserMessageInteractionSettingsViewModel ViewModel => this.DataContext as UserMessageInteractionSettingsViewModel;

    private void BtnOk_Click(object sender, RoutedEventArgs e)
    {
      // A true DialogResult lets the caller of ShowDialog tell OK apart from cancel.
      this.DialogResult = true;
      this.Close();
    }
  }
}
