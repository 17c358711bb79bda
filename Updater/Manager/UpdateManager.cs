/*
 * Checks a server-side version list against the version of the installed executable, then
 * downloads and extracts a full installer and/or a file patch and applies them. Progress is
 * reported through Status, DownloadPercent and ErrorMessage. The expected order is InitialApp
 * (network settings, logger, Config), then CheckUpdate, which fills the sorted version list and
 * CurrentVersion, then StartUpdate, which runs DownloadUpdate and Update in turn and deletes the
 * download folder. DownloadUpdate takes the lowest and highest versions of the newest Major.Minor
 * line: the lowest runs as a silent installer and the highest is copied over the install folder. A
 * failed install or patch shows a retry dialog and loops until it succeeds or the user cancels.
 */
using Mcl.Core.Network;
using Mcl.Core.Network.Interface;
using Mcl.Core.Utils;
using Mcl.Core.Utils.SevenZ;
using Mcl.Core.Utils.UpDownLoad;
using CommonServiceLocator;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Updater.Config;
using Updater.Helper;
using Updater.Manager.Log;
using Update.Config;
using Updater.ViewModel;
using Update.DialogService;
using System.Windows;

namespace Updater.Manager
{
    /// <summary>
    /// The one shared instance comes from Singleton&lt;UpdateManager&gt;.Instance. Config and
    /// AppConfig are static and are filled by InitialApp, so GetVersionList and GetUpdateNotice
    /// need InitialApp to have run first.
    /// </summary>
    public class UpdateManager : Singleton<UpdateManager>
    {
        /// <summary>
        /// Stands for no installed product or no readable version list. GetCurrentVersion and
        /// GetNewestVersion fall back to it, so CheckUpdate returns false when both fail.
        /// </summary>
        public static readonly Version ZeroVersion = new Version("0.0.0.0");
        public static readonly string ProductTitle = "《我的世界》开发者启动器";
        public static readonly string ProductName = "GalmeBex";
        public static readonly string ProductConfig = "GalmeBex";
        public static readonly string UpdaterName = "GalmeBexUpdater";
        public static readonly string UpdaterTitle = "《我的世界》开发者启动器 - 重要更新";
        public static readonly string ProductRegistry = "SOFTWARE\\Zenvalor\\GalmeBex";
        public static readonly string AppId = "E51E3351-7AEA-4C01-BABC-1109847D72C1";
        public static readonly string ProductAppId = "897FBAD0-946F-4439-83E3-02A628039928";
        public static UpdateConfig Config = null;
        public static AppConfig AppConfig = null;

        /// <summary>
        /// Only GetCurrentVersion sets this. DownloadUpdate compares against it without refreshing
        /// it, so GetCurrentVersion (through CheckUpdate) must run before StartUpdate.
        /// </summary>
        public Version CurrentVersion { get; private set; } = ZeroVersion;

        public Version NewestVersion { get; private set; }

        // record the patch version been processing
        public Version PatchingVersion { get; private set; }

        // the download percent of update patch, from 0 to 1
        public double DownloadPercent { get; private set; }

        /// <summary>
        /// 600000 ms is ten minutes, the time InstallProduct waits for the installer before
        /// treating it as failed.
        /// </summary>
        private const int MAX_INSTALL_MS = 600000;

        /// <summary>
        /// Keys are version strings from the server list, looked up with Version.ToString(). A key
        /// such as "1.3.0" is therefore found again by the Version parsed from it.
        /// </summary>
        private Dictionary<string, VersionInfo> versionDict;
        /// <summary>
        /// Kept in ascending order, rebuilt on each GetVersionList call and left empty on any
        /// failure.
        /// </summary>
        private List<Version> versionList = new List<Version>();

        // Only one major version may be exist during the update stage, the lastest version for all major versions
        private Version lastMajorVersion;
        /// <summary>
        /// Set by GetLastMajorMinorPatch. lastMajorVersion is the lowest version sharing
        /// Major.Minor with the newest and is run as the installer. lastMinorVersion is the newest
        /// version, copied as a patch, or null when it equals lastMajorVersion.
        /// </summary>
        private Version lastMinorVersion;

        /// <summary>
        /// Full path of the single file extracted from the lastMajorVersion archive; Update skips
        /// installing when this is empty.
        /// </summary>
        private string installer;
        /// <summary>
        /// Folder that the lastMinorVersion archive was extracted into; Update copies it over the
        /// install location when set.
        /// </summary>
        private string patch;

