using System;
using System.IO;
using Xunit;

namespace Zallavio.Search.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsComeBackInANewManager()
        {
            // The folder is not created here; the manager is given only its path.
            string dir = Path.Combine(Path.GetTempPath(), "zs-settings-" + Guid.NewGuid().ToString("N"));
            var config = new Zallavio.SearchEngine.Configuration();
            config.Logging = true;
            config.RespectsRobotsTXT = false;
            config.IgnoreBlockBeginPattern = "<!--noindex-->";
            config.SmtpServerPort = 2525;
            config.ServiceRebuildHour = 5;
            // Separate managers save and read, so the values must come back from what was stored
            // under dir, not from one instance's state.
            new Zallavio.SearchEngine.ConfigurationManager(dir).SaveSettings(config);

            var read = new Zallavio.SearchEngine.Configuration();
            new Zallavio.SearchEngine.ConfigurationManager(dir).RetrieveConfiguration(read);

            // The folder the manager was made with is reported back as IndexDirectory.
            Assert.Equal(dir, read.IndexDirectory);
            Assert.True(read.Logging);
            Assert.False(read.RespectsRobotsTXT);
            Assert.Equal("<!--noindex-->", read.IgnoreBlockBeginPattern);
            Assert.Equal(2525, read.SmtpServerPort);
            Assert.Equal(5, read.ServiceRebuildHour);
        }

        [Fact]
        public void WithNoLicenceTheEvaluationHasExpired()
        {
            Assert.Equal(Zallavio.SearchEngine.LicenseType.EvaluationExpired, new Zallavio.SearchEngine.LicenseLevel().Level);
        }
    }
}
