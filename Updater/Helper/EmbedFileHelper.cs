/*
 * Writes DLLs and a 7z executable embedded in the running assembly out to disk, using paths
 * relative to the current working directory. LoadDll extracts each resource in a fixed sequence
 * through ExtractResourceToFile, which skips any target that already exists, so an existing file
 * is never overwritten or refreshed. Any exception stops the remaining extractions, is logged as
 * fatal and turns into a false result.
 */
using System;
using System.IO;
using System.Reflection;
using Updater.Manager;
using Updater.Manager.Log;
using Mcl.Core.Utils;

namespace Updater.Helper
{
    //获取释放内嵌资源
    public class EmbedFileHelper
    {
        /// <summary>
        /// 获取释放内嵌资源
        /// </summary>
        /// <param name="resourceName">资源名字</param>
        /// <param name="filename">释放出来的文件名字</param>
        public static void ExtractResourceToFile(string resourceName, string filename)
        {
            
            // Existence is the only check, so a file left by an earlier run is kept even if it
            // differs from the embedded resource.
            if (!File.Exists(filename))
            {
                using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    using (FileStream fs = new FileStream(filename, FileMode.Create))
                    {
                        // The whole resource is buffered at once, with the buffer sized by the
                        // stream's Length.
                        byte[] b = new byte[s.Length];
                        s.Read(b, 0, b.Length);
                        fs.Write(b, 0, b.Length);
                    }
                }
            }
        }

        public static bool LoadDll()
        {
            try
            {
                ExtractResourceToFile(
                    "Updater.Resource.appdump.CrashHunter_PC3.dll", 
                    "CrashHunter_PC3.dll");
                ExtractResourceToFile(
                    "Updater.Resource.appdump.dbghelp.dll", 
                    "dbghelp.dll");
                ExtractResourceToFile(
                    "Updater.Resource.appdump.myappdump.dll",
                    "myappdump.dll");
                ExtractResourceToFile(
                    "Updater.Resource.libcurl.libcurl.dll",
                    "libcurl.dll");
                ExtractResourceToFile(
                    "Updater.Resource.libcurl.libcurld.dll",
                    "libcurld.dll");
                ExtractResourceToFile(
                    "Updater.Resource.libcurl.LibCurlNet.dll",
                    "LibCurlNet.dll");
                ExtractResourceToFile(
                    "Updater.Resource.libcurl.LibCurlShim.dll",
                    "LibCurlShim.dll");
                // This must come before the 7z extraction, because FileStream does not create
                // missing directories.
                FileHandler.CreateDir(Path.Combine("ext", "7z"));
                ExtractResourceToFile(
                    "Updater.Resource.ext.7z.exe",
                    Path.Combine("ext", "7z", "7z.exe"));
                return true;
            }
            catch (Exception e)
            {
                UrgentLog.Fatal(e, "LoadDll");
                return false;
            }
        }
    }
}