        /// <summary>
        /// Written by StartUpdate, GetPatch and Update as the update runs; GetStatusMessage turns
        /// it into text.
        /// </summary>
        public UpdateStatus Status = UpdateStatus.START_UPDATE;
        public string ErrorMessage = string.Empty;
        /// <summary>
        /// Holds an entry for each of the six UpdateStatus values, so the lookup in
        /// GetStatusMessage finds a text for any declared status.
        /// </summary>
        private Dictionary<UpdateStatus, string> statusTextDict = new Dictionary<UpdateStatus, string>()
        {
            { UpdateStatus.START_UPDATE, "启动更新中" },
            { UpdateStatus.DOWNLOADING, "下载更新" },
            { UpdateStatus.UNZIPING, "解压更新文件" },
            { UpdateStatus.INSTALLING, "安装更新文件" },
            { UpdateStatus.FINISH, "更新完成" },
            { UpdateStatus.ERROR, "更新出错" },
        };

        /// <summary>
        /// Resolved from the service locator on every access rather than stored.
        /// </summary>
        public ICustomDialogService DialogService => ServiceLocator.Current.GetInstance<ICustomDialogService>();

        public UpdateManager()
        {
        }

        /// <summary>
        /// 初始化检查更新所需要的环境
        /// </summary>
        private void InitialWebRequest()
        {
            // start tls1.2
            ServicePointManager.DefaultConnectionLimit = 1024;
            // With a null default proxy, requests go out directly. With Expect100Continue off, a
            // request body is sent without first waiting for a 100 Continue reply.
            WebRequest.DefaultWebProxy = null;
            ServicePointManager.Expect100Continue = false;

            // Setting Tls12 can throw on runtimes that don't support it; the error is swallowed so
            // startup goes on with the default protocols.
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            catch (Exception)
            {
            }
        }

        // get the base executable to start product
        public string GetProductPath()
        {
            // Returns null when the install location is not a directory, and GetCurrentVersion
            // turns that null into ZeroVersion.
            string path = GetInstallLocation();
            if (!FileHandler.IsDir(path))
            {
                return null;
            }
            return Path.Combine(path, ProductName + ".exe");
        }

        private void GetVersionList()
        {
            try
            {
                NetRequest request = new NetRequest(Config.TargetPatchList, Method.GET);
                var client = new NetClient(Config.BaseUrl);
                var response = client.Execute(request);
                // The body is wrapped in braces before parsing, so the server sends the members of
                // a JSON object without its outer braces, each mapping a version string to url,
                // md5 and size.
                string jsonString = "{"+response.Content+"}";
                versionDict = JsonConvert.DeserializeObject<Dictionary<string, VersionInfo>>(jsonString);

                // Build the version list from download version dict
                versionList.Clear();
                foreach (var item in versionDict)
                {
                    // A key that is not a valid version makes Version throw, which lands in the
                    // catch and empties the whole list.
                    versionList.Add(new Version(item.Key));
                }
                versionList.Sort();
            }
            catch (Exception e)
            {
                // With the list empty and the dictionary null, GetNewestVersion returns
                // ZeroVersion and no update is found.
                UrgentLog.Error(e, "GetVersionList");
                versionList.Clear();
                versionDict = null;
            }
        }

        public string GetStatusMessage()
        {
            // In the ERROR state, the specific ErrorMessage left by the failing step is shown in
            // place of the generic text.
            if (Status == UpdateStatus.ERROR)
            {
                return ErrorMessage;
            }
            return statusTextDict[Status];
        }

        /// <summary>
        /// Returns null instead of throwing when the process can't start, logging the file name;
        /// callers treat null as a failed start.
        /// </summary>
        public static Process SafeStartProcess(ProcessStartInfo info)
        {
            try
            {
                return Process.Start(info);
            }
            catch (Exception e)
            {
                UrgentLog.Error(e, "SafeStartProcess " + info?.FileName);
                return null;
            }
        }

        public string GetInstallLocation()
        {
            // Get from Registry firstly, is valid reture it
            string regPath = RegistryHelper.GetValue("InstallLocation");
            // The registry value counts only if the folder exists and holds the product
            // executable; otherwise the install config is used.
            if (FileHandler.IsDir(regPath) && FileHandler.IsFile(Path.Combine(regPath, ProductName + ".exe")))
            {
                return regPath;
            }
            // Registry is invalid, get from config file and return
            return LocalDataHelper.GetInstallConfig();
        }

