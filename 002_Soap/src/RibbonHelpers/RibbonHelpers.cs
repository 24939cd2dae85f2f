/*
 * Builds Revit ribbon controls for the add-in. It makes Revit API push buttons, button data and
 * split buttons that are bound to external command classes, and Autodesk.Windows toggle, split and
 * plain buttons that are wired to WPF ICommand handlers. An instance keeps the assembly path and
 * namespace prefix given to its constructor, and every Revit API button binds to the class named
 * by that prefix joined to a command name. Icons are looked up in resources by adding "32.png" and
 * "16.png" to an image base name. A failed lookup leaves that icon unset and the button is still
 * built.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Soap.RibbonHelpers
{
    public class RibbonHelpers
    {
        /// <summary>
        /// These two fields are read only by the PushButtonData paths; the Autodesk.Windows buttons
        /// run through ICommand instead.
        /// </summary>
        private string currentDll = "";
        private string currentNamespace = "";
        
        public RibbonHelpers(string targetDll, string targetNameSpace)
        {
            currentDll = targetDll;
            currentNamespace = targetNameSpace;
        }

        internal PushButton CreatePushButton(Autodesk.Revit.UI.RibbonPanel targetPanel, string targetName, string targetImage, string targetCommand, string targetToolTip, string targetDescrip = "" )
		{
            // The class name is a plain concatenation with no separator, so "Soap.Commands." plus
            // "Run" gives "Soap.Commands.Run". The prefix therefore needs its own trailing dot.
            // The name is used both as the internal name and as the visible text.
            PushButton pb = targetPanel.AddItem(new PushButtonData(targetName, targetName, currentDll, currentNamespace+targetCommand)) as PushButton;
			try
			{
				// With targetImage "Icons.Run" this looks up "Icons.Run32.png". Each size has its
				// own try, so a missing large icon does not stop the small one from loading.
				var icon32 = BitmapSourceUtils.CreateFromResource(targetImage + "32.png");
                
                pb.LargeImage = icon32;
            }
			catch (Exception)
			{
			}
			try
			{
				var icon16 = BitmapSourceUtils.CreateFromResource(targetImage + "16.png");
        pb.Image = icon16;
			}
			catch (Exception)
			{
			}
			// The tooltip and description are set whether or not the icons loaded.
			pb.ToolTip = targetToolTip;
            pb.LongDescription = targetDescrip;
            return pb;
		}

        public PushButtonData CreatePushButtonData(string targetName, string targetImage, string targetCommand, string targetToolTip, string targetDescrip = "", string targetText="")
        {

            // A null or empty text falls back to the internal name, so the button shows its name
            // as its label.
            if (string.IsNullOrEmpty(targetText))
            {
                targetText = targetName;
            }

            // The data is returned without being placed on a panel. It is meant to be passed to
            // CreateSplitButton or added by the caller.
            PushButtonData pb = new PushButtonData(targetName, targetText, currentDll, currentNamespace + targetCommand);
            try
            {
                var icon32 = BitmapSourceUtils.CreateFromResource(targetImage + "32.png");
                
                pb.LargeImage = icon32;
            }
            catch (Exception)
            {
            }
            try
            {
                var icon16 = BitmapSourceUtils.CreateFromResource(targetImage + "16.png");
                pb.Image = icon16;
            }
            catch (Exception)
            {
            }
            pb.ToolTip = targetToolTip;
            pb.LongDescription = targetDescrip;
            return pb;
        }
        /// <summary>
        /// This method is static and takes any Autodesk.Windows RibbonItem, so the toggle builder
        /// can reuse it. The large and small icons fail independently.
        /// </summary>
        internal static void SetImage(Autodesk.Windows.RibbonItem toggleButton, string targetImage)
        {
            try
            {
                var icon32 = BitmapSourceUtils.CreateFromResource(targetImage + "32.png");
                toggleButton.LargeImage = icon32;
            }
            catch (Exception)
            {
            }
            try
            {
                var icon16 = BitmapSourceUtils.CreateFromResource(targetImage + "16.png");
                toggleButton.Image = icon16;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The toggle is created but not added to any panel, so the caller must insert it. Clicking
        /// it runs the given command with commandParam.
        /// </summary>
        internal RibbonToggleButton CreateRibbonToggleButtonData(string targetName, string targetImage, System.Windows.Input.ICommand command, object commandParam, string targetToolTip)
        {
            RibbonToggleButton toggleButton = new RibbonToggleButton();

            toggleButton.Text = targetName;
            toggleButton.Size = Autodesk.Windows.RibbonItemSize.Large;
            toggleButton.ShowText = true;
            SetImage(toggleButton, targetImage); // Use the existing SetImage function to set the icons

            toggleButton.CommandHandler = command;
            toggleButton.CommandParameter = commandParam;
            toggleButton.ToolTip = targetToolTip;

            return toggleButton;
        }

        internal SplitButton CreateSplitButton(Autodesk.Revit.UI.RibbonPanel targetPanel, IList<PushButtonData> targetPushButtons)
        {
            // An empty list adds nothing and returns null, so callers must check the result before
            // using it.
            SplitButton sb = null;
            if (targetPushButtons.Count > 0)
            {
                // The first button's Name becomes both the name and the text of the split button.
                // Every item is then added in list order.
                string buttonName = targetPushButtons.FirstOrDefault().Name;
                sb = targetPanel.AddItem(new SplitButtonData(buttonName, buttonName)) as SplitButton;
                foreach (PushButtonData pb in targetPushButtons)
                {
                    sb.AddPushButton(pb);
                }
            }

            return sb;
        }

        internal RibbonSplitButton CreateRibbonSplitButtonData(string targetName, string targetImage, ICommand command, object commandParam, string targetToolTip, bool isSynchronizedWithCurrentItem)
        {
            RibbonSplitButton toggleButton = new RibbonSplitButton();
            toggleButton.Name = targetName;
            toggleButton.Text = targetName;
            toggleButton.Size = RibbonItemSize.Large;
            toggleButton.ShowText = true;
            toggleButton.IsSplit = true; // Property to render the button with drop-down options
            toggleButton.Orientation = System.Windows.Controls.Orientation.Vertical;
            toggleButton.IsSynchronizedWithCurrentItem = isSynchronizedWithCurrentItem; // Property to synchronize text and icon with the selected item

            // Set Image, make sure the targeted images exist in the Resources folder
            try
            {
                // Both sizes share one try. If the 16px lookup throws, the 32px icon is never
                // assigned, unlike SetImage where each size is handled separately.
                toggleButton.Image = BitmapSourceUtils.CreateFromResource(targetImage + "16.png");
                toggleButton.LargeImage = BitmapSourceUtils.CreateFromResource(targetImage + "32.png");
            }
            catch
            {
            }

            // The command handler runs with commandParam when the split button is clicked. The
            // button is returned unplaced.
            toggleButton.CommandHandler = command;
            toggleButton.CommandParameter = commandParam;                
            toggleButton.ToolTip = targetToolTip;


            return toggleButton;
        }

        internal Autodesk.Windows.RibbonButton CreateRibbonButtonData(string targetName, string targetImage, ICommand command, object commandParam, string targetToolTip)
        {
            Autodesk.Windows.RibbonButton toggleButton = new Autodesk.Windows.RibbonButton();
            toggleButton.Text = targetName;
            toggleButton.Size = RibbonItemSize.Large;
            toggleButton.ShowText = true;

            // Set Image, make sure the targeted images exist in the Resources folder
            try
            {
                // As in the split button, a failed small icon skips the large one.
                toggleButton.Image = BitmapSourceUtils.CreateFromResource(targetImage + "16.png");
                toggleButton.LargeImage = BitmapSourceUtils.CreateFromResource(targetImage + "32.png");
            }
            catch
            {
            }

            toggleButton.CommandHandler = command;
            toggleButton.CommandParameter = commandParam;
            toggleButton.ToolTip = targetToolTip;

            return toggleButton;
        }
        /// <summary>
        /// Returns a new separator that is not attached anywhere; the caller adds it between items.
        /// </summary>
        internal Autodesk.Windows.RibbonSeparator AddRibbonButtonSeparator()
        {
            Autodesk.Windows.RibbonSeparator sep = new Autodesk.Windows.RibbonSeparator();

            return sep;
        }        
    }
}
