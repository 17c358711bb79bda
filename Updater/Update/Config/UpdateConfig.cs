using System;
using Mcl.Core.Utils;

namespace Update.Config
{
    /// <summary>
    /// 更新地址：补丁列表为 BaseUrl 下的 TargetPatchList，公告为 NoticePrefix 加版本号的 .txt。
    /// </summary>
    public class UpdateConfig : Configuration
    {
        public String BaseUrl { get; set; } = "https://update.example";
        public String TargetPatchList { get; set; } = "patchlist/patchlist.txt";
        public String NoticePrefix { get; set; } = "notice_";

        /// <summary>
        /// Hides the base Create so that callers get a typed UpdateConfig.
        /// </summary>
        public static new UpdateConfig Create(String configFile)
        {
            return Create<UpdateConfig>(configFile);
        }

        /// <summary>
        /// 内置的线上地址。
        /// </summary>
        public static UpdateConfig CreateOnlinePatchlist()
        {
            return new UpdateConfig();
        }
    }
}
