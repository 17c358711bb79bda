/*
 * Computes per-user data paths under LocalApplicationData and reads product settings from a config
 * folder there. The path fields are static readonly and built once from a fixed vendor folder and
 * UpdateManager.UpdaterName. Init creates the root, log, update and dump folders, but not
 * PatchPath. GetFirstProductConfig and GetInstallConfig read from the config folder named by
 * UpdateManager.ProductConfig, not from the updater's own root.
 */
using System;
using System.IO;
using Updater.Manager;
using Updater.Manager.Log;
using Mcl.Core.Utils;

namespace Updater.Helper
{
    public class LocalDataHelper
    {
        public static readonly String LocalApplicationDataPath =
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// For example, the logs go to LocalApplicationData\Zenvalor\&lt;UpdaterName&gt;\log.
        /// </summary>
        public static readonly String LocalDataRootPath = Path.Combine(
            LocalApplicationDataPath, "Zenvalor",
            UpdateManager.UpdaterName);

        public static readonly String LogPath = Path.Combine(LocalDataRootPath, "log");
        public static readonly String PatchPath = Path.Combine(LocalDataRootPath, "patch");
        public static readonly String UpdatePath = Path.Combine(LocalDataRootPath, "update");
        public static readonly String DumpPath = Path.Combine(LocalDataRootPath, "dump");

        public static void Init()
        {
            // The root is created before its subfolders.
            FileHandler.CreateDirEx(LocalDataRootPath);
            FileHandler.CreateDirEx(LogPath);
            FileHandler.CreateDirEx(UpdatePath);
            FileHandler.CreateDirEx(DumpPath);
        }

        /// <summary>
        /// 获取第一个产品的账户名
        /// </summary>
        public static void GetFirstProductConfig(ref String urs, ref String uid)
        {
            String dirPath = Path.Combine(LocalApplicationDataPath, "Zenvalor", UpdateManager.ProductConfig, "config");
            var lstString = new System.Collections.Generic.List<string>();
            FileHandler.GetFilesByExtension(ref lstString, dirPath, ".config");
            // Only the first .config file found is used. If there is none, urs and uid keep the
            // values the caller passed in.
            if (lstString.Count > 0)
            {
                // Each segment of the full path is tested. A segment containing '@' becomes urs,
                // and one containing ".config" gives uid with that text removed. For example,
                // ...\config\a@b\123.config yields urs "a@b" and uid "123". A later matching
                // segment overwrites an earlier one.
                foreach (String name in lstString[0].Split(Path.DirectorySeparatorChar))
                {
                    if (name.Contains("@"))
                    {
                        urs = name;
                    }

                    if (name.Contains(".config"))
                    {
                        uid = name.Replace(".config", "");
                    }
                }
            }
        }
        
        public static String GetInstallConfig()
        {
            try
            {
                var installConfigFile = Path.Combine(
                    Path.Combine(
                        LocalApplicationDataPath, 
                        "Zenvalor", 
                        UpdateManager.ProductConfig, 
                        "config"),
                    "install.txt");
                if (FileHandler.IsFile(installConfigFile))
                {
                    // The whole file text is taken as the path, without trimming. It is returned
                    // even when it is not an existing directory; that case is only logged.
                    var installPath = File.ReadAllText(installConfigFile);
                    if (!FileHandler.IsDir(installPath))
                    {
                        UrgentLog.Error("installConfigFile installPath maybe not valid", "GetInstallConfig");
                    }
                    return installPath;
                }
                else
                {
                    UrgentLog.Error("installConfigFile not exists", "GetInstallConfig");
                }
            }
            catch (System.Exception e)
            {
                UrgentLog.Error(e, "GetInstallConfig");
            }
            // Null means the file was missing or reading it threw.
            return null;
        }
    }
}
