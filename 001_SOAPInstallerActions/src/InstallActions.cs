/*
 * Installer custom actions that, on install, write the COMPANYID parameter to a Guardian.key file
 * in a Guardian folder. That folder is under machine-wide application data, or under the
 * installing user's roaming application data when USEROPTION is "1". On uninstall they remove the
 * machine-wide Guardian folder, then walk every profile folder beside the current user's profile
 * and delete each one's roaming Guardian folder. Each step swallows its own exceptions, so neither
 * action fails the setup.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Security.Permissions;

namespace SOAPInstallerActions
{
    /// <summary>
    /// RunInstaller(true) lets installer tooling find this class and run its Install and Uninstall
    /// overrides.
    /// </summary>
    [RunInstaller(true)]
    public class InstallActions : Installer
    {
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Install(IDictionary stateSaver)
        {
            // The base call runs first, so any nested installers finish before the key file is
            // written.
            base.Install(stateSaver);
            try
            {
                // The default target is machine-wide data, and the trailing separator lets the
                // file name be appended directly.
                var dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + @"Guardian" + @"\";
                var userOption = Context.Parameters["USEROPTION"];
                var companyId = Context.Parameters["COMPANYID"];

                // Only the exact string "1" selects the per-user location; any other or missing
                // value keeps the machine-wide one.
                if (userOption == "1")
                {
                    dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + @"Guardian" + @"\";
                }

                var companyFile = dir + "Guardian.key";

                if (!Directory.Exists(dir))
                {
                    SafeDeleteDirectory(dir);

                    Directory.CreateDirectory(dir);
                }

                // Any existing key file is overwritten.
                File.WriteAllText(companyFile, companyId);
            }
            catch
            {
                // Ignored
            }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            try
            {
                // This has its own try, so a failure deleting the common folder still lets the
                // per-user cleanup run.
                try
                {
                    // Common installation folder
                    var dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + @"Guardian" + @"\";

                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                catch
                {
                    // Ignored
                }


                // User installation folder
                var usersFolder = GetWindowsUsersFolder();

                // If the users folder came back empty, this call throws and the outer catch skips
                // all per-user cleanup.
                var userFolders = Directory.GetDirectories(usersFolder, "*", SearchOption.TopDirectoryOnly);

                foreach (var userFolder in userFolders)
                {
                    try
                    {
                        var newDir = Path.Combine(usersFolder, userFolder);

                        // This mirrors the roaming location that Install chooses when USEROPTION
                        // is "1".
                        var localFolder = newDir + @"\Appdata\Roaming\Guardian\";

                        if (!string.IsNullOrWhiteSpace(localFolder) && Directory.Exists(localFolder))
                        {
                            SafeDeleteDirectory(localFolder);
                        }
                    }
                    catch
                    {
                        // Ignored
                    }
                }
            }
            catch
            {
                // Ignored
            }
        }

        private static string GetWindowsUsersFolder()
        {
            try
            {
                // This takes the parent of the current profile, so C:\Users\name gives C:\Users.
                return Directory.GetParent(Environment.GetEnvironmentVariable("USERPROFILE")).FullName;
            }
            catch (Exception)
            {
                // A missing USERPROFILE, or a profile at a drive root with no parent, ends up
                // here.
                return string.Empty;
            }
        }

        private static void SafeDeleteFile(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch
            {
                // Ignored
            }
        }

        /// <summary>
        /// The delete is recursive and its failures are discarded, so callers cannot tell whether
        /// the folder was removed.
        /// </summary>
        private static void SafeDeleteDirectory(string directory)
        {
            try
            {
                Directory.Delete(directory, true);
            }
            catch (Exception)
            {
                // Ignored
            }
        }
    }
}
