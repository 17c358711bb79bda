/*
 * Turns unhandled exceptions into crash artifacts on disk. DumpManager hooks the WPF dispatcher,
 * app-domain and task-scheduler exception events, and each handler funnels the exception text into
 * StartDump. StartDump logs a crash report and writes stack.txt and environment.dat into a
 * per-message folder under LocalDataHelper.DumpPath, then hands the folder to the native
 * myappdump.dll exports. SetUnhandledException must run first, because it both attaches the
 * handlers and initializes the native library through StartDump(clientVersion) and SetUser.
 * MiniDump is a separate helper that writes a Windows minidump of the current process through
 * DbgHelp.
 */
using Mcl.Core.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using Updater.Helper;
using Updater.Manager.Log;

namespace Updater.Manager
{
    public static class MiniDump
    {
        public struct MinidumpExceptionInfo
        {
            public Int32 ThreadId;
            public IntPtr ExceptionPointers;
            public bool ClientPointers;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern UInt32 GetCurrentThreadId();

        [DllImport("DbgHelp.dll")]
        static extern bool MiniDumpWriteDump(
            IntPtr hProcess,
            Int32 processId,
            IntPtr fileHandle,
            MiniDumpType dumpType,
            ref MiniDumpExceptionInformation excepInfo,
            IntPtr userInfo,
            IntPtr extInfo);

        [DllImport("DbgHelp.dll")]
        static extern bool MiniDumpWriteDump(
            IntPtr hProcess,
            Int32 processId,
            IntPtr fileHandle,
            MiniDumpType dumpType,
            IntPtr excepParam,
            IntPtr userInfo,
            IntPtr extInfo);

        /// <summary>
        /// Writes a Normal minidump of the whole current process to dmpPath, creating or
        /// overwriting the file. It returns true whenever no exception is thrown, even if
        /// MiniDumpWriteDump reports failure; that failure is only logged. Any exception, for
        /// example from opening the file, is logged and gives false.
        /// </summary>
        static public bool TryTaskDump(string dmpPath)
        {
            try
            {
                var fs = new FileStream(dmpPath, FileMode.Create, FileAccess.ReadWrite);
                Process currentProcess = Process.GetCurrentProcess();

                MiniDumpExceptionInformation exceptionInfo = new MiniDumpExceptionInformation();
                exceptionInfo.ThreadId = GetCurrentThreadId();
                exceptionInfo.ClientPointers = false;
                exceptionInfo.ExceptionPointers = IntPtr.Zero;
                // GetExceptionPointers is non-zero only while an exception is being dispatched,
                // such as inside a catch block, so it picks which native overload is used below.
                exceptionInfo.ExceptionPointers = Marshal.GetExceptionPointers();

                bool bRet;
                if (exceptionInfo.ExceptionPointers == IntPtr.Zero)
                {
                    // With no exception context, the overload that takes a plain IntPtr is used so
                    // that a null exception parameter reaches DbgHelp.
                    bRet = MiniDumpWriteDump(
                        currentProcess.Handle, currentProcess.Id,
                        fs.SafeFileHandle.DangerousGetHandle(),
                        MiniDumpType.Normal,
                        IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                    if (!bRet)
                    {
                        UrgentLog.Fatal("[StartDump] MiniDumpWriteDump 1", "TryTaskDump");
                    }
                }
                else
                {
                    // With a live exception, the exception information is passed by reference so
                    // that the dump records the faulting thread and its context.
                    bRet = MiniDumpWriteDump(
                        currentProcess.Handle, currentProcess.Id,
                        fs.SafeFileHandle.DangerousGetHandle(),
                        MiniDumpType.Normal,
                        ref exceptionInfo, IntPtr.Zero, IntPtr.Zero);
                    if (!bRet)
                    {
                        UrgentLog.Fatal("[StartDump] MiniDumpWriteDump 2", "TryTaskDump");
                    }
                }

                // The file is closed only after the native call has finished writing through the
                // raw handle.
                fs.Close();

                return true;
            }
            catch (Exception e)
            {
                UrgentLog.Fatal(e, "TryTaskDump");
                return false;
            }
        }
    }

    public class DumpManager : Singleton<DumpManager>
    {
        /// <summary>
        /// Holds the HashHelper.Compute values of messages already dumped, so a repeated exception
        /// text yields one dump folder. A hash is added only after its folder has been created.
        /// </summary>
        private HashSet<string> m_dumpMessageSet = new HashSet<string>();

