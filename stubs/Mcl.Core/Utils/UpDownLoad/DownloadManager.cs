// Stand-in for Mcl.Core (the maker's core library, not served by any registry): file downloads.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace Mcl.Core.Utils.UpDownLoad
{
    /// <summary>
    /// 一次下载的结果：ErrorCode 为 0 表示成功。
    /// </summary>
    public class FileDownload
    {
        public const int OK = 0;
        public const int DownloadError = 1;
        public const int Md5Mismatch = 2;

        public int ErrorCode { get; set; }

        public string ErrorMsg { get; set; }

        public Exception Exception { get; set; }
    }

    public class DownloadManager
    {
        /// <summary>
        /// 把 url 下载到 path，进度以（已下载字节，总字节）回报；给出 md5 时校验文件，失败时删除残留文件。
        /// </summary>
        public FileDownload DownloadSync(string url, string path, string md5, Action<long, long> progress)
        {
            var result = new FileDownload();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    long total = response.ContentLength;
                    long done = 0;
                    var buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        progress?.Invoke(done, total > 0 ? total : done);
                    }
                }

                if (!string.IsNullOrEmpty(md5))
                {
                    string actual;
                    using (var hash = MD5.Create())
                    using (var file = File.OpenRead(path))
                    {
                        actual = HashHelper.ToHex(hash.ComputeHash(file));
                    }
                    if (!string.Equals(actual, md5, StringComparison.OrdinalIgnoreCase))
                    {
                        result.ErrorCode = FileDownload.Md5Mismatch;
                        result.ErrorMsg = $"MD5校验失败：{actual}";
                    }
                }
            }
            catch (Exception e)
            {
                result.ErrorCode = FileDownload.DownloadError;
                result.ErrorMsg = e.Message;
                result.Exception = e;
            }

            if (result.ErrorCode != FileDownload.OK)
            {
                FileHandler.Delete(path);
            }
            return result;
        }
    }
}
