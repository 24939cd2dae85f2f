/*
 * Defines an attached integer property, ReferredDocumentType, so markup can tag an element with an
 * activity document type for the details template selector to read. It defaults to 0 when not set.
 */
using System.Windows;

namespace Soap.ProjectCentral.ActivityFeed
{
    public class ActivityFeedDetailsDataTemplateParameters : DependencyObject
    {
        #region Public DependencyProperties
        /// <summary>
        /// Typed as int rather than the enum so that markup and the selector can compare it with
        /// the cast enum values.
        /// </summary>
        public static readonly DependencyProperty ReferredDocumentTypeProperty = DependencyProperty.RegisterAttached(
            "ReferredDocumentType",
            typeof(int),
            typeof(ActivityFeedDetailsDataTemplateParameters),
            new PropertyMetadata(0));
        #endregion Public DependencyProperties

        #region Getter/Setter

        public static int GetReferredDocumentType(DependencyObject obj)
        {
            return (int)obj.GetValue(ReferredDocumentTypeProperty);
        }

        public static void SetReferredDocumentType(DependencyObject obj, int value)
        {
            obj.SetValue(ReferredDocumentTypeProperty, value);
        }

        #endregion Getter/Setter
    }
}
