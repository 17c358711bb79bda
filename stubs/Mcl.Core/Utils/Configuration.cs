// Stand-in for Mcl.Core (the maker's core library, not served by any registry): JSON settings files.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Mcl.Core.Utils
{
    /// <summary>
    /// 从 JSON 文件读取的配置，属性名即键名。
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// 读取 file 为 T；文件不能读取或解析时返回新的 T。
        /// </summary>
        public static T Create<T>(string file) where T : Configuration, new()
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) ?? new T();
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "Configuration Create " + file);
                return new T();
            }
        }

        public static Configuration Create(string file)
        {
            return Create<Configuration>(file);
        }
    }
}
