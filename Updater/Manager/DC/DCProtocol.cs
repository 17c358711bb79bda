/*
 * Builds a diagnostic event record and posts it as JSON to the diagnostic-log path under
 * DCManager's base URL. DiagnosticLog pairs that relative path with the request shape, and
 * DCProtocol fills the request and hands it to UrgentLog.Post, which does not wait for the reply.
 */
using Updater.Manager.Log;
using Mcl.Core.Utils;
using System;

namespace Updater.Manager.DC
{
    public class DiagnosticLog
    {
        /// <summary>
        /// Appended to DCManager.DCWebUrl by plain string concatenation, so no separator is
        /// inserted between the base and this path.
        /// </summary>
        public static string url = "/diagnostic-log";
        [Serializable]
        public class Request
        {
            public string project { get; set; }
            public string type { get; set; }    // event，数据类型
            public string phase { get; set; }    // 日志模块，web/client/mod/server 必须包含这些关键字
            public int code { get; set; }   //错误码
            public string message { get; set; }  //错误信息
            public uint uid { get; set; }   //用户ID
            public string tag1 { get; set; }   //业务相关标记1（可选）
            public string tag2 { get; set; }   //业务相关标记2（可选）
            public string tag3 { get; set; }   //业务相关标记3（可选）
        }
    }


    public class DCProtocol
    {
        public static void DoDiagnosticLog(string type,string phase,int code = 0, string message="", string tag1 = "", string tag2 = "",string tag3 = "")
        {
            try
            {
                // Returns silently when no base URL has been set.
                if(string.IsNullOrEmpty(DCManager.Instance.DCWebUrl))
                {
                    return;
                }
                // uid is always sent as 0 and project is fixed, and tags default to empty strings
                // rather than null.
                var request = new DiagnosticLog.Request()
                {
                    project = "x19",
                    type = type,
                    phase = phase,
                    code = code,
                    message = message,
                    uid = 0,
                    tag1 = tag1,
                    tag2 = tag2,
                    tag3 = tag3
                };
                UrgentLog.Post<DiagnosticLog.Request>(DCManager.Instance.DCWebUrl + DiagnosticLog.url, request);
            }
            catch(Exception e)
            {
                // Failures are written to the local logger and not rethrown, so diagnostics never
                // interrupt the caller.
                Logger.Default.Error(e, "DC Upload error");
            }
        }
    }
}
