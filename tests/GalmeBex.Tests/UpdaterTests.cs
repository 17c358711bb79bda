/*
 * Drives the Updater's UpdateManager, DumpManager, LogManager and LocalDataHelper against the
 * shared fixture's local server and temporary data folder. The tests share one fixture through the
 * "Updater" collection, and the managers are singletons. So each test sets up the install folder
 * and served pages it needs, and restores any shared state it changes, such as the config's
 * BaseUrl, the service locator and the manager's Status. Patch lists are served as the same
 * comma-separated version entries, without outer braces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using CommonServiceLocator;
using Mcl.Core.Utils;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using Newtonsoft.Json.Linq;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using Update.DialogService;
using Updater.Helper;
using Updater.Manager;
using Updater.Manager.Log;
using Xunit;

namespace GalmeBex.Tests
{
    [Collection("Updater")]
    public class UpdaterTests
    {
        private const string PatchList =
            "\"1.0.0.0\": {\"size\": 10, \"url\": \"http://127.0.0.1/1.0.0.0.7z\", \"md5\": \"\"}, " +
            "\"1.2.0.0\": {\"size\": 12, \"url\": \"http://127.0.0.1/1.2.0.0.7z\", \"md5\": \"\"}, " +
            "\"1.1.5.0\": {\"size\": 11, \"url\": \"http://127.0.0.1/1.1.5.0.7z\", \"md5\": \"\"}";

        /// <summary>
        /// xUnit passes in the collection's single fixture, so every test sees the same server and
        /// data folder.
        /// </summary>
        private readonly UpdaterFixture fixture;

        /// <summary>
        /// Keeps the texts of the message boxes and answers Cancel, so no retry loop runs.
        /// </summary>
        private sealed class RecordingDialogService : ICustomDialogService
        {
            public List<string> Messages { get; } = new List<string>();

            public MessageBoxResult ShowCustomMessageBox(INotifyPropertyChanged ownerViewModel, string messageBoxText, MessageBoxButton button, string submitText, string cancelText)
            {
                Messages.Add(messageBoxText);
                return MessageBoxResult.Cancel;
            }

            public bool ShowCustomLoadingDialog(Action job, string message, int delay, int timeout) => false;

            public void ShowCustomLoading(Action job, string message, int delay, int timeout)
            {
            }

            public void Show(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel)
            {
            }

            public bool? ShowDialog(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel) => null;

            public MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, MessageBoxSettings settings) => MessageBoxResult.Cancel;

            public bool? ShowFolderBrowserDialog(INotifyPropertyChanged ownerViewModel, FolderBrowserDialogSettings settings) => null;
        }

        /// <summary>
        /// Hands the recording dialog service to code that asks the service locator for
        /// ICustomDialogService, and null for any other type.
        /// </summary>
        private sealed class DialogLocator : ServiceLocatorImplBase
        {
            public RecordingDialogService Dialogs { get; } = new RecordingDialogService();

            protected override object DoGetInstance(Type serviceType, string key) =>
                serviceType == typeof(ICustomDialogService) ? Dialogs : null;

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => new object[0];
        }

        /// <summary>
        /// Builds a zip archive in memory with one entry per name. It is later served under a .7z
        /// path, which works because the unpacking code opens an archive by its content.
        /// </summary>
        private static byte[] Zip(params string[] names)
        {
            using (var zip = ZipArchive.Create())
            using (var stream = new MemoryStream())
            {
                // The test assembly, of file version 1.0.1.0, stands as each file.
                foreach (string name in names)
                {
                    zip.AddEntry(name, new FileInfo(typeof(UpdaterTests).Assembly.Location));
                }
                zip.SaveTo(stream, CompressionType.Deflate);
                // Reading the stream only after SaveTo returns the complete archive bytes.
                return stream.ToArray();
            }
        }

        public UpdaterTests(UpdaterFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Installs a product exe (a copy of the Updater itself, file version 1.0.0.0) in a folder
        /// that install.txt names.
        /// </summary>
        private string InstallProduct()
        {
            string installDir = Path.Combine(fixture.DataRoot, "product");
            Directory.CreateDirectory(installDir);
            string exe = Path.Combine(installDir, UpdateManager.ProductName + ".exe");
            File.Copy(typeof(UpdateManager).Assembly.Location, exe, true);
            Directory.CreateDirectory(fixture.ProductConfigDir);
            File.WriteAllText(Path.Combine(fixture.ProductConfigDir, "install.txt"), installDir);
            return exe;
        }

        [Fact]
        public void CheckUpdateFindsTheNewestServedVersionAboveTheInstalledOne()
        {
            string exe = InstallProduct();
            fixture.Server.Pages["/patchlist.txt"] = PatchList;

            Assert.True(UpdateManager.Instance.CheckUpdate());
            Assert.Equal(new Version("1.2.0.0"), UpdateManager.Instance.NewestVersion);
            Assert.Equal(new Version(FileVersionInfo.GetVersionInfo(exe).FileVersion), UpdateManager.Instance.CurrentVersion);
        }

        [Fact]
        public void AMalformedOrUnreachablePatchListGivesNoUpdate()
        {
            InstallProduct();
            // The list is cut off in the middle of an entry, so it cannot be parsed, and the
            // newest version falls back to ZeroVersion.
            fixture.Server.Pages["/patchlist.txt"] = "\"1.2.0.0\": {\"size\": ";
            Assert.Equal(UpdateManager.ZeroVersion, UpdateManager.Instance.GetNewestVersion());
            Assert.False(UpdateManager.Instance.CheckUpdate());

            fixture.Server.Pages["/patchlist.txt"] = PatchList;
            string baseUrl = UpdateManager.Config.BaseUrl;
            // FreePort closes its port before returning, so requests to this address fail. The old
            // BaseUrl is put back in finally because other tests read the same config.
            UpdateManager.Config.BaseUrl = $"http://127.0.0.1:{LocalServer.FreePort()}/";
            try
            {
                Assert.False(UpdateManager.Instance.CheckUpdate());
            }
            finally
            {
                UpdateManager.Config.BaseUrl = baseUrl;
            }
        }

        [Fact]
        public void StartUpdateInstallsAPatchWithItsRightMd5Only()
        {
            string exe = InstallProduct();
            var manager = UpdateManager.Instance;
            var locator = new DialogLocator();
            ServiceLocator.SetLocatorProvider(() => locator);
            try
            {
                // A new major version whose package holds two files has no installer to run.
                fixture.Server.Files["/2.0.0.0.7z"] = Zip("setup.exe", "readme.exe");
                fixture.Server.Pages["/patchlist.txt"] =
                    $"\"2.0.0.0\": {{\"size\": 1, \"url\": \"{fixture.Server.BaseUrl}2.0.0.0.7z\", \"md5\": \"\"}}";
                Assert.True(manager.CheckUpdate());
                // The failed install must leave status ERROR, a message naming the version,
                // exactly one dialog with the given text, and the exe unchanged.
                Assert.False(manager.StartUpdate());
                Assert.Equal(UpdateStatus.ERROR, manager.Status);
                Assert.Contains("2.0.0.0", manager.GetStatusMessage());
                Assert.Equal(new[] { "无效的大版本安装包" }, locator.Dialogs.Messages);
                Assert.Equal("1.0.0.0", FileVersionInfo.GetVersionInfo(exe).FileVersion);
            }
            finally
            {
                // Clearing the provider keeps later tests from reaching this test's recording
                // dialogs.
                ServiceLocator.SetLocatorProvider(null);
            }

            byte[] archive = Zip(UpdateManager.ProductName + ".exe");
            string md5;
            using (var hash = MD5.Create())
            {
                // Lower-case hex without dashes, the same form that HashHelper.ToHex produces for
                // the downloaded file.
                md5 = BitConverter.ToString(hash.ComputeHash(archive)).Replace("-", "").ToLowerInvariant();
            }
            fixture.Server.Files["/1.0.1.0.7z"] = archive;
            void ServePatchList(string served) => fixture.Server.Pages["/patchlist.txt"] =
                "\"1.0.0.0\": {\"size\": 10, \"url\": \"http://127.0.0.1/1.0.0.0.7z\", \"md5\": \"\"}, " +
                $"\"1.0.1.0\": {{\"size\": {archive.Length}, \"url\": \"{fixture.Server.BaseUrl}1.0.1.0.7z\", \"md5\": \"{served}\"}}";

            // A digest of the right length that differs from the archive's makes the check fail
            // after the download, so the exe must stay at 1.0.0.0.
            ServePatchList(new string('0', 32));
            Assert.True(manager.CheckUpdate());
            Assert.False(manager.StartUpdate());
            Assert.Equal(UpdateStatus.ERROR, manager.Status);
            Assert.Contains("1.0.1.0", manager.GetStatusMessage());
            Assert.Equal("1.0.0.0", FileVersionInfo.GetVersionInfo(exe).FileVersion);

            ServePatchList(md5);
            Assert.True(manager.CheckUpdate());
            Assert.True(manager.StartUpdate());
            Assert.Equal(UpdateStatus.FINISH, manager.Status);
            Assert.Equal(1, manager.DownloadPercent);
            Assert.Equal("1.0.1.0", FileVersionInfo.GetVersionInfo(exe).FileVersion);
            Assert.False(Directory.Exists(LocalDataHelper.PatchPath));
            // Puts back a neutral status for the tests that share the manager.
            manager.Status = UpdateStatus.START_UPDATE;
        }

        [Fact]
        public void WithNoProductInstalledTheCurrentVersionIsZero()
        {
            string installTxt = Path.Combine(fixture.ProductConfigDir, "install.txt");
            // Without install.txt there is no install folder to read an exe version from, so the
            // current version is ZeroVersion.
            if (File.Exists(installTxt))
            {
                File.Delete(installTxt);
            }

            Assert.Equal(UpdateManager.ZeroVersion, UpdateManager.Instance.GetCurrentVersion());
        }

        [Fact]
        public void UpdateNoticeIsReadForTheVersionAndEmptyWhenMissing()
        {
            fixture.Server.Pages["/notice/1.2.0.txt"] = "新版本公告";

            Assert.Equal("新版本公告", UpdateManager.Instance.GetUpdateNotice(new Version("1.2.0.0")));
            Assert.Equal(string.Empty, UpdateManager.Instance.GetUpdateNotice(new Version("9.9.9.0")));
        }

        [Fact]
        public void CrashDumpWritesItsFilesAndReportsOnceAMessage()
        {
            // The Guid makes the message, and so its dump folder (named after the MD5 of the
            // message), different from that of any earlier call.
            string message = "System.Exception: boom " + Guid.NewGuid() + "\r\n   at X.Y()";
            string dumpDir = Path.Combine(LocalDataHelper.DumpPath, HashHelper.Compute(message));

            DumpManager.Instance.StartDump(message);

            Assert.Equal(message, File.ReadAllText(Path.Combine(dumpDir, "stack.txt")));
            var environment = JObject.Parse(File.ReadAllText(Path.Combine(dumpDir, "environment.dat")));
            Assert.NotNull(environment["OS_VERSION"]);
            var report = JObject.Parse(fixture.Server.NextPost("/log/crash"));
            Assert.Equal("crash_report_before_login", (string)report["type"]);
            // The report's data field is itself a JSON string, whose reason is the message with
            // its CRLF pairs removed.
            Assert.Equal(message.Replace("\r\n", ""), (string)JObject.Parse((string)report["data"])["reason"]);

            Directory.Delete(dumpDir, true);
            // The second dump of the same message is recognised as a repeat even though its folder
            // was deleted, so it writes no folder and posts no report within a second.
            DumpManager.Instance.StartDump(message);
            Assert.False(Directory.Exists(dumpDir));
            Assert.Null(fixture.Server.NextPost("/log/crash", 1000));
        }

        [Fact]
        public void UpdateLogPostsItsFields()
        {
            // The old version, the reach time, the status (FINISH, whose value is 1), the update
            // time and the time used each come back as one field of op_data.
            LogManager.Instance.LogUpdate("1.0.0.0", 1000, (int)LogUpdateStatus.FINISH, 200, 300);

            var data = JObject.Parse(fixture.Server.NextPost("/log/update"))["op_data"];
            Assert.Equal("1.0.0.0", (string)data["old_app_ver"]);
            Assert.Equal(1000, (long)data["reach_update_time"]);
            Assert.Equal(1, (int)data["update_status"]);
            Assert.Equal(200, (long)data["update_time"]);
            Assert.Equal(300, (long)data["use_time"]);
            Assert.Equal("GalmeBexUpdater", (string)data["updater_name"]);
        }

        [Fact]
        public void FirstProductConfigGivesAccountAndUid()
        {
            string urs = "keep", uid = "keep";
            // With no account folder in the config folder, both ref arguments keep the values they
            // came in with.
            LocalDataHelper.GetFirstProductConfig(ref urs, ref uid);
            Assert.Equal("keep", urs);
            Assert.Equal("keep", uid);

            string accountDir = Path.Combine(fixture.ProductConfigDir, "player@example.com");
            Directory.CreateDirectory(accountDir);
            // The folder name gives the account, and the file name without .config gives the uid;
            // the folder is deleted afterwards so that the first call's case holds for later runs.
            File.WriteAllText(Path.Combine(accountDir, "12345.config"), "{}");
            try
            {
                LocalDataHelper.GetFirstProductConfig(ref urs, ref uid);
                Assert.Equal("player@example.com", urs);
                Assert.Equal("12345", uid);
            }
            finally
            {
                Directory.Delete(accountDir, true);
            }
        }

        [Fact]
        public void StatusMessageFollowsTheStatusAndShowsTheErrorOnError()
        {
            var manager = UpdateManager.Instance;
            // Each status has its own fixed text, except ERROR, which shows ErrorMessage; the
            // status is set back at the end for the other tests.
            manager.Status = UpdateStatus.DOWNLOADING;
            Assert.Equal("下载更新", manager.GetStatusMessage());

            manager.ErrorMessage = "下载更新包1.2.0.0出错";
            manager.Status = UpdateStatus.ERROR;
            Assert.Equal("下载更新包1.2.0.0出错", manager.GetStatusMessage());
            manager.Status = UpdateStatus.START_UPDATE;
        }
    }
}
