namespace ZalveLor.DialogService
{
    /// <summary>
    /// 程序中所有Window的注册表的Key值
    /// </summary>
    public enum WinTree
    {
        /// <summary>
        /// 登录窗口
        /// </summary>
        LOGIN_WIN = 0,   

        /// <summary>
        /// 主窗口
        /// </summary>
        MAIN_WIN,

        /// <summary>
        /// 游戏启动界面
        /// </summary>
        GAME_LAUNCH_WIN,

        /// <summary>
        /// 聊天主窗口
        /// </summary>
        CHAT_MAIN_WIN,

        /// <summary>
        /// 聊天客户端子页签窗口
        /// </summary>
        CHAT_TAB_WIN,

        /// <summary>
        /// 语音房间窗口
        /// </summary>
        CHAT_VOICE_ROOM_WIN,

        /// <summary>
        /// Values run consecutively from 0 in declaration order, so inserting a member shifts every
        /// key after it.
        /// </summary>
        LANGAME_HOST_WIN,

        /// <summary>
        /// 右下角通知窗口
        /// </summary>
        NOTIFY_WIN,

        /// <summary>
        /// 视频播放窗口
        /// </summary>
        WEB_VIDEO_WIN,

        /// <summary>
        /// 客服窗口
        /// </summary>
        CUSTOMER_SERVICE_WIN,

        /// <summary>
        /// 投屏启动界面
        /// </summary>
        LOADING_WIN,

        /// <summary>
        /// 消息窗口
        /// </summary>
        MESSAGE_BOX_WIN,

        /// <summary>
        /// Last key. Windows appended after it leave earlier values unchanged.
        /// </summary>
        LOADING_LAUNCH_WIN
    }
}
