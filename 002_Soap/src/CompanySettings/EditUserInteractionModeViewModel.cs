/*
 * A view model that holds one GuardianInteractionMode and exposes it both as the enum and as three
 * bool views, one for each mode (Normal, Silent, Readonly), which suits a group of radio buttons.
 * Create seeds the mode from a ProjectTransaction. Whatever path changes the mode, the
 * InteractionMode setter raises change notifications for all three bools, so the other options
 * clear themselves.
 */
using Soap.Models;
using Soap.MVVM;
using MelreNix.Model;
using System.Collections.Generic;


namespace Soap.CompanySettings
{
    public class EditUserInteractionModeViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the single backing value. The three bool properties are computed from it and keep
        /// no state of their own.
        /// </summary>
        private GuardianInteractionMode _interactionMode;

        public static EditUserInteractionModeViewModel Create(ProjectTransaction transactionInfo)
        {
            // A null InteractionMode on the transaction becomes 0 through GetValueOrDefault, which
            // is then cast to the enum member with value 0.
            return new EditUserInteractionModeViewModel()
            {
                InteractionMode = (GuardianInteractionMode)transactionInfo.InteractionMode.GetValueOrDefault(),
            };
        }



        #region Public Properties

        public GuardianInteractionMode InteractionMode
        {
            get { return _interactionMode; }
            set
            {
                // Every notification, including those for the derived bools, fires only when the
                // mode actually changes.
                if (this._interactionMode != value)
                {
                    this._interactionMode = value;
                    NotifyPropertyChanged(nameof(InteractionModeNormal));
                    NotifyPropertyChanged(nameof(InteractionModeSilent));
                    NotifyPropertyChanged(nameof(InteractionModeReadonly));
                    NotifyPropertyChanged(nameof(InteractionMode));
                    RefreshProperty("InteractionMode");
                }
            }
        }

        /// <summary>
        /// Reads true only while the mode is Normal.
        /// </summary>
        public bool InteractionModeNormal
        {
            get { return this.InteractionMode == GuardianInteractionMode.Normal; }
            set
            {
                if (this.InteractionModeNormal != value)
                {
                    // Only true selects a mode. A false value never changes the mode, because
                    // clearing one option leaves no single other mode to pick.
                    if (value == true)
                    {
                        this.InteractionMode = GuardianInteractionMode.Normal;
                        RefreshProperty("InteractionModeNormal");
                    }
                    // This is raised even when false was rejected. For example, while the mode is
                    // Normal, a binding that pushes false re-reads the getter, gets true back and
                    // shows the box checked again.
                    NotifyPropertyChanged(nameof(InteractionModeNormal));
                }
            }
        }

        /// <summary>
        /// Works like InteractionModeNormal but for Silent: true selects Silent, and false is
        /// refused and pushed back by the notification.
        /// </summary>
        public bool InteractionModeSilent
        {
            get { return this.InteractionMode == GuardianInteractionMode.Silent; }
            set
            {
                if (this.InteractionModeSilent != value)
                {
                    if (value == true)
                    {
                        this.InteractionMode = GuardianInteractionMode.Silent;
                        RefreshProperty("InteractionModeSilent");
                    }
                    NotifyPropertyChanged(nameof(InteractionModeSilent));
                }
            }
        }

        /// <summary>
        /// Works like InteractionModeNormal but for Readonly. Choosing it changes InteractionMode,
        /// which clears the other two bools.
        /// </summary>
        public bool InteractionModeReadonly
        {
            get { return this.InteractionMode == GuardianInteractionMode.Readonly; }
            set
            {
                if (this.InteractionModeReadonly != value)
                {
                    if (value == true)
                    {
                        this.InteractionMode = GuardianInteractionMode.Readonly;
                        RefreshProperty("InteractionModeReadonly");
                    }
                    NotifyPropertyChanged(nameof(InteractionModeReadonly));
                }
            }
        }

        #endregion



    }
}
