/*
 * Holds the machine and product fields that every reported log entry carries. The copy constructor
 * passes each field of an existing instance to the ten-argument constructor.
 */
using System;

namespace Updater.Manager.Log
{
    /// <summary>
    /// 每条上报日志共有的机器与产品信息。
    /// </summary>
    [Serializable]
    public class LogPublicData
    {
        public string os_type { get; set; }
        public string mac { get; set; }
        public string udid { get; set; }
        public string app_ver { get; set; }
        public string disk_sn { get; set; }
        public string os_name { get; set; }
        public string product_name { get; set; }
        public string install_position { get; set; }
        public string updater_version { get; set; }
        public string updater_name { get; set; }

        public LogPublicData() { }

        /// <summary>
        /// 复制另一份公共信息。
        /// </summary>
        public LogPublicData(LogPublicData data)
            : this(data.os_type, data.mac, data.udid, data.app_ver, data.disk_sn, data.os_name, data.product_name, data.install_position, data.updater_version, data.updater_name)
        {
        }

        /// <summary>
        /// Stores all ten values as given, with no null or format checks. The copy constructor
        /// reaches this constructor with the source's values, so a null source throws
        /// NullReferenceException there. Strings are immutable, so a copy does not change when the
        /// source's properties are later reassigned.
        /// </summary>
        public LogPublicData(string os_type, string mac, string udid, string app_ver, string disk_sn, string os_name, string product_name, string install_position, string updater_version, string updater_name)
        {
            this.os_type = os_type;
            this.mac = mac;
            this.udid = udid;
            this.app_ver = app_ver;
            this.disk_sn = disk_sn;
            this.os_name = os_name;
            this.product_name = product_name;
            this.install_position = install_position;
            this.updater_version = updater_version;
            this.updater_name = updater_name;
        }
    }
}
