// Stand-in for Mcl.Core (the maker's core library, not served by any registry): Logger over NLog.
using System;
using System.IO;
using NLog.Config;
using NLog.Targets;

namespace Mcl.Core.Utils
{
    /// <summary>
    /// 通过 NLog 写日志；Init 之前的日志不落盘。
    /// </summary>
    public class Logger
    {
        private readonly NLog.Logger logger = NLog.LogManager.GetLogger("Default");

        /// <summary>
        /// 默认日志对象。
        /// </summary>
        public static Logger Default { get; } = new Logger();

        /// <summary>
        /// 把日志按天写到 logDir 下，只记录 level 及以上的级别。
        /// </summary>
        public void Init(string logDir, NLog.LogLevel level)
        {
            Directory.CreateDirectory(logDir);
            var config = new LoggingConfiguration();
            var file = new FileTarget("file")
            {
                FileName = Path.Combine(logDir, "${shortdate}.log"),
                Layout = "${longdate} ${level:uppercase=true} ${message} ${exception:format=tostring}",
            };
            config.AddRule(level, NLog.LogLevel.Fatal, file);
            NLog.LogManager.Configuration = config;
        }

        public void Info(string message)
        {
            logger.Info(message);
        }

        public void Error(string message)
        {
            logger.Error(message);
        }

        public void Error(Exception exception, string message)
        {
            logger.Error(exception, message);
        }

        public void Fatal(Exception exception, string message)
        {
            logger.Fatal(exception, message);
        }
    }
}
