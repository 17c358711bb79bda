// Stand-in for Mcl.Core (the maker's core library, not served by any registry): FileHandler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mcl.Core.Utils
{
    /// <summary>
    /// 文件与目录操作，出错时不抛异常，而是返回结果。
    /// </summary>
    public static class FileHandler
    {
        public static bool IsFile(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public static bool IsDir(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <summary>
        /// 删除文件，或整个目录。
        /// </summary>
        public static Response Delete(string path)
        {
            return Run(() =>
            {
                if (IsDir(path))
                {
                    Directory.Delete(path, true);
                }
                else if (IsFile(path))
                {
                    File.Delete(path);
                }
            });
        }

        public static Response MoveFile(string src, string dst)
        {
            return Run(() => File.Move(src, dst));
        }

        public static Response Read(string path)
        {
            var response = new Response();
            var result = Run(() => response.Data = File.ReadAllText(path, Encoding.UTF8));
            return result.Code == Response.ResponseCode.OK ? response : result;
        }

        public static Response Write(string path, string text)
        {
            return Run(() => File.WriteAllText(path, text ?? string.Empty, Encoding.UTF8));
        }

        /// <summary>
        /// 创建目录，上级目录不存在时一并创建。
        /// </summary>
        public static Response CreateDir(string path)
        {
            return Run(() => Directory.CreateDirectory(path));
        }

        public static Response CreateDirEx(string path)
        {
            return CreateDir(path);
        }

        /// <summary>
        /// 把 dir 及其子目录下扩展名为 ext 的文件加入 files；"*" 表示所有文件。
        /// </summary>
        public static void GetFilesByExtension(ref List<string> files, string dir, string ext)
        {
            if (!IsDir(dir))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                if (ext == "*" || string.Equals(Path.GetExtension(file), ext, StringComparison.OrdinalIgnoreCase))
                {
                    files.Add(file);
                }
            }
        }

        /// <summary>
        /// 把 src 下的所有文件拷贝到 dst；目标盘空间不足时 Code 为 NoSpace 且不拷贝。
        /// </summary>
        public static FileResponse CopyDir(string src, string dst, bool overwrite)
        {
            try
            {
                var files = Directory.GetFiles(src, "*", SearchOption.AllDirectories);
                Directory.CreateDirectory(dst);
                long size = files.Sum(f => new FileInfo(f).Length);
                var root = Path.GetPathRoot(Path.GetFullPath(dst));
                if (!string.IsNullOrEmpty(root) && new DriveInfo(root).AvailableFreeSpace < size)
                {
                    return new FileResponse { Code = (int)Response.ResponseCode.NoSpace };
                }

                foreach (var file in files)
                {
                    var target = Path.Combine(dst, file.Substring(src.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, overwrite);
                }
                return new FileResponse();
            }
            catch (Exception e)
            {
                return new FileResponse { Code = (int)Response.ResponseCode.Error, ErrorException = e };
            }
        }

        private static Response Run(Action action)
        {
            try
            {
                action();
                return new Response();
            }
            catch (Exception e)
            {
                return new Response { Code = Response.ResponseCode.Error, ErrorException = e };
            }
        }
    }
}
