// Stand-in for Mcl.Core (the maker's core library, not served by any registry): machine facts.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mcl.Core.Utils
{
    /// <summary>
    /// 本机信息；机器缺少某项数据时返回空串，不抛异常。
    /// </summary>
    public static class WindowsSystemHelper
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetVolumeInformation(string rootPath, char[] volumeName, int volumeNameSize, out uint serialNumber,
            out uint maxComponentLength, out uint flags, char[] fileSystemName, int fileSystemNameSize);

        /// <summary>
        /// 第一个在用的非回环网卡的 MAC 地址。
        /// </summary>
        public static string GetMACAddress()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .FirstOrDefault(mac => !string.IsNullOrEmpty(mac)) ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 系统盘的卷序列号。
        /// </summary>
        public static string GetDiskNum()
        {
            try
            {
                var root = Path.GetPathRoot(Environment.SystemDirectory);
                return GetVolumeInformation(root, null, 0, out uint serial, out _, out _, null, 0) ? serial.ToString("X8") : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 由 MAC 地址与磁盘号得出的设备号。
        /// </summary>
        public static string GetUdid(string diskNum)
        {
            return HashHelper.Compute(GetMACAddress() + diskNum);
        }

        public static string GetOSFriendlyName()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    return key?.GetValue("ProductName")?.ToString() ?? Environment.OSVersion.VersionString;
                }
            }
            catch (Exception)
            {
                return Environment.OSVersion.VersionString;
            }
        }

        public static string GetOSVersion()
        {
            return Environment.OSVersion.Version.ToString();
        }

        public static string GetOSLanguage()
        {
            return CultureInfo.InstalledUICulture.Name;
        }

        public static string GetNetVersion()
        {
            return Environment.Version.ToString();
        }
    }
}
