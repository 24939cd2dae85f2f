/*
 * Supplies a fixed set of five emoticons, each pairing a text code with an image embedded in this
 * assembly. Static key/value pairs hold the code and a pack URI, which SetEmojiPath builds when
 * the class is first used. GetEmoticons turns each pair into an Emoticons object and loads its
 * bitmap through ConvertImagePathToImage. Every call to GetEmoticons builds a new list and new
 * bitmaps, so callers never share instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Soap.CustomControls.RichTextControl
{
   public class EmoticonFactory
   {
      #region Private static Methods

      private static string SetEmojiPath(string imageName)
      {
         // The simple name of the assembly that contains this class forms the component part of
         // the pack URI, so the images resolve from this assembly.
         string assemblyName = typeof(EmoticonFactory).Assembly.GetName(true).Name;
         return string.Format("pack://application:,,,/" + assemblyName + ";component/CustomControls/RichTextControl/Emoji/{0}", imageName);
      }
      #endregion

      #region Public static Methods
      /// <summary>
      /// Key is the text code and Value is the pack URI; GetEmoticons copies both into each
      /// Emoticons it builds.
      /// </summary>
      private static KeyValuePair <string, string> SmileEmoji = new KeyValuePair<string, string>(":)", SetEmojiPath("Smile_16.png"));
      private static KeyValuePair <string, string> SadEmoji = new KeyValuePair<string, string>(":(", SetEmojiPath("Sad_16.png"));
      private static KeyValuePair<string, string> LaughEmoji = new KeyValuePair<string, string>(":D", SetEmojiPath("Laugh_16.png"));
      private static KeyValuePair<string, string> DudeEmoji = new KeyValuePair<string, string>(":B", SetEmojiPath("Dude_16.png"));
      private static KeyValuePair<string, string> CallEmoji = new KeyValuePair<string, string>("(call)", SetEmojiPath("Call_16.png"));

      /// <summary>
      /// Entries come out in the order Smile, Sad, Laugh, Dude, Call. Each entry's image is loaded
      /// again on every call.
      /// </summary>
      public static List<Emoticons> GetEmoticons()
      {
            return new List<Emoticons>()
            {
                new Emoticons() {Name = "Smile",
                                Code = SmileEmoji.Key,
                                EmojiPath = SmileEmoji.Value,
                                IconSource = ConvertImagePathToImage(SmileEmoji.Value)
                },
                new Emoticons() {Name = "Sad",
                                Code = SadEmoji.Key,
                                EmojiPath = SadEmoji.Value,
                                IconSource = ConvertImagePathToImage(SadEmoji.Value)
                },
                new Emoticons() {Name = "Laugh",
                                Code = LaughEmoji.Key,
                                EmojiPath = LaughEmoji.Value,
                                IconSource = ConvertImagePathToImage(LaughEmoji.Value)
                },
                new Emoticons() {Name = "Dude",
                                Code = DudeEmoji.Key,
                                EmojiPath = DudeEmoji.Value,
                                IconSource = ConvertImagePathToImage(DudeEmoji.Value)
                },
                new Emoticons() {Name = "Call",
                                Code = CallEmoji.Key,
                                EmojiPath = CallEmoji.Value,
                                IconSource = ConvertImagePathToImage(CallEmoji.Value)
                }
            };
      }

      private static ImageSource ConvertImagePathToImage(string imagePath)
      {
         BitmapImage bitmap = new BitmapImage();
         bitmap.BeginInit();
         // UriSource must be set between BeginInit and EndInit. The string must be an absolute
         // URI, or the Uri constructor throws.
         bitmap.UriSource = new Uri(imagePath);
         bitmap.EndInit();
         return bitmap;
      }


      #endregion
   }
}