        public const string ERRTYPE_WINDOWS_NATIVE_ERROR = "WINDOWS_NATIVE_ERROR";
        public const string ERRTYPE_WINDOWS_TASK_ERROR = "WINDOWS_TASK_ERROR";


        [DllImport("myappdump.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Dump(StringBuilder urs, StringBuilder username, StringBuilder uid, StringBuilder dumpDirPath,
                                      StringBuilder stackTraceStr, StringBuilder clientVersion, StringBuilder serverName, int errorType);

        [DllImport("myappdump.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int StartDump(StringBuilder clientVersion);

        [DllImport("myappdump.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetUser(StringBuilder urs, StringBuilder username, StringBuilder uid, StringBuilder serverName, StringBuilder branche);

        [DllImport("myappdump.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DumpFile(StringBuilder dumpDirPath, StringBuilder stackTraceStr, int errType);

        [DllImport("myappdump.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DumpStack(StringBuilder dumpDirPath, StringBuilder stackTraceStr);


        /// <summary>
        /// Must be called once at startup, before any of the hooked exceptions can occur. The
        /// handlers are attached before the native calls, so they stay attached even if
        /// myappdump.dll fails to load.
        /// </summary>
        public void SetUnhandledException()
        {
            // Windows Forms only accepts this mode before the thread has created any Forms
            // windows.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
            Application.Current.DispatcherUnhandledException += this.OnAppDispatcherUnhandledException;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += this.TaskSchedulerOnUnobservedTaskException;

            // A missing or broken native DLL raises here, through DllNotFoundException or a
            // similar error, and is only logged, so startup continues.
            try
            {
                StartDump(StringHelper.StoCA(FileVersionHelper.GetVersion(null)));
                // UpdaterName fills the first four fields, and the last field is the fixed branch
                // tag.
                SetUser(StringHelper.StoCA(UpdateManager.UpdaterName), StringHelper.StoCA(UpdateManager.UpdaterName), StringHelper.StoCA(UpdateManager.UpdaterName), StringHelper.StoCA(UpdateManager.UpdaterName), StringHelper.StoCA("studio_updater"));
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "SetUnhandledException Error!");
            }
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender,
            System.Threading.Tasks.UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // Passes 1 as the error type, while the other handlers pass 0.
            Instance.StartDump(unobservedTaskExceptionEventArgs.Exception.ToString(), 1);

        }

        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Instance.StartDump(e.ExceptionObject.ToString(), 0);
        }

        private void OnAppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Instance.StartDump(e.Exception.ToString(), 0);
            // Marking the exception handled keeps the WPF dispatcher running instead of letting
            // the exception end the process.
            e.Handled = true;
        }

        /// <summary>
        /// Keeps only ASCII letters and digits, dropping every other char. For example,
        /// "System.IO.IOException: Disk\r" becomes "SystemIOIOExceptionDisk". An empty string
        /// returns "".
        /// </summary>
        private string RemoveFlagChar(string oldStr)
        {
            string result = "";
            for (int i = 0; i < oldStr.Length; i++)
            {
                char ch = oldStr[i];

                if ('a' <= ch && ch <= 'z')
                {
                    result += ch.ToString();
                }
                else if ('A' <= ch && ch <= 'Z')
                {
                    result += ch.ToString();
                }
                else if ('0' <= ch && ch <= '9')
                {
                    result += ch.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Collects OS version, OS name, OS language, .NET version and a machine id into a JSON
        /// object. Each value is read in its own try block, so one failing helper puts an error
        /// string with the exception text under its key and the other keys are still filled. It
        /// returns "" only if serialization itself throws.
        /// </summary>
        private string GetEnvironment()
        {
            string jsonString = "";
            var environmentDataDictionary = new Dictionary<string, object>();

            try
            {
                environmentDataDictionary["OS_VERSION"] = WindowsSystemHelper.GetOSVersion();
            }
            catch (Exception obtainOSVersionException)
            {
                environmentDataDictionary["OS_VERSION"] = "OS Version can't unable to obtain. [ex]" + obtainOSVersionException;
            }

            try
            {
                environmentDataDictionary["OS_NAME"] = WindowsSystemHelper.GetOSFriendlyName();
            }
            catch (Exception obtainOSNameException)
            {
                environmentDataDictionary["OS_NAME"] = "OS Name can't unable to obtain. [ex]" + obtainOSNameException;
            }

            try
            {
                environmentDataDictionary["OS_LANG"] = WindowsSystemHelper.GetOSLanguage();
            }
            catch (Exception obtainLanguageException)
            {
                environmentDataDictionary["OS_LANG"] = "Language can't unable to obtain. [ex]" + obtainLanguageException;
            }

            try
            {
                environmentDataDictionary["NET_VERSION"] = WindowsSystemHelper.GetNetVersion();
            }
            catch (Exception obtainNetVersionException)
            {
                environmentDataDictionary["NET_VERSION"] = "Net Version can't unable to obtain. [ex]" + obtainNetVersionException;
            }

            try
            {
                var diskIds = WindowsSystemHelper.GetDiskNum();
                var uDid = WindowsSystemHelper.GetUdid(diskIds);
                environmentDataDictionary["MACHINE_ID"] = uDid;
            }
            catch (Exception ex)
            {
                environmentDataDictionary["MACHINE_ID"] = "LogManager PublicData Error. [ex]" + ex;
            }

            try
            {
                jsonString = JsonConvert.SerializeObject(environmentDataDictionary);
            }
            catch (Exception e)
            {
                UrgentLog.Fatal(e, "[APP DUMP ENVIR JSON]");
            }

            return jsonString;
        }

        /// <summary>
        /// Whole flow: skip a message already dumped, log the crash report, create a folder named
        /// after the message hash, write the stack text and environment JSON, then call the native
        /// stack and file dumps. errorType is not forwarded; DumpFile is always called with 0.
        /// </summary>
        public void StartDump(string eMessage = "No Exception Description\r\n", int errorType = 0)
        {
            string eMessageHash = HashHelper.Compute(eMessage);
            // The duplicate check runs before the crash report, so an identical message is neither
            // logged nor dumped twice.
            if (m_dumpMessageSet.Contains(eMessageHash))
            {
                return;
            }

            // exception report
            {
                LogManager.Instance.LogCrashReport(eMessage);
            }

            // dump file
            {
                string dumpFilePath = Path.Combine(LocalDataHelper.DumpPath, eMessageHash);
                var createFolderResp = FileHandler.CreateDir(dumpFilePath);
                if (createFolderResp.Code != Response.ResponseCode.OK)
                {
                    UrgentLog.Fatal("[StartDump] create folder:" + dumpFilePath + " failed", "StartDump");

                    
                    // The hash is not recorded on this path, so a later identical exception
                    // retries both the crash report and the folder creation.
                    return;
                }
                m_dumpMessageSet.Add(eMessageHash);

                FileHandler.Write(Path.Combine(dumpFilePath, "stack.txt"), eMessage);

                var environmentFile = Path.Combine(dumpFilePath, "environment.dat");
                var environmentDataJsonString = this.GetEnvironment();
                FileHandler.Write(environmentFile, environmentDataJsonString);

                string uid = UpdateManager.UpdaterName;
                string urs = UpdateManager.UpdaterName;
                // urs and uid start as UpdaterName and keep that value unless
                // GetFirstProductConfig replaces them through ref.
                LocalDataHelper.GetFirstProductConfig(ref urs, ref uid);

                string launcherName = UpdateManager.UpdaterName;
                string launcherVersion = FileVersionHelper.GetVersion(null);
                string userAccount = UpdateManager.UpdaterName;
                // Splits on '\n' only, so each part but the last keeps its '\r'. RemoveFlagChar
                // strips that '\r' later.
                string[] elements = eMessage.Split('\n');

                string dumpFileName = "unknown";
                // The file name comes from the first two lines. For example, the default message
                // "No Exception Description\r\n" splits into "No Exception Description\r" and "",
                // which gives "NoExceptionDescription". A message with no '\n' keeps "unknown".
                if (elements.Length >= 2)
                {
                    dumpFileName = elements[0] + elements[1];
                }

                dumpFileName = RemoveFlagChar(dumpFileName);

                #region 暂时先Dump相关信息 避免信息收集不完全的情况出现

                // DumpStack runs before DumpFile, so the stack data is written even if the fuller
                // dump fails. An exception from either call is logged and ends StartDump without
                // further handling.
                try
                {
                    DumpStack(StringHelper.StoCA(dumpFilePath), StringHelper.StoCA(dumpFileName));

                    DumpFile(StringHelper.StoCA(dumpFilePath), StringHelper.StoCA(dumpFileName), 0);
                }
                catch (Exception e)
                {
                    UrgentLog.Fatal(e, "[StartDump] Dump finally failed");
                }

                #endregion
            }
        }
    }
}
