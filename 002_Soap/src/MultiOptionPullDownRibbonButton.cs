/*
 * Builds the large split checklist button that pauses features. It holds a disabled title row, a
 * separator and seven checked toggle buttons, one per pausable feature. CreatePauseButton must run
 * first: it creates the button, stores it in a field and then fills it through
 * CreatePauseMenuItems, which writes into that field. The button carries the constructor's options
 * as its command parameter and a new MultiOptionRibbonMenuCommandHandler, which reads the toggles'
 * checked state and Ids when clicked.
 */
namespace Soap
{
    using Autodesk.Windows;
    using Soap.Revit.Commands;
    using Soap.Utils;
    using Soap.Extensions;

    public class MultiOptionPullDownRibbonButton
    {
        #region Fields

        /// <summary>
        /// Set by each CreatePauseButton call, and CreatePauseMenuItems adds its items here, so a
        /// second call builds a separate button.
        /// </summary>
        private RibbonChecklistButton pauseButton;
        private AdWindowsCommandParameterOptions pauseCommandParameterOptions;

        #endregion

        #region Constructors and Destructors

        public MultiOptionPullDownRibbonButton(AdWindowsCommandParameterOptions pauseCommandParameterOptions)
        {
            this.pauseCommandParameterOptions = pauseCommandParameterOptions;
        }

        #endregion

        #region Public Methods


