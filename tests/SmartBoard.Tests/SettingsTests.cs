using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using SmartBoard.Common;
using SmartBoard.Model;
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

        [Fact]
        public async Task AVersionAnswerWithoutItsSeparatorIsACheckErrorAndAllowsAnotherCheck()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string server = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add(server);
            listener.Start();
            Task answer = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                byte[] page = Encoding.UTF8.GetBytes("Down for maintenance");
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();
            });

            // The server is named by the program; the check is pointed at this machine instead.
            FieldInfo updateUrl = typeof(ConfigModel).GetField("_updateUrl", BindingFlags.NonPublic | BindingFlags.Instance);
            object named = updateUrl.GetValue(Config);
            updateUrl.SetValue(Config, server.TrimEnd('/'));
            try
            {
                Config.VersionCheck();
                for (int i = 0; i < 200 && !Config.CanVersionCheck; i++)
                {
                    await Task.Delay(50);
                }

                Assert.True(Config.CanVersionCheck);
                Assert.Equal("CheckError", Config.NewVersion);
                Assert.False(Config.CanUpdate);
            }
            finally
            {
                updateUrl.SetValue(Config, named);
                listener.Stop();
            }
            await answer;
        }
    }
}
