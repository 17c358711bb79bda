// Stand-in for Mcl.Core (the maker's core library, not served by any registry): unpacking through SharpCompress.
using System;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace Mcl.Core.Utils.SevenZ
{
    public enum ZipType
    {
        SevenZ,
        Zip,
    }

    public class SevenZipHelper
    {
        public int ErrorCode { get; private set; }

        public string ErrorMsg { get; private set; }

        public Exception Exception { get; private set; }

        /// <summary>
        /// 把压缩包解到 dir，成功返回 0；格式由包本身判断。
        /// </summary>
        public int UnZipSync(string archive, string dir, ZipType type, bool deleteArchive)
        {
            try
            {
                Directory.CreateDirectory(dir);
                using (var zip = ArchiveFactory.Open(archive))
                {
                    zip.WriteToDirectory(dir, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                }
                if (deleteArchive)
                {
                    File.Delete(archive);
                }
                return ErrorCode = 0;
            }
            catch (Exception e)
            {
                Exception = e;
                ErrorMsg = e.Message;
                return ErrorCode = 1;
            }
        }
    }
}
