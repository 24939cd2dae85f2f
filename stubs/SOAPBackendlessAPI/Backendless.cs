// Stand-in for the Backendless .NET SDK (its BackendlessAPI namespace, which the code names
// SOAPBackendlessAPI). Backendless is a sign-in service that can't be had here: the app settings
// are kept, and every call to the service fails as an unreachable service would, so nobody is
// signed in.
using System.Collections.Generic;

namespace SOAPBackendlessAPI
{
    public static class Backendless
    {
        public static string URL { get; set; }
        private static string _appId;
        private static string _apiKey;

        public static UserService UserService { get; } = new UserService();
        public static CustomService CustomService { get; } = new CustomService();

        public static void InitApp(string applicationId, string apiKey)
        {
            _appId = applicationId;
            _apiKey = apiKey;
        }

        internal static BackendlessException NotAvailable(string operation) =>
            new BackendlessException($"The Backendless service at {URL} is not available here ({operation}).");
    }

    public class UserService
    {
        /// <summary>Signs nobody in.</summary>
        public BackendlessUser Login(string login, string password) => throw Backendless.NotAvailable("login");

        public void RestorePassword(string identity) => throw Backendless.NotAvailable("restore password");
    }

    public class CustomService
    {
        public T Invoke<T>(string serviceName, string method, object[] arguments) =>
            throw Backendless.NotAvailable(serviceName + "." + method);
    }

    public class BackendlessUser
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public string ObjectId => GetProperty("objectId") as string;

        public object GetProperty(string key) => _properties.TryGetValue(key, out var value) ? value : null;
    }

    public class BackendlessException : System.Exception
    {
        public BackendlessException(string message) : base(message) { }
    }
}
