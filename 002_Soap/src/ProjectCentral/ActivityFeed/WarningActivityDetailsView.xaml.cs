/*
 * Code-behind for the warning details view. A left click on an image passes the image's Tag text
 * to ProcessUtils.Start, but only when that text is an absolute http or https address.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Utils;
using Soap.Windows;

namespace Soap.ProjectCentral.ActivityFeed
{
    public partial class WarningActivityDetailsView : SoapView
    {
        public WarningActivityDetailsView()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is Image image)
            {
                // Relative text, unparsable values and other schemes are ignored, so the click
                // does nothing.
                if (
                    Uri.TryCreate(
                        image.Tag.ToString(),
                        UriKind.Absolute,
                        out Uri? uriResult
                    )
                    && (
                        uriResult.Scheme == Uri.UriSchemeHttp
                        || uriResult.Scheme == Uri.UriSchemeHttps
                    )
                )
                {
                    ProcessUtils.Start(image.Tag.ToString());
                }
            }
        }
    }
}
