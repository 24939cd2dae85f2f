using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Soap.CustomControls;

namespace Soap.Utils
{
    /// <summary>
    /// RTF text of the rich text editors: plain text to RTF, closing an unbalanced document, bullets of the plain text.
    /// </summary>
    public static class RTFHelper
    {
        private static readonly char[] BulletChars = { '\u2022', '\u25E6', '\u25AA', '\u25CF', '\u00B7' };

        public static bool IsEmpty(RichTextBoxControl richTextBoxControl)
        {
            return string.IsNullOrWhiteSpace(richTextBoxControl.GetPlainText());
        }

        public static string NormalizeBulletsToAscii(string text)
        {
            return text == null ? null : new string(text.Select(c => BulletChars.Contains(c) ? '*' : c).ToArray());
        }

        /// <summary>
        /// Paragraphs keep no space below their content.
        /// </summary>
        public static void ReplaceSpaceAfterContent(RichTextBox richTextBox)
        {
            foreach (var paragraph in richTextBox.Document.Blocks.OfType<Paragraph>())
            {
                if (paragraph.Margin.Bottom != 0)
                    paragraph.Margin = new Thickness(paragraph.Margin.Left, paragraph.Margin.Top, paragraph.Margin.Right, 0);
            }
        }

        public static string PlainTextToRTF(string text)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0 ");
            foreach (var c in text.Replace("\r\n", "\n"))
            {
                if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
                else if (c == '\n') rtf.Append(@"\par ");
                else if (c > 127) rtf.Append(@"\u").Append((int)c).Append('?');
                else rtf.Append(c);
            }
            return rtf.Append('}').ToString();
        }

        /// <summary>
        /// Drops trailing nulls and closes the groups that the document leaves open.
        /// </summary>
        public static string CorrectRTFDocument(string rtf)
        {
            rtf = rtf.TrimEnd('\0');
            var open = 0;
            for (var i = 0; i < rtf.Length; i++)
            {
                if (rtf[i] == '\\') i++;
                else if (rtf[i] == '{') open++;
                else if (rtf[i] == '}') open--;
            }
            return open > 0 ? rtf + new string('}', open) : rtf;
        }
    }
}
