/*
 * Builds the rule window from its markup, then widens it to 580 when Revit runs in German, Spanish
 * or French.
 */
using System.Windows;
using Soap.Windows;

namespace Soap.CompanySettings.FileOpeningProtectionSettings
{
	public partial class FileTypeRuleView : SoapWindow
	{
		public FileTypeRuleView( Window parentWindow = null ) : base( parentWindow, false, true, true, false, false, false, false )
		{
			InitializeComponent();

			// This must come after InitializeComponent, or a width set in the markup would replace
			// 580.
			switch ( Global.REVIT_LANGUAGE )
			{
				case Autodesk.Revit.ApplicationServices.LanguageType.German:
				case Autodesk.Revit.ApplicationServices.LanguageType.Spanish:
				case Autodesk.Revit.ApplicationServices.LanguageType.French:
					Width = 580;
					break;
				default: break;
			}
		}
	}
}
