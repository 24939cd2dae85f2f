/*
 * Offers two ways to restore company settings; Reconnect is zero and the default.
 */
using System.Windows; 
using System.Windows.Controls; 
using Soap.MVVM.Converters;
using Soap.MVVM;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Soap.CompanySettings
{
    public enum RestoreCompanySettingsAction
    {
        Reconnect,
        Copy
    }

}
