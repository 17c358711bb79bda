/*
 * Gathers machine and product identity once into a cached LogPublicData and uses it to post crash
 * and update reports through UrgentLog.Post. Each report method calls Initial first, so the cache
 * is built lazily on first use. UrgentLog reads the same cache through GetLogPublicData and sends
 * bare records while it is still null. Crash reports wrap a JSON string inside a typed envelope,
 * while update reports nest the object directly under op_data.
 */
using Mcl.Core.Utils;
using Updater.Helper;
using System;
using Newtonsoft.Json;

namespace Updater.Manager.Log
{
    public class LogManager : Singleton<LogManager>
    {
        private LogPublicData m_publicData;

        public void Initial()
        {
            // Once the cache is built it is never refreshed, so later changes in version or config
            // are not reflected in it.
            if(m_publicData != null)
            {
                return;
            }

            string os_type = "windows";
            string localMac = WindowsSystemHelper.GetMACAddress();
            string diskSN = WindowsSystemHelper.GetDiskNum();
            string localUdid = WindowsSystemHelper.GetUdid(diskSN);
            string appVersion = UpdateManager.Instance.GetCurrentVersion().ToString();
            string windowsVersion = WindowsSystemHelper.GetOSFriendlyName();
            string productName = UpdateManager.UpdaterName;
            string installPosition = UpdateManager.UpdaterName;
            
            // Both values start as the updater name, and this ref call may replace them from local
            // product config.
            LocalDataHelper.GetFirstProductConfig(ref productName, ref installPosition);
            var updaterVersion = FileVersionHelper.GetVersion(null);

            m_publicData = new LogPublicData(os_type, localMac, localUdid, appVersion, diskSN, windowsVersion, productName, installPosition, updaterVersion, UpdateManager.UpdaterName);
        }

        public LogPublicData GetLogPublicData()
        {
            return m_publicData;
        }

        public void LogCrashReport(string msg)
        {
            try
            {
                Initial();

                string url = UpdateManager.AppConfig.LogCrashUrl;

                string type = CrashReportEntity.CRASH_BEFORE_LOGIN;
                CrashReportEntity report = new CrashReportEntity(msg, TimeHelper.GetUNIXTimeStamp(), m_publicData);
                // The report is serialized to a string first, so it arrives as escaped JSON inside
                // the outer payload's data field.
                OperationLogEntity<string> entity = new OperationLogEntity<string>() { type = type, data = JsonConvert.SerializeObject(report) };

                UrgentLog.Fatal(msg, "LogCrashReport");
                UrgentLog.Post(url, entity);
            }
            catch(Exception e)
            {
                // If Initial or serialization throws, the exception is reported through the urgent
                // channel instead of propagating to the caller.
                UrgentLog.Fatal(e, "LogCrashReport");
            }
        }

        public void LogUpdate(string old_app_ver, long reach_update_time, int update_status, long update_time, long use_time)
        {
            try
            {
                Initial();

                string url = UpdateManager.AppConfig.LogUpdateUrl;

                // app_ver is set from the version read at call time, replacing the value copied
                // from the cached public data.
                UpdateLogEntity report = new UpdateLogEntity(m_publicData)
                {
                    old_app_ver = old_app_ver,
                    reach_update_time = reach_update_time,
                    update_status = update_status,
                    update_time = update_time,
                    use_time = use_time,
                    app_ver = UpdateManager.Instance.GetCurrentVersion().ToString(),
                };

                OperationData<UpdateLogEntity> entity = new OperationData<UpdateLogEntity>() { op_data = report };

                UrgentLog.Post(url, entity);
            }
            catch (Exception e)
            {
                UrgentLog.Fatal(e, "LogUpdate");
            }
        }
    }
}
