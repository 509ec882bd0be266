using System;
using System.IO;
using SmartBoard.Common;
using Xunit;
using static SmartBoard.Model.Common;

namespace SmartBoard.Tests
{
    /// <summary>
    /// Settings live in the registry (Mono's file-backed one here) and the texts in SmartBoard's
    /// language resources; one class, so the shared Config is never used by two tests at once.
    /// </summary>
    public class SettingsTests : WithoutWpf
    {
        [Fact]
        public void LanguageSwitchChangesTheTextsAndUnknownKeysAreEmpty()
        {
            // AppRefresh names no culture for "Korean" and keeps ko-KR, whose texts are the neutral ones.
            Config.Language = "Korean";
            Assert.Equal("저장 후 종료", Lang.StringData["SaveAndExit"]);

            Config.Language = "English";
            Assert.Equal("Save and exit", Lang.StringData["SaveAndExit"]);
            Assert.Equal("English", Config.Language);

            Assert.Equal(string.Empty, Lang.StringData["NoSuchKey"]);
        }

        [Fact]
        public void ASettingReadsItsDefaultIntoTheRegistryAndThenWhatWasSet()
        {
            Config.KeyRoot.DeleteValue("FontSize", false);
            Assert.Equal(28, Config.FontSize);
            Assert.Equal(28, Config.KeyRoot.GetValue("FontSize"));

            Config.FontSize = 40;
            Assert.Equal(40, Config.FontSize);

            Config.EmailTLS = true;
            Assert.Equal(1, Config.KeyRoot.GetValue("EmailTLS"));
            Assert.True(Config.EmailTLS);
            Config.EmailTLS = false;
            Assert.False(Config.EmailTLS);
        }

        [Fact]
        public void RestoreOffersTheNewestInstallerOlderThanTheRunningVersion()
        {
            string folder = Utils.GetUpdatePath();
            string[] installers = { "SmartBoard_1.0.0.0.exe", "SmartBoard_1.1.0.0.exe", "SmartBoard_1.2.0.0.exe", "SmartBoard_1.3.0.0.exe" };
            Config.KeyRoot.SetValue("DisplayVersion", "1.2.0.0");
            try
            {
                foreach (string name in installers)
                {
                    File.WriteAllText(Path.Combine(folder, name), "");
                }

                Assert.Equal("1.1.0.0", Config.OldVersion);
                Assert.True(Config.CanRestore);
            }
            finally
            {
                foreach (string name in installers)
                {
                    File.Delete(Path.Combine(folder, name));
                }
                Config.KeyRoot.DeleteValue("DisplayVersion", false);
            }
            Assert.Equal("0.0.0.0", Config.OldVersion);
            Assert.False(Config.CanRestore);
        }
    }
}
