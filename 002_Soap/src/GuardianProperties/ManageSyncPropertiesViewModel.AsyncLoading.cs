/*
 * Wraps the synchronous LoadProperties in a started task so that a caller can await the property
 * list for the given manager instead of blocking its own thread.
 */
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Soap.GuardianPropertyContract;
using Newtonsoft.Json;

namespace Soap.GuardianProperties
{
    public partial class ManageSyncPropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Loads  properties asynchronously without freezing the UI
        /// </summary>
        private static async Task<List<IPropertyItem>> LoadPropertiesAsync(GuardianPropertyManager gpm) 
            => await Task.Factory.StartNew(()=>
            {
                // Any exception thrown by LoadProperties is rethrown at the caller's await.
                return LoadProperties(gpm);
            }).ConfigureAwait(false);
    }
}
