/*
 * Holds the text and the two progress bar positions that a progress dialog binds to, and pushes
 * each real change to the screen at once. Each setter returns early on an unchanged value.
 * Otherwise it stores the value and raises change notification, and all setters except
 * ProgressbarEnabled then pump the message queue through DoEvents, so the display updates while
 * work runs on the same thread. The two static factories build separate copies for the
 * cancel-requested and cancelled displays, with the bar disabled and the source instance left as
 * it was.
 */
using System;
using System.Threading;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.ProgressDialogs
{
    /// <summary>
    /// Encapsulates the current state of a worker automatically triggers updates.
    /// </summary>
    public class ProcessStats : NotifyPropertyBase
    {
        /// <summary>
        /// Starts as null, while both progress captions start empty; a fresh instance reads 0 of
        /// 100 on both bars.
        /// </summary>
        private string _mainCaption;
        private string _progress1Caption = string.Empty;
        private string _progress2Caption = string.Empty;

        private int _progress1CurrentValue = 0;
        private int _progress1MaxValue = 100;
        private int _progress2CurrentValue = 0;
        private int _progress2MaxValue = 100;

        private bool _progressbarEnabled = true;

        public string MainCaption
        {
            get => _mainCaption;
            set
            {
                // The comparison is ordinal, so a change of case alone counts as a change and
                // triggers a refresh; setting null over null returns early.
                if (String.Equals(_mainCaption, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._mainCaption = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.MainCaption));

                // Reached only after a real change, so setting the same caption again costs no
                // pump or sleep.
                DoEvents();
            }
        }

        public string Progress1Caption
        {
            get => _progress1Caption;
            set
            {
                if (String.Equals(_progress1Caption, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._progress1Caption = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.Progress1Caption));
                
                DoEvents();
            }
        }

        public string Progress2Caption
        {
            get => _progress2Caption;
            set
            {
                if (String.Equals(_progress2Caption, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._progress2Caption = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.Progress2Caption));

                DoEvents();
            }
        }

        public int Progress1CurrentValue
        {
            get => _progress1CurrentValue;
            set
            {
                if (this._progress1CurrentValue == value)
                {
                    return;
                }

                this._progress1CurrentValue = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.Progress1CurrentValue));
                
                DoEvents();
            }
        }

        public int Progress1MaxValue
        {
            get => _progress1MaxValue;
            set
            {
                if (this._progress1MaxValue == value)
                {
                    return;
                }

                this._progress1MaxValue = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.Progress1MaxValue));

                DoEvents();
            }
        }

        public int Progress2CurrentValue
        {
            get => _progress2CurrentValue;
            set
            {
                if (this._progress2CurrentValue == value)
                {
                    return;
                }

                this._progress2CurrentValue = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.Progress2CurrentValue));
                
                DoEvents();
            }
        }

        public int Progress2MaxValue
        {
            get => _progress2MaxValue;
            set
            {
                if (this._progress2MaxValue == value)
                {
                    return;
                }

                this._progress2MaxValue = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.Progress2MaxValue));

                DoEvents();
            }
        }

        /// <summary>
        /// Processes pending Windows Forms messages twice, then blocks the calling thread for 10
        /// ms. Every changed setter pays this, so 500 value updates add roughly 5 seconds of sleep
        /// alone.
        /// </summary>
        private void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(10);
        }
        
        /// <summary>
        /// Unlike the other setters, this one does not call DoEvents, so toggling it alone pumps no
        /// messages.
        /// </summary>
        public bool ProgressbarEnabled
        {
            get => _progressbarEnabled;
            set
            {
                if (this._progressbarEnabled == value)
                {
                    return;
                }

                this._progressbarEnabled = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.ProgressbarEnabled));
            }
        }

        //===========================================================

        public static ProcessStats GetCancelRequestedState(ProcessStats progressState)
        {
            // Copies the bar positions so the frozen display keeps its place, but not the progress
            // captions, which stay empty. The initializer runs the setters, so each copied value
            // that differs from the defaults triggers DoEvents: from 40 of 100 on bar 1 and 0 of
            // 100 on bar 2, only the caption and the 40 change, giving two pumps and about 20 ms.
            return new ProcessStats
            {
                MainCaption = Resources.GuardianProgressView_CancellationRequested,
                Progress1CurrentValue = progressState.Progress1CurrentValue,
                Progress1MaxValue = progressState.Progress1MaxValue,
                Progress2CurrentValue = progressState.Progress2CurrentValue,
                Progress2MaxValue = progressState.Progress2MaxValue,
                ProgressbarEnabled = false
            };
        }

        public static ProcessStats GetCancelledState(ProcessStats progressState)
        {
            // Keeps the maxima but resets both current values to 0, so 40 of 100 shows as 0 of
            // 100; with default maxima, only the caption change pumps messages.
            return new ProcessStats
            {
                MainCaption = Resources.GuardianProgressView_Processcancelled,
                Progress1CurrentValue = 0,
                Progress1MaxValue = progressState.Progress1MaxValue,
                Progress2CurrentValue = 0,
                Progress2MaxValue = progressState.Progress2MaxValue,
                ProgressbarEnabled = false
            };
        }
    }
}
