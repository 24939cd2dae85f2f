/*
 * Lists hyperlink kinds whose Description attributes supply display text, read through the generic
 * enum description type converter.
 */
using System.ComponentModel;

namespace Soap.GuardianProperties
{
    [TypeConverter(typeof(Soap.MVVM.Converters.GenericEnumDescriptionTypeConverter))]
    public enum HyperLinkType
    {
        [Description("Email (mailto:)")]
        Email,

        [Description(@"File or Folder (file:\\)")]
        Folder,

        [Description("Web (http:// | https://)")]
        Web
    }
}
