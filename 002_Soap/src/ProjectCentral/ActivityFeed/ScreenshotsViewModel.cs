using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Soap.MVVM;

namespace Soap.ProjectCentral.ActivityFeed
{
    /// <summary>
    /// The before and after screenshots of an activity: each link gives the image shown for it.
    /// </summary>
    public class ScreenshotsViewModel : ViewModelBase
    {
        private string _screenshotLinkBefore;
        private string _screenshotLinkAfter;
        private bool _isBeforeScreenshotVisible;
        private bool _isAfterScreenshotVisible;
        private ImageSource _screenshotBeforeImageSource;
        private ImageSource _screenshotAfterImageSource;

        public string ScreenshotLinkBefore
        {
            get => _screenshotLinkBefore;
            set
            {
                if (string.Equals(_screenshotLinkBefore, value)) return;
                _screenshotLinkBefore = value;
                RefreshProperty(nameof(ScreenshotLinkBefore));
                ScreenshotBeforeImageSource = CreateImageSource(value);
            }
        }

        public string ScreenshotLinkAfter
        {
            get => _screenshotLinkAfter;
            set
            {
                if (string.Equals(_screenshotLinkAfter, value)) return;
                _screenshotLinkAfter = value;
                RefreshProperty(nameof(ScreenshotLinkAfter));
                ScreenshotAfterImageSource = CreateImageSource(value);
            }
        }

        public bool IsBeforeScreenshotVisible
        {
            get => _isBeforeScreenshotVisible;
            set
            {
                if (_isBeforeScreenshotVisible == value) return;
                _isBeforeScreenshotVisible = value;
                RefreshProperty(nameof(IsBeforeScreenshotVisible));
            }
        }

        public bool IsAfterScreenshotVisible
        {
            get => _isAfterScreenshotVisible;
            set
            {
                if (_isAfterScreenshotVisible == value) return;
                _isAfterScreenshotVisible = value;
                RefreshProperty(nameof(IsAfterScreenshotVisible));
            }
        }

        public ImageSource ScreenshotBeforeImageSource
        {
            get => _screenshotBeforeImageSource;
            set
            {
                if (Equals(_screenshotBeforeImageSource, value)) return;
                _screenshotBeforeImageSource = value;
                RefreshProperty(nameof(ScreenshotBeforeImageSource));
            }
        }

        public ImageSource ScreenshotAfterImageSource
        {
            get => _screenshotAfterImageSource;
            set
            {
                if (Equals(_screenshotAfterImageSource, value)) return;
                _screenshotAfterImageSource = value;
                RefreshProperty(nameof(ScreenshotAfterImageSource));
            }
        }

        /// <summary>
        /// The image at the link, downloaded as WPF shows it; none for an empty or malformed link.
        /// </summary>
        private static ImageSource CreateImageSource(string link)
        {
            if (string.IsNullOrWhiteSpace(link) || !Uri.TryCreate(link, UriKind.Absolute, out var uri))
                return null;

            return new BitmapImage(uri);
        }
    }
}
