using System;
using System.IO;
using System.Runtime.CompilerServices;
using Updater.Helper;
using Updater.Manager;
using Xunit;

namespace GalmeBex.Tests
{
    /// <summary>
    /// Gives the run its own LocalApplicationData, a local server and the update.conf / app.conf that
    /// point the Updater at it, then starts the Updater's environment as the program does.
    /// </summary>
    public sealed class UpdaterFixture : IDisposable
    {
        public UpdaterFixture()
        {
            DataRoot = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataRoot);
            // Mono takes LocalApplicationData from XDG_DATA_HOME. LocalDataHelper is first named in
            // WriteConfigs, so its paths are read only after this.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataRoot);
            Server = new LocalServer();
            WriteConfigs();
            UpdateManager.Instance.InitialApp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteConfigs()
        {
            Directory.CreateDirectory(LocalDataHelper.UpdatePath);
            File.WriteAllText(Path.Combine(LocalDataHelper.UpdatePath, "update.conf"),
                $"{{\"BaseUrl\":\"{Server.BaseUrl}\",\"TargetPatchList\":\"patchlist.txt\",\"NoticePrefix\":\"{Server.BaseUrl}notice/\"}}");
            File.WriteAllText(Path.Combine(LocalDataHelper.UpdatePath, "app.conf"),
                $"{{\"LogUpdateUrl\":\"{Server.BaseUrl}log/update\",\"LogCrashUrl\":\"{Server.BaseUrl}log/crash\"}}");
        }

        public string DataRoot { get; }

        public LocalServer Server { get; }

        /// <summary>
        /// The product's config folder, where install.txt and the account configs lie.
        /// </summary>
        public string ProductConfigDir => Path.Combine(LocalDataHelper.LocalApplicationDataPath, "Zenvalor", UpdateManager.ProductConfig, "config");

        public void Dispose()
        {
            Server.Dispose();
            try
            {
                Directory.Delete(DataRoot, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("Updater")]
    public class UpdaterCollection : ICollectionFixture<UpdaterFixture>
    {
    }
}
