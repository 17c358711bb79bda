/*
 * Sends log events to a fixed urgent-log endpoint and provides the JSON POST helper that the other
 * reporters here use. Error and Fatal first write to the local logger. SendUrgentLog then copies
 * the cached public data if LogManager has built it, adds the type, level and message, and wraps
 * the serialized record as a string. Post writes the body synchronously and lets the response
 * complete asynchronously.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Mcl.Core.Utils;
using Mcl.Core.Network;
using Mcl.Core.Network.Interface;

namespace Updater.Manager.Log
{
    [Serializable]
    public class UrgentLogEntity
    {
        public string log { get; set; }
        public UrgentLogEntity()
        {
        }
    }

    [Serializable]
    public class UrgentLogData : LogPublicData
    {
        public string Type { get; set; }
        public string Level { get; set; }
        public string Message { get; set; }
        public UrgentLogData()
        {
        }
        public UrgentLogData(LogPublicData data) : base(data)
        {
        }
    }

    public class UrgentLog
    {
        private const int DefaultConnectionLimit = 1024;

        /// <summary>
        /// Raises the process-wide per-host connection cap to 1024 but never lowers a higher
        /// existing value, so many overlapping posts can hold connections at once.
        /// </summary>
        private static void SetDefaultConnectionLimit()
        {
            if (ServicePointManager.DefaultConnectionLimit >= DefaultConnectionLimit)
            {
                return;
            }
            ServicePointManager.DefaultConnectionLimit = DefaultConnectionLimit;
        }

        public static void SendUrgentLog(string type,string level, string message)
        {
            // Set max-connections-per-server config
            SetDefaultConnectionLimit();
            // init param
            LogPublicData data = LogManager.Instance.GetLogPublicData();
            UrgentLogData urgentData = null;

            // Before LogManager.Initial has run, the record carries only type, level and message,
            // with the public fields left at their defaults.
            if(data == null)
            {
                urgentData = new UrgentLogData()
                {
                    Type = type,
                    Level = level,
                    Message = message,
                };
            }
            else
            {
                urgentData = new UrgentLogData(data)
                {
                    Type = type,
                    Level = level,
                    Message = message,
                };
            }
            try
            {
                string url = "https://log.example/urgent-log";
                // The record is serialized twice: once here into the log string, and again by Post
                // around the outer object.
                var entity = new UrgentLogEntity() { log = JsonConvert.SerializeObject(urgentData) };
                UrgentLog.Post(url, entity);
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "SendUrgentLog");
            }
        }

        /// <summary>
        /// Runs as the BeginGetResponse callback. Closing the response releases the connection, and
        /// any HTTP error surfaces here as an exception that is only logged.
        /// </summary>
        private static void FinishWebRequest(IAsyncResult result)
        {
            try
            {
                ((HttpWebRequest)result.AsyncState).EndGetResponse(result).Close();
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "UrgentLog FinishWebRequest Exception");
            }
        }

        public static void Post<T>(string url, T entity)
        {
            try
            {
                string str = JsonConvert.SerializeObject(entity);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                // This timeout governs the synchronous request-stream write and does not apply to
                // the asynchronous BeginGetResponse.
                httpWebRequest.Timeout = 2000;
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                // Uses the UTF-8 byte count rather than the character count; for example, a
                // 3-character Chinese message takes 9 bytes.
                httpWebRequest.ContentLength = bytes.Length;
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
                // Returns without waiting for the reply, passing the request as state so the
                // callback can end it.
                httpWebRequest.BeginGetResponse(new AsyncCallback(FinishWebRequest), httpWebRequest);
            }
            catch(Exception e)
            {
                // Connection or serialization failures are logged locally and not rethrown.
                Logger.Default.Error(e, "UrgentLog Post Exception, url is " + url);
            }
        }

        private static string GetExceptionMessage(Exception exception)
        {
            if (exception == null)
            {
                return "Exception null"; // Should not happen
            }
            // The message and stack trace are concatenated with no separator between them.
            return exception.Message + exception.StackTrace;
        }

        public static void Error(Exception exception, string header)
        {
            Logger.Default.Error(exception, header);
            string message = GetExceptionMessage(exception);
            SendUrgentLog(header, "Error", message);
        }

        public static void Error(string message, string header)
        {
            Logger.Default.Error(message);
            SendUrgentLog(header, "Error", message);
        }

        public static void Fatal(Exception exception, string header)
        {
            Logger.Default.Fatal(exception, header);
            string message = GetExceptionMessage(exception);
            SendUrgentLog(header, "Fatal", message);
        }

        public static void Fatal(string message, string header)
        {
            Logger.Default.Error(message);
            SendUrgentLog(header, "Fatal", message);
        }
    }
}
