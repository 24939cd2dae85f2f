namespace Soap.Windows {
    using System.Text;
    using System.Management;
    
    
    class Network {
        
        public static string GetOriginalPathOfMappedNetwork(string networkDrive) {
            // here : http://www.pinvoke.net/default.aspx/mpr/WNetGetConnection.html
            try {
                // Holds up to 512 chars. The call receives that capacity through size by ref.
                StringBuilder sb = new StringBuilder(512);

                int size = sb.Capacity;
                Win32.Functions.WNetGetConnection(networkDrive, sb, ref size);

                return sb.ToString();
            }
            catch {
            }

            // Null is returned only when the call throws.
            return null;
        }
    }
}