        public RibbonChecklistButton CreatePauseButton(string name, string text, string toolTip, string imageTitle)
        {
            pauseButton = new RibbonChecklistButton();
            pauseButton.Name = name;
            pauseButton.Text = text;
            pauseButton.ToolTip = toolTip;
            // Both images load from resources named imageTitle plus 16.png or 32.png; for example,
            // "pause" gives pause16.png and pause32.png. Any load failure is swallowed, and the
            // button keeps whatever image was set before the failure.
            try
            {
                pauseButton.Image = BitmapSourceUtils.CreateFromResource(imageTitle + "16.png");
                pauseButton.LargeImage = BitmapSourceUtils.CreateFromResource(imageTitle + "32.png");
            }
            catch
            {
            }
            pauseButton.IsEnabled = true;
            pauseButton.Size = RibbonItemSize.Large; 
            pauseButton.Orientation = System.Windows.Controls.Orientation.Vertical;
            pauseButton.IsCheckable = true;
            pauseButton.ShowText = true;
            
            pauseButton.CommandHandler = new MultiOptionRibbonMenuCommandHandler();
            pauseButton.CommandParameter = pauseCommandParameterOptions;
            pauseButton.IsSplit = true;

            // This must come after the field is assigned, because CreatePauseMenuItems adds to
            // pauseButton rather than taking it as an argument.
            CreatePauseMenuItems();
            return pauseButton;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a plain menu item, used only for the title row. Because it is not a
        /// RibbonToggleButton, the handler's checked-item filters never count it.
        /// </summary>
        private RibbonMenuItem CreateRibbonMenuItem(
            MultiOptionMenuItems multiOptionMenuItems,
            string targetToolTip = "",
            string targetDescrip = "")
        {
            RibbonMenuItem rmenuItem = new RibbonMenuItem();
            rmenuItem.Id = multiOptionMenuItems.GetHashCode().ToString();
            rmenuItem.Name = multiOptionMenuItems.GetDescription();
            rmenuItem.Text = multiOptionMenuItems.GetDescription();
            rmenuItem.IsCheckable = true;
            rmenuItem.ShowImage = true;
            rmenuItem.IsEnabled = true;
            rmenuItem.IsVisible = true;
            rmenuItem.IsChecked = true;
            // The title is display-only: it can be neither checked nor clicked, even though
            // IsChecked was set true above.
            if (multiOptionMenuItems == MultiOptionMenuItems.PauseMenuTitle)
            {
                rmenuItem.IsCheckable = false;
                rmenuItem.IsEnabled = false;
            }

            // A null or empty tooltip falls back to the enum description, so the title row uses
            // its own text as its tooltip.
            if (!string.IsNullOrEmpty(targetToolTip))
            {
                rmenuItem.ToolTip = targetToolTip;
            }
            else
            {
                rmenuItem.ToolTip = multiOptionMenuItems.GetDescription();
            }
            rmenuItem.ResizeStyle = RibbonItemResizeStyles.Normal;
            rmenuItem.GroupLocation = Autodesk.Private.Windows.RibbonItemGroupLocation.Floating;
            return rmenuItem;
        }

        /// <summary>
        /// Builds one feature toggle. Its Id is the enum value's hash code as text. The handler
        /// converts it back with Convert.ToInt32 and compares it with (int) enum values, so both
        /// must give the same number for the toggle to change a flag.
        /// </summary>
        private RibbonToggleButton CreateMenuItemToggleButton(
MultiOptionMenuItems multiOptionMenuItems,
string targetToolTip = "",
string targetDescrip = "")
        {
            RibbonToggleButton toggleButton = new RibbonToggleButton();
            toggleButton.Id = multiOptionMenuItems.GetHashCode().ToString();
            toggleButton.Name = multiOptionMenuItems.GetDescription();
            toggleButton.Text = multiOptionMenuItems.GetDescription();
            toggleButton.IsCheckable = true;
            toggleButton.ShowImage = true;
            toggleButton.IsEnabled = true;
            toggleButton.IsVisible = true;
            // Every toggle starts checked, so pausing without touching the list pauses all seven
            // features.
            toggleButton.IsChecked = true;
            if (multiOptionMenuItems == MultiOptionMenuItems.PauseMenuTitle)
            {
                toggleButton.IsCheckable = false;
                toggleButton.IsEnabled = false;
            }

            if (!string.IsNullOrEmpty(targetToolTip))
            {
                toggleButton.ToolTip = targetToolTip;
            }
            else
            {
                toggleButton.ToolTip = multiOptionMenuItems.GetDescription();
            }
            toggleButton.ResizeStyle = RibbonItemResizeStyles.Normal;
            toggleButton.GroupLocation = Autodesk.Private.Windows.RibbonItemGroupLocation.Floating;
            return toggleButton;
        }



        /// <summary>
        /// Fixes the drop-down order: title, line separator, then toggles for file registration,
        /// incoming scanning, messages, sync properties, sync-with-central traffic, viewports and
        /// workset rules, each with a tooltip from resources.
        /// </summary>
        private void CreatePauseMenuItems()
        {
            pauseButton.Items.Add(CreateRibbonMenuItem(MultiOptionMenuItems.PauseMenuTitle));

            RibbonSeparator separator = new RibbonSeparator();
            separator.SeparatorStyle = RibbonSeparatorStyle.Line;
            pauseButton.Items.Add(separator);

            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.FileRegistration, Soap.Properties.Resources.PauseMenuItem_FileRegistrationToolTip));
            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.IncomingScanningAndProcessing, Soap.Properties.Resources.PauseMenuItem_IncomingScanningAndProcessingToolTip));
            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.MessagesAndPrompts, Soap.Properties.Resources.PauseMenuItem_MessagesAndPromptsToolTip));
            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.SyncPropertiesAutomation, Soap.Properties.Resources.PauseMenuItem_SyncPropertiesAutomationToolTip));
            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.SyncWithCentralTrafficControl, Soap.Properties.Resources.PauseMenuItem_SyncWithCentralTrafficControlToolTip));
            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.ViewportAutomation, Soap.Properties.Resources.PauseMenuItem_ViewportAutomationToolTip));
            pauseButton.Items.Add(CreateMenuItemToggleButton(MultiOptionMenuItems.WorksetManagerRules, Soap.Properties.Resources.PauseMenuItem_WorksetManagerRulesToolTip));

        }
        #endregion
    }
}
