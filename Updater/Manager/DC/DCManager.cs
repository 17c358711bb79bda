/*
 * Holds the shared diagnostic-upload settings: a base URL that both gates and prefixes diagnostic
 * posts, plus string constants naming the update phases.
 */
using Mcl.Core.Utils;

namespace Updater.Manager.DC
{
    internal class DCManager:Singleton<DCManager>
    {
        public const string UPDATE = "update";
        /// <summary>
        /// While this stays empty, DCProtocol.DoDiagnosticLog returns without sending anything.
        /// </summary>
        public string DCWebUrl = "";

        public class UpdatePhase {
            public const string Start = "Start"; // 启动器启动
            public const string StartUpdater = "StartUpdater"; // 启动器检测到需要更新，启动更新器
            public const string AgreeUpdate = "AgreeUpdate"; // 用户同意更新
            public const string CancelUpdate = "CancelUpdate"; // 用户选择退出启动器
            public const string DownloadFailed = "DownloadFailed"; // 下载更新失败
            public const string UpdateSuccess = "UpdateSuccess"; // 更新安装完成
        }

    }
}
