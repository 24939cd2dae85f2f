/*
 * Holds one emoticon's display name, text code, image URI and loaded image.
 */
using System.Windows.Media;

namespace Soap.CustomControls.RichTextControl
{
   public class Emoticons
   {
      public string Name { get; set; }
      public string EmojiPath { get; set; }
      public ImageSource IconSource { get; set; }
      public string Code { get; set; }
   }
}
