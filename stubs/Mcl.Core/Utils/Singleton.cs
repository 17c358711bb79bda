// Stand-in for Mcl.Core (the maker's core library, not served by any registry): Singleton<T>.
using System;

namespace Mcl.Core.Utils
{
    /// <summary>
    /// 每个类型一个共享实例，首次读取时创建。
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        /// <summary>
        /// 该类型的共享实例。
        /// </summary>
        public static T Instance => instance.Value;
    }
}
