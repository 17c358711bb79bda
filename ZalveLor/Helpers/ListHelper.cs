/*
 * Makes target hold the same items as source, comparing with Contains and therefore Equals. Items
 * are removed first, then the missing ones are appended at the end, so the order of source is not
 * copied.
 */
using System.Collections;
using System.Linq;

namespace ZalveLor.Helpers
{
    public static class ListHelper
    {
        /// <summary>
        /// 使 target 恰好含有 source 的各项：移去 source 中没有的，补上 target 中没有的。
        /// </summary>
        public static void Update(IList target, IList source)
        {
            // ToList takes a snapshot, so removing from target does not disturb the enumeration.
            foreach (var item in target.Cast<object>().Where(item => !source.Contains(item)).ToList())
            {
                target.Remove(item);
            }

            // The snapshot is taken before any addition. For example, a source [a, a] and an empty
            // target gives [a, a].
            foreach (var item in source.Cast<object>().Where(item => !target.Contains(item)).ToList())
            {
                target.Add(item);
            }
        }
    }
}
