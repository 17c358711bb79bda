// Stand-in for Mcl.Core (the maker's core library, not served by any registry): JsonHelper over Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace Mcl.Core.Utils
{
    public static class JsonHelper
    {
        /// <summary>
        /// 反序列化 json；失败时 throwOnError 为 false 则记录日志并返回默认值。
        /// </summary>
        public static T DeserializeObject<T>(string json, bool throwOnError)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                if (throwOnError)
                {
                    throw;
                }
                Logger.Default.Error(e, "JsonHelper DeserializeObject");
                return default(T);
            }
        }
    }
}