        private bool InstallProduct()
        {
            // The installer being run is the lowest version of the newest Major.Minor line.
            PatchingVersion = lastMajorVersion;
            do
            {
                var startInfo = new ProcessStartInfo(installer)
                {
                    Arguments = "/silent /verisilent /norestart /nocancel",
                    CreateNoWindow = true,
                };

                var process = UpdateManager.SafeStartProcess(startInfo);
                // WaitForExit with a timeout returns after at most MAX_INSTALL_MS, and a
                // still-running installer then fails the HasExited check below.
                process?.WaitForExit(MAX_INSTALL_MS);
                // Check failed if process maybe no exit or the major version is not the major version we aimed
                if ((process == null) || (!process.HasExited) || (GetCurrentVersion() != lastMajorVersion))
                {
                    process?.Dispose();
                    UrgentLog.Error("InstallProduct failed, installer: " + installer, "InstallProduct");
                    string message = "安装失败，请关闭" + ProductTitle + "、杀毒软件以及其他占用文件的应用程序后重试";
                    // OK means retry: continue goes back around the do-while and starts the
                    // installer again. Any other answer abandons the install.
                    var result = DialogService.ShowCustomMessageBox(ServiceLocator.Current.GetInstance<MainViewModel>(), message, MessageBoxButton.OKCancel, "重试", "");
                    if (result != MessageBoxResult.OK)
                    {
                        UrgentLog.Fatal("User cancel InstallProduct, installer: " + installer, "InstallProduct");
                        return false;
                    }
                    continue;
                }
                // Disposed here only on success, since the failure branch disposes before showing
                // the dialog.
                process.Dispose();
                break;
            } while (true);
            return true;
        }

