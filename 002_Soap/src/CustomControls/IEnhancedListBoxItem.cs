/*
 * Defines a list box item contract with one read-only string property, SearchCaption; implementers
 * supply the text.
 */
using Soap.Events.General;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;


namespace Soap.CustomControls
{
    public interface IEnhancedListBoxItem
    {
        string SearchCaption { get; }
    }
}
