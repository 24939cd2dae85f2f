using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using SOAPInstallerActions;
using Xunit;

namespace Soap.Tests
{
    // The setup's custom actions as installutil runs them: its "/NAME=value" arguments become Context
    // parameters (set here as .NET's installutil parses them; Mono's InstallContext parses them otherwise).
    [Collection("Environment")]
    public class InstallActionsTests : IDisposable
    {
        private readonly string _users = Path.Combine(Path.GetTempPath(), "soap-users-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldProfile = Environment.GetEnvironmentVariable("USERPROFILE");
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public InstallActionsTests()
        {
            Directory.CreateDirectory(Path.Combine(_users, "me"));
            Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(_users, "me"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_users, "me", "Appdata", "Roaming"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("USERPROFILE", _oldProfile);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            Directory.Delete(_users, true);
        }

        private static InstallActions Actions(params string[] args)
        {
            var context = new InstallContext();
            foreach (var arg in args)
            {
                var pair = arg.TrimStart('/').Split('=');
                context.Parameters[pair[0]] = pair[1];
            }
            return new InstallActions { Context = context };
        }

        private static string KeyIn(Environment.SpecialFolder folder) =>
            Path.Combine(Environment.GetFolderPath(folder), "Guardian", "Guardian.key");

        [Fact]
        public void InstallWritesTheCompanyIdIntoTheSharedKey()
        {
            var shared = Path.GetDirectoryName(KeyIn(Environment.SpecialFolder.CommonApplicationData));
            if (Directory.Exists(shared)) return; // not ours to touch

            try
            {
                Actions("/COMPANYID=acme").Install(new Hashtable());
                Assert.Equal("acme", File.ReadAllText(KeyIn(Environment.SpecialFolder.CommonApplicationData)));
                Assert.False(File.Exists(KeyIn(Environment.SpecialFolder.ApplicationData)));
            }
            finally
            {
                if (Directory.Exists(shared)) Directory.Delete(shared, true);
            }
        }

        [Fact]
        public void UserOptionOneWritesTheKeyIntoTheRoamingFolder()
        {
            Actions("/COMPANYID=acme", "/USEROPTION=1").Install(new Hashtable());

            Assert.Equal("acme", File.ReadAllText(KeyIn(Environment.SpecialFolder.ApplicationData)));
        }

        [Fact]
        public void UninstallRemovesEveryUsersRoamingGuardianFolder()
        {
            var other = Path.Combine(_users, "other", "Appdata", "Roaming", "Guardian");
            Directory.CreateDirectory(other);
            File.WriteAllText(Path.Combine(other, "Guardian.key"), "acme");
            var kept = Path.Combine(_users, "other", "Appdata", "Roaming", "Else");
            Directory.CreateDirectory(kept);
            var shared = Path.GetDirectoryName(KeyIn(Environment.SpecialFolder.CommonApplicationData));
            if (Directory.Exists(shared)) return; // Uninstall would remove a folder that is not ours

            Actions().Uninstall(new Hashtable());

            Assert.False(Directory.Exists(other));
            Assert.True(Directory.Exists(kept));
        }
    }
}
