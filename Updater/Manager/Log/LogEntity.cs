/*
 * Defines the JSON payload shapes that LogManager posts: a crash report and an update-result
 * report. Both take the shared LogPublicData fields through its copy constructor. Two generic
 * wrappers nest a payload either under a type tag or under an op_data key.
 */
using System;
using Newtonsoft.Json;
using Mcl.Core.Utils;
using Update.Config;
using Updater.Manager;

namespace Updater.Manager.Log
{
    internal class CrashReportEntity : LogPublicData
    {
        public static readonly string CRASH_BEFORE_LOGIN = "crash_report_before_login";
        public static readonly string CRASH = "crash_report";

        public string reason { get; set; }
        public long timestamp { get; set; }

        public CrashReportEntity() { }

        public CrashReportEntity(string msg, long timestamp, LogPublicData data):base(data)
        {
            // Strips CRLF pairs so the reason stays on one line. A lone \n or \r is kept, and a
            // null msg throws here.
            this.reason = msg.Replace("\r\n", "");
            this.timestamp = timestamp;
        }
    }

    internal class OperationLogEntity<T>
    {
        public string type { get; set; }
        public T data { get; set; }
    }

    internal class OperationData<T>
    {
        public T op_data { get; set; }
    }

    internal class UpdateLogEntity : LogPublicData
    {
        public string old_app_ver { get; set; }    //旧版本
        public long reach_update_time { get; set; } //能够检测到更新的时间，毫秒时间戳
        /// <summary>
        /// Only the meaning of the status codes is documented; the value is sent exactly as
        /// LogUpdate receives it.
        /// </summary>
        public int update_status { get; set; } //更新状态：0，下载失败；1，解压失败；2，更新成功，；3，更新失败
        public long update_time { get; set; }   //更新一次消耗的总时间，毫秒时间戳
        public long use_time { get; set; }  //等待更新所消耗的总时间，毫秒时间戳

        public UpdateLogEntity() { }
        public UpdateLogEntity(LogPublicData data) : base(data)
        {
        }
    }
}
