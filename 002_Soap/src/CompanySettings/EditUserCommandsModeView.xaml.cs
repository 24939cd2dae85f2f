/*
 * Code-behind for the command-mode dialog. It widens the window for some languages and clears the
 * dependent options when a particular intervention mode is chosen.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings
{
	public partial class EditUserCommandsModeView
	{
		public EditUserCommandsModeView(Window parentWindow = null, bool enableFrequency = true) : base(parentWindow, false, true, true)
		{
			InitializeComponent();

			switch (Global.REVIT_LANGUAGE)
			{
				// German, Spanish, French
				case Autodesk.Revit.ApplicationServices.LanguageType.German:
				case Autodesk.Revit.ApplicationServices.LanguageType.Spanish:
				case Autodesk.Revit.ApplicationServices.LanguageType.French:
					// Width is set only when the frequency column is shown, matching the wider
					// columns the view model uses for these languages.
					if (enableFrequency) Width = 460;
					break;
				default:
					break;
			}
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		private void interventionModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is not null)
			{
				if (sender is ComboBox)
				{
					var dataContext = ((ComboBox)sender).DataContext;
					if (dataContext is not null)
					{
						if (dataContext is EditUserCommandsModeViewModel vm)
						{
							// The reset runs only once SnoozeSetting has a value, and only for the
							// mode whose integer value is 2. It clears the comment requirement,
							// snooze, edit and never options.
							if (vm.SnoozeSetting is not null)
							{
								if (vm.InterventionMode == 2)
								{
									vm.ReqComment = false;
									vm.SnoozeSetting = 0;
									vm.UserCanEdit = false;
									vm.AllowNever = false;
								}
							}
						}
					}
				}
			}
		}
	}
}
