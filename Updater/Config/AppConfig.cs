/*
 * Updater settings: three endpoint URLs with built-in defaults and a TestDump flag, loaded from a
 * file through the inherited generic Create.
 */
using System;
using Mcl.Core.Utils;

namespace Updater.Config
{
    public class AppConfig : Configuration
    {
        public String LogUpdateUrl { get; set; } = "https://updatelog.example/salog/update";
        public String LogCrashUrl { get; set; } = "https://updatelog.example/salog";
        public String DCWebUrl { get; set; } = "https://updatelog.example/dc";

        public bool TestDump { get; set; }

        /// <summary>
        /// The new modifier hides the base Create, so callers get an AppConfig back.
        /// </summary>
        public static new AppConfig Create(String configFile)
        {
            return Create<AppConfig>(configFile);
        }
    }
}
