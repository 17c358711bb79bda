// Stand-in for Mcl.Core (the maker's core library, not served by any registry): small helpers.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Mcl.Core.Utils
{
    public static class StringHelper
    {
        /// <summary>
        /// 把字符串转为传给原生库的 StringBuilder。
        /// </summary>
        public static StringBuilder StoCA(string text)
        {
            return new StringBuilder(text ?? string.Empty);
        }
    }

    public static class FileVersionHelper
    {
        /// <summary>
        /// 文件的文件版本；path 为 null 时取本程序的版本。
        /// </summary>
        public static string GetVersion(string path)
        {
            path = path ?? (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            return FileVersionInfo.GetVersionInfo(path).FileVersion;
        }
    }

    public static class HashHelper
    {
        /// <summary>
        /// 文本的 MD5，小写十六进制，可作目录名。
        /// </summary>
        public static string Compute(string text)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }

        public static string ToHex(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (var b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public static class TimeHelper
    {
        /// <summary>
        /// 当前 UNIX 时间戳（毫秒）。
        /// </summary>
        public static long GetUNIXTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }

    public static class RegistryHelper
    {
        private static string keyPath;

        /// <summary>
        /// 指定 HKEY_LOCAL_MACHINE 下要读取的键。
        /// </summary>
        public static void InitRegistryKey(string path)
        {
            keyPath = path;
        }

        /// <summary>
        /// 读取该键下的值，不存在时返回 null。
        /// </summary>
        public static string GetValue(string name)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    return key?.GetValue(name)?.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
