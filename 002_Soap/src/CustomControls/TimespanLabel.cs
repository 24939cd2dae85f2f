/*
 * Holds the display modes for a timespan label, plus a callback contract for objects told when a
 * time checkpoint passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Soap.CustomControls
{
    public enum TimespanDisplayBehavior
    {
        NoValueLabel, 
        Hide,
        LiveWithPastLabel,
        LiveWithFutureLabel,
        DeltaMinutes
    }

    public interface ITimeSensitive
    {
        void TimeCheckpointPassed();
    }
}
