/*
 * Multi-value converter that shows a broadcast message button only when values[0] is true and
 * values[1] is a message wrapper holding a message. The current login must also allow it: as
 * admin, as project admin for a message aimed at a project, or, without admin privileges, as the
 * message's sender. Every other case, including fewer than two values, returns Collapsed.
 * ConvertBack is not supported and throws.
 */
using Soap.Models;
using Soap.Revit.Applications;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Soap.ProjectCentral.BroadcastMessage.Converters
{
    public class ButtonAccessMultivalueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            if (values.Length > 1 && values[0] is bool isValueLoaded && isValueLoaded)
            {
                if (values[1] is BroadcastMessageWithContent broadcastMessageWithContent)
                {
                    if (broadcastMessageWithContent?.BroadcastMessage != null)
                    {
                        BroadcastMessageExtended broadcastMessage = broadcastMessageWithContent.BroadcastMessage;

                        // A null LicenseInfo fails both admin checks, so only the sender
                        // comparison can still match.
                        if (SoapApplication.LicenseInfo?.IsAdminLogged == true ||
                            (SoapApplication.LicenseInfo?.IsProjectAdminLogged == true && broadcastMessage.TargetType == (int)MelreNix.Model.MessageTargetType.Project) ||
                            ((SoapApplication.LicenseInfo?.HasAdminPriviledges != true) && broadcastMessage.SentBy == SoapApplication.LicenseInfo?.UserName))
                        {
                            visibility = Visibility.Visible;
                        }
                    }
                }
            }
            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
