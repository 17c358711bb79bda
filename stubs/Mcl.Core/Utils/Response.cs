// Stand-in for Mcl.Core (the maker's core library, not served by any registry): results of FileHandler.
using System;

namespace Mcl.Core.Utils
{
    /// <summary>
    /// 文件操作的结果；Read 的文本在 Data 中。
    /// </summary>
    public class Response
    {
        public enum ResponseCode
        {
            OK = 0,
            Error,
            NoSpace,
        }

        public ResponseCode Code { get; set; } = ResponseCode.OK;

        public string Data { get; set; }

        public Exception ErrorException { get; set; }
    }

    /// <summary>
    /// 拷贝目录的结果：Code 为 0 表示成功，空间不足时 ErrorException 为 null。
    /// </summary>
    public class FileResponse
    {
        public int Code { get; set; }

        public Exception ErrorException { get; set; }
    }
}
