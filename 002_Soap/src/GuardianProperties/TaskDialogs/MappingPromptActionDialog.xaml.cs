using Soap.MVVM;
using Soap.Properties;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.GuardianProperties.TaskDialogs
{
    /// <summary>
    /// Interaction logic for MappingPromptActionDialog.xaml.
    /// </summary>
    public partial class MappingPromptActionDialog : Window
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingPromptActionDialog"/> class.
        /// </summary>
        /// <param name="parentWindow">Parent Window.</param>
        /// <param name="isIncoming">Is the prompt requested for incoming mapping.</param>
        /// <param name="isIncomingNewMapping">Is the incoming mapping a new mapping.</param>
        public MappingPromptActionDialog(Window parentWindow, bool isIncoming, bool isIncomingNewMapping = false)
        {
            // InitializeComponent must run first so the named buttons exist before anything below
            // touches them.
            this.InitializeComponent();

            // With no parent given the dialog is parented to the Revit main window, so it stays
            // modal over Revit instead of floating free.
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }

            this.Loaded += this.MappingPromptActionDialog_Loaded;
            this.Closing += this.MappingPromptActionDialog_Closing;
            this.IsIncoming = isIncoming;
            this.IsIncomingNewMapping = isIncomingNewMapping;
            // Cancel is the default result, so closing by the title bar, Escape or the Cancel
            // button all report Cancel without a handler setting it.
            this.MappingPromptResult = MappingPromptAction.Cancel;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the mapping prompt is requested for incoming mapping or not.
        /// </summary>
        private bool IsIncoming { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the incoming mapping is new mapping.
        /// </summary>
        private bool IsIncomingNewMapping { get; set; }

        /// <summary>
        /// Gets or sets the MappingPromptResult.
        /// </summary>
        public MappingPromptAction MappingPromptResult { get; set; }
        
        /// <summary>
        /// Gets the prompt message title.
        /// </summary>
        public string PromptTitle
        {
            get
            {
                string promptMessageTitle = string.Empty;
                // The title has three forms: incoming new mapping, incoming existing mapping, and
                // project properties; IsIncomingNewMapping only matters when IsIncoming is true.
                if (this.IsIncoming)
                {
                    if (this.IsIncomingNewMapping)
                    {
                        promptMessageTitle = Properties.Resources.MappingPrompt_Incoming_SaveMapping_Title;
                    }
                    else
                    {
                        promptMessageTitle = Properties.Resources.MappingPrompt_Incoming_Title;
                    }
                }
                else
                {
                    promptMessageTitle = Properties.Resources.MappingPrompt_ProjectProperties_Title;
                }

                return promptMessageTitle;
            }
        }

        /// <summary>
        /// Gets the first OptionalButton text.
        /// </summary>
        public string FirstOptionButtonText
        {
            get
            {
                string text = string.Empty;
                if (this.IsIncoming)
                {
                    text = Properties.Resources.MappingPrompt_Incoming_ProcessMappings;
                }
                else
                {
                    text = Properties.Resources.MappingPrompt_ProjectProperties_SaveMappingLater;
                }

                return text;
            }
        }

        /// <summary>
        /// Gets the second OptionalButton text.
        /// </summary>
        public string SecondOptionButtonText
        {
            get
            {
                string text = string.Empty;
                if (this.IsIncoming)
                {
                    // The second button's text must match the result CloseOptionButton_Click
                    // returns for the same flags, or the label and action disagree.
                    if (this.IsIncomingNewMapping)
                    {
                        text = Properties.Resources.MappingPrompt_Incoming_CloseAndSaveRules;
                    }
                    else
                    {
                        text = Properties.Resources.Common_Close;
                    }
                }
                else
                {
                    text = Properties.Resources.MappingPrompt_ProjectProperties_CloseWithoutSaving;
                }

                return text;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles the Closing event of the MappingPromptActionDialog window.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event Arguments</param>
        private void MappingPromptActionDialog_Closing(object sender, CancelEventArgs e)
        {
            // Each handler unsubscribes itself so the window holds no reference to its own
            // handlers once it closes.
            this.Closing -= this.MappingPromptActionDialog_Closing;
        }

        /// <summary>
        /// Handles the Loaded event of the MappingPromptActionDialog window.
        /// Performs initialization.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event arguments</param>
        private void MappingPromptActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            // Loaded can fire again if the window is re-parented in the visual tree; unsubscribing
            // keeps the setup to one run.
            this.Loaded -= this.MappingPromptActionDialog_Loaded;
            (this as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Both option buttons map the same two flags to a result, mirroring the labels in
        /// FirstOptionButtonText and SecondOptionButtonText.
        /// </summary>
        private void MappingOptionOneButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsIncoming)
            {
                this.MappingPromptResult = MappingPromptAction.ProcessMapping;
            }
            else
            {
                this.MappingPromptResult = MappingPromptAction.SaveMappingRulesLater;
            }

            this.Close();
        }

        private void CloseOptionButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsIncoming)
            {
                if (this.IsIncomingNewMapping)
                {
                    this.MappingPromptResult = MappingPromptAction.CloseAndSaveRules;
                }
                else
                {
                    // An incoming prompt for an existing mapping has nothing to save, so closing
                    // reports None rather than Cancel.
                    this.MappingPromptResult = MappingPromptAction.None;
                }
            }
            else
            {
                this.MappingPromptResult = MappingPromptAction.CloseWithoutSaving;
            }

            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns Cancel unless a button set another result before the dialog closed. Setting
        /// Owner here repeats the constructor's assignment, and when parentWindow is null it clears
        /// the Revit parent the constructor set.
        /// </summary>
        public static MappingPromptAction ShowMappingPromptActionDialog(Window parentWindow, bool isIncoming = false, bool isIncomingNewMapping = false)
        {
            MappingPromptActionDialog mappingPromptActionDialog = new MappingPromptActionDialog(parentWindow, isIncoming, isIncomingNewMapping) { Owner = parentWindow };
            mappingPromptActionDialog.ShowDialog();
            return mappingPromptActionDialog.MappingPromptResult;
        }
        #endregion
    }
}
