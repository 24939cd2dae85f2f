using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// A button whose content is an image; data grids look it up to run its command on a cell
    /// click.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