        public void KillAllProcessByName(string name)
        {
            try
            {
                // Process ids are compared with the current process so that the updater never
                // kills itself if it shares the name.
                Process cur = Process.GetCurrentProcess();
                Process[] processes = Process.GetProcessesByName(name);
                foreach (var item in processes)
                {
                    if (item.Id != cur.Id)
                    {
                        // One process that can't be killed doesn't keep the others alive.
                        try
                        {
                            item.Kill();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private bool PatchProduct()
        {
            PatchingVersion = lastMinorVersion;
            do
            {
                // Running product processes are killed before every copy attempt, including
                // retries, so their files are not held open.
                KillAllProcessByName(ProductName);
                FileResponse response = FileHandler.CopyDir(patch, GetInstallLocation(), true);
                // Reads CurrentVersion again from the executable's file version after copying, for
                // the check and the log lines below.
                GetCurrentVersion();
                if (response.Code == 0)
                {
                    // A copy that succeeds but leaves a different version is only logged; the
                    // patch still counts as applied.
                    if (PatchingVersion != CurrentVersion)
                    {
                        UrgentLog.Error($"PatchProduct maybe failed, CurrentVersion: {CurrentVersion}, PatchingVersion: {PatchingVersion}", "PatchProduct");
                    }
                    break;
                }
                UrgentLog.Error($"PatchProduct failed, CurrentVersion: {CurrentVersion}, PatchingVersion: {PatchingVersion}, code: {response.Code}, exception: {response.ErrorException}", "PatchProduct");
                // Following FileResponse, a failed copy without an exception means the disk ran
                // out of space. Otherwise the exception message is shown together with advice to
                // close programs holding the files.
                string message = (response.ErrorException == null) ?
                    "磁盘空间不足，请清理磁盘空间后重试" :
                    "拷贝文件异常，" + response.ErrorException?.Message + "请关闭" + ProductTitle + "、杀毒软件以及其他占用文件的应用程序后重试";
                var result = DialogService.ShowCustomMessageBox(ServiceLocator.Current.GetInstance<MainViewModel>(),
                    message, MessageBoxButton.OKCancel, "重试", "");
                // Cancel returns false, while OK loops back to kill the processes and copy again.
                if (result != MessageBoxResult.OK)
                {
                    UrgentLog.Fatal("User cancel PatchProduct, patch: " + patch, "PatchProduct");
                    return false;
                }
            } while (true);
            return true;
        }

        // Only one major version may be exist during the update stage, the lastest version for each major version
        private void GetLastMajorMinorPatch()
        {
            // An empty list clears both versions, so GetVersionInfo returns null for each and
            // DownloadUpdate fetches nothing.
            if (versionList.Count <= 0)
            {
                lastMajorVersion = lastMinorVersion = null;
                return;
            }
            int iend = versionList.Count - 1;
            lastMajorVersion = versionList[iend];
            lastMinorVersion = versionList[iend];
            for (int i = iend - 1; i >= 0; i--)
            {
                if (versionList[i].Major != lastMajorVersion.Major ||
                    versionList[i].Minor != lastMajorVersion.Minor)
                {
                    break;
                }
                lastMajorVersion = versionList[i];
            }
            // If they are the same, that means do not need to install the patch
            if (lastMinorVersion == lastMajorVersion)
            {
                lastMinorVersion = null;
            }
        }

        private VersionInfo GetVersionInfo(Version version)
        {
            if (null == version)
            {
                return null;
            }
            // Version.ToString() prints as many parts as were parsed, so it matches the original
            // key string.
            if (!versionDict.ContainsKey(version.ToString()))
            {
                UrgentLog.Fatal($"Error version: {version}, no such version found", "GetVersionInfo");
                return null;
            }
            return versionDict[version.ToString()];
        }

        // Get version via specific url
        private bool GetPatch(Version version, string patchPath, string url, string md5)
        {
            FileHandler.CreateDirEx(LocalDataHelper.PatchPath);

            // The archive is saved as <version>.7z in PatchPath and extracted into patchPath,
            // which DownloadUpdate puts in the same folder. Deleting PatchPath in StartUpdate
            // therefore removes both.
            string path = Path.Combine(LocalDataHelper.PatchPath, $"{version}.7z");
            Status = UpdateStatus.DOWNLOADING;
            // The callback turns byte counts into a fraction, and multiplying by 1.0 keeps the
            // division in floating point. Example: 512 of 2048 bytes gives DownloadPercent 0.25.
            FileDownload response = Singleton<DownloadManager>.Instance.DownloadSync(url, path, md5,
                (bytes, totalSize) => { DownloadPercent = bytes * 1.0 / totalSize; });
            // Any non-zero ErrorCode stops before extraction and leaves ErrorMessage set for
            // GetStatusMessage.
            if (response.ErrorCode != 0)
            {
                ErrorMessage = $"下载更新包{version}出错：{response.ErrorMsg}";
                UrgentLog.Error($"GetPatch Download ErrorCode: {response.ErrorCode}, ErrorMsg: {response.ErrorMsg}, Exception: {response.Exception}", "DownloadError");
                return false;
            }
            Status = UpdateStatus.UNZIPING;
            SevenZipHelper zipHelper = new SevenZipHelper();
            // UnZipSync returns 0 on success; Status only reaches UNZIPING once the download has
            // succeeded.
            int code = zipHelper.UnZipSync(path, patchPath, ZipType.SevenZ, false);
            if (code != 0)
            {
                ErrorMessage = $"解压更新包{version}出错：{zipHelper.ErrorMsg}";
                UrgentLog.Error($"GetPatch UnZip ErrorCode: {zipHelper.ErrorCode}, ErrorMsg: {zipHelper.ErrorMsg}, Exception: {zipHelper.Exception}", "UnzipError");
                return false;
            }
            return true;
        }

        public bool Update()
        {
            // Status stays INSTALLING for both steps. The installer runs before the patch because
            // the patch is copied onto the installed product.
            Status = UpdateStatus.INSTALLING;

            // An empty installer means DownloadUpdate found no newer version to install, so this
            // step is skipped.
            if (!string.IsNullOrEmpty(installer))
            {
                // The installer must be an existing .exe file; anything else fails the update
                // without trying to install.
                if (FileHandler.IsFile(installer) && installer.EndsWith(".exe"))
                {
                    if (!InstallProduct())
                    {
                        ErrorMessage = $"安装更新包{lastMajorVersion}失败，请重试";
                        return false;
                    }
                }
                else
                {
                    ErrorMessage = $"无效的安装包{lastMajorVersion}，请重试";
                    UrgentLog.Fatal("Invalid installer: " + installer, "InstallProduct");
                    return false;
                }
            }

            // The patch must be an existing directory to be copied; otherwise the update fails
            // with an invalid-patch message.
            if (!string.IsNullOrEmpty(patch))
            {
                if (FileHandler.IsDir(patch))
                {
                    if (!PatchProduct())
                    {
                        ErrorMessage = $"安装更新包{lastMinorVersion}失败，请重试";
                        return false;
                    }
                }
                else
                {
                    ErrorMessage = $"无效的更新包{lastMinorVersion}，请重试";
                    UrgentLog.Fatal("Invalid patch: " + patch, "PatchProduct");
                    return false;
                }
            }

            return true;
        }

        public bool StartUpdate()
        {
            try
            {
                // When the download fails, StartUpdate returns early, so PatchPath is deleted only
                // on paths that reach Update.
                Status = UpdateStatus.START_UPDATE;
                if (!DownloadUpdate())
                {
                    Status = UpdateStatus.ERROR;
                    return false;
                }

                bool rt = Update();
                // Delete the downloaded files 
                FileHandler.Delete(LocalDataHelper.PatchPath);
                // Status ends as FINISH or ERROR, and an exception from either step also ends in
                // ERROR.
                Status = rt ? UpdateStatus.FINISH : UpdateStatus.ERROR;
                return rt;
            }
            catch (Exception e)
            {
                UrgentLog.Error(e, "StartUpdate");
                Status = UpdateStatus.ERROR;
                return false;
            }
        }

        public bool DownloadUpdate()
        {
            try
            {
                // Uses versionList as last fetched by GetNewestVersion and CurrentVersion as last
                // read by GetCurrentVersion; neither is refreshed here.
                GetLastMajorMinorPatch();
                VersionInfo iVersion = GetVersionInfo(lastMajorVersion);
                VersionInfo pVersion = GetVersionInfo(lastMinorVersion);
                if (iVersion != null && lastMajorVersion > CurrentVersion)
                {
                    PatchingVersion = lastMajorVersion;
                    string patchPath = Path.Combine(LocalDataHelper.PatchPath, $"{lastMajorVersion}");
                    if (!GetPatch(lastMajorVersion, patchPath, iVersion.url, iVersion.md5))
                    {
                        UrgentLog.Error($"GetPatch failed: {lastMajorVersion}, {iVersion.url}", "GetPatch");
                        return false;
                    }
                    List<string> list = new List<string>();
                    FileHandler.GetFilesByExtension(ref list, patchPath, "*");
                    // The extracted installer archive must yield exactly one file, which becomes
                    // the installer path; zero or several files show a dialog and fail.
                    if (1 == list.Count)
                    {
                        installer = list[0];
                    }
                    else
                    {
                        DialogService.ShowCustomMessageBox(ServiceLocator.Current.GetInstance<MainViewModel>(),
                            "无效的大版本安装包",
                            MessageBoxButton.OK, "", "");
                        installer = null;
                        ErrorMessage = $"无效的安装包{lastMajorVersion}，请重试";
                        return false;
                    }
                }
                // CurrentVersion still holds the version from before any install, because nothing
                // is installed until Update runs.
                if (pVersion != null && lastMinorVersion > CurrentVersion)
                {
                    PatchingVersion = lastMinorVersion;
                    string patchPath = Path.Combine(LocalDataHelper.PatchPath, $"{lastMinorVersion}");
                    if (!GetPatch(lastMinorVersion, patchPath, pVersion.url, pVersion.md5))
                    {
                        UrgentLog.Error($"GetPatch failed: {lastMinorVersion}, {pVersion.url}", "GetPatch");
                        return false;
                    }
                    // The patch path is recorded only after the archive has been downloaded and
                    // extracted.
                    patch = patchPath;
                }
                return true;
            }
            catch (Exception e)
            {
                // Exceptions get this generic message, while GetPatch failures return earlier with
                // their more specific ErrorMessage already set.
                ErrorMessage = "下载过程发生未知异常，请重试";
                UrgentLog.Error(e, "DownloadUpdate");
                return false;
            }
        }

        public string GetUpdateNotice(Version version)
        {
            try
            {
                string requestPath = $"{Config.NoticePrefix}{version.Major}.{version.Minor}.{version.Build}.txt";
                string notice = string.Empty;
                NetRequest request = new NetRequest(requestPath, Method.GET)
                {
                    Timeout = 2000, // 2sec, just ignore 
                    ResponseWriter = (stream) =>
                    {
                        // The bytes are decoded at the end, so a character split between two reads
                        // stays whole.
                        MemoryStream received = new MemoryStream();
                        byte[] buffer = new byte[4096];
                        while (true)
                        {
                            int cbSize = stream.Read(buffer, 0, buffer.Length);
                            if (cbSize <= 0)
                            {
                                break;
                            }
                            received.Write(buffer, 0, cbSize);
                        }
                        notice = Encoding.UTF8.GetString(received.ToArray());
                    },
                };
                // The client's base address is fixed here and not taken from Config.BaseUrl.
                var client = new NetClient("https://update.example/game_notice");
                var response = client.Execute(request);
                // Any status other than 200, or an exception, gives an empty string, so a missing
                // notice is not treated as an error.
                return response.StatusCode == HttpStatusCode.OK ? notice : string.Empty;
            }
            catch (Exception e)
            {
                UrgentLog.Error(e, "GetUpdateNotice");
                return string.Empty;
            }
        }

        public Version GetCurrentVersion()
        {
            try
            {
                // Without an install folder the version is ZeroVersion, so any listed version
                // counts as newer.
                string productPath = GetProductPath();
                if (string.IsNullOrEmpty(productPath))
                {
                    return CurrentVersion = ZeroVersion;
                }
                string version = FileVersionHelper.GetVersion(productPath);
                // A version string that Version can't parse throws into the catch, which also
                // yields ZeroVersion.
                return CurrentVersion = new Version(version);
            }
            catch (Exception e)
            {
                UrgentLog.Error(e, "GetCurrentVersion");
                return CurrentVersion = ZeroVersion;
            }
        }

        public Version GetNewestVersion()
        {
            GetVersionList();
            if (versionList.Count > 0)
            {
                // The list is fetched again on each call, and the last sorted entry is the newest.
                return NewestVersion = versionList[versionList.Count - 1];
            }
            return NewestVersion = ZeroVersion;
        }

        public void InitialApp()
        {
            // initial web request
            InitialWebRequest();

            // Logging is set up before the config files are read, so load errors that
            // Configuration.Create logs reach the log file.
            RegistryHelper.InitRegistryKey(ProductRegistry);

            Logger.Default.Init(LocalDataHelper.LogPath, NLog.LogLevel.Debug);

            LocalDataHelper.Init();

            string configPath = Path.Combine(LocalDataHelper.UpdatePath, "update.conf");
            // A missing update.conf falls back to the built-in addresses, and an unreadable one
            // falls back to defaults inside Configuration.Create.
            Config = FileHandler.IsFile(configPath) ? UpdateConfig.Create(configPath) : UpdateConfig.CreateOnlinePatchlist();

            string appConfigPath = Path.Combine(LocalDataHelper.UpdatePath, "app.conf");
            // As with update.conf, a missing app.conf gives a default AppConfig.
            AppConfig = FileHandler.IsFile(appConfigPath) ? AppConfig.Create(appConfigPath) : new AppConfig();
        }


        /// <summary>
        /// 检查更新
        /// </summary>
        public bool CheckUpdate()
        {
            // Also refreshes versionList, NewestVersion and CurrentVersion, which DownloadUpdate
            // relies on; equal versions mean no update.
            return GetNewestVersion() > GetCurrentVersion();
        }

        public void StartProduct()
        {
            try
            {
                string path = GetInstallLocation();
                if (!FileHandler.IsDir(path))
                {
                    UrgentLog.Fatal("GetInstallLocation error: " + path, "StartProduct");
                    return;
                }
                // Builds the same path as GetProductPath, but each failed check is logged as fatal
                // and the product is simply not started.
                string executable = Path.Combine(path, ProductName + ".exe");
                if (!FileHandler.IsFile(executable))
                {
                    UrgentLog.Fatal("GetProduct error: " + executable, "StartProduct");
                    return;
                }

                Process process = new Process();
                process.StartInfo.FileName = executable;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.CreateNoWindow = false;
                process.StartInfo.RedirectStandardError = false;
                // The product starts in its install folder, so relative paths it uses resolve
                // there.
                process.StartInfo.WorkingDirectory = path;
                process.Start();
            }
            catch (Exception e)
            {
                UrgentLog.Fatal(e, "StartProduct");
            }
        }
    }

    /// <summary>
    /// One entry of the server version list; the lower-case property names match the JSON keys, and
    /// url and md5 are passed to the download.
    /// </summary>
    public class VersionInfo {
        public long size { get; set; }

        public string url { get; set; }

        public string md5 { get; set; }
    }
}
