/*
 * Updates a Revit ribbon checklist button: loads its small and large icons and caption, and
 * enables or disables its toggle items other than the pause item.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using System.Linq;

namespace Soap.Utils;

/// <summary>
/// Revit ribbon helpers
/// </summary>
public class RevitRibbonUtils
{
	public static void SetImageAndMenuTitle(RibbonChecklistButton multiOptionPullDownMenuButton, string imageTitle, string menuText)
	{
		try
		{
			// Icons come from resources named title plus 16.png and 32.png; a failure is
			// swallowed, leaving earlier assignments applied.
			multiOptionPullDownMenuButton.Image = BitmapSourceUtils.CreateFromResource(imageTitle + "16.png");
			multiOptionPullDownMenuButton.LargeImage = BitmapSourceUtils.CreateFromResource(imageTitle + "32.png");
			multiOptionPullDownMenuButton.Text = menuText;
		}
		catch
		{
		}
	}

	public static void EnableOrDisableMenuItems(RibbonChecklistButton multiOptionPullDownMenuButton, bool isEnableMenuItems)
	{
		foreach (RibbonToggleButton toggleButton in multiOptionPullDownMenuButton.Items.Where(x => x is RibbonToggleButton).Cast<RibbonToggleButton>())
		{
			if (Convert.ToInt32(toggleButton.Id) != MultiOptionMenuItems.PauseMenuTitle.GetHashCode())
			{
				toggleButton.IsEnabled = isEnableMenuItems;
			}
		}
	}
}
