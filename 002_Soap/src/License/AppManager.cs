/*
 * Holds the Backendless server URL, the app credentials and a per-user license folder path, and
 * sets the client's URL before initializing it with those credentials.
 */
using System;
using SOAPBackendlessAPI;

namespace Soap.License
{
    internal class AppManager
    {
        internal static string appId = "YOUR_BACKENDLESS_APP_ID";
        internal static string dotnetSecretKey = "YOUR_BACKENDLESS_DOTNET_SECRET_KEY";

        internal static string URL = "https://api.backendless.com";
        /// <summary>
        /// The trailing backslash lets a file name be appended directly.
        /// </summary>
        internal static string licensePath = Environment.GetFolderPath(
            Environment.SpecialFolder.ApplicationData) + "\\PIG\\";
        internal static void ConnectApp()
        {            
            Backendless.URL = URL;
            Backendless.InitApp(appId, dotnetSecretKey);
        }
        
    }
}
