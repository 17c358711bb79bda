/*
 * Loads bitmaps from local files or from URIs, checks whether a resource path or file exists, and
 * looks up DrawingImage resources by key. Only the file loader freezes its result.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// 读取图片与程序资源。
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// 从本地文件读入位图，读完即关闭文件，不锁定它。
        /// </summary>
        public static BitmapImage GetBitmapImage(string file)
        {
            var image = new BitmapImage();
            // FileShare.ReadWrite allows the file to be opened even while another process has it
            // open for writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                image.BeginInit();
                // OnLoad makes EndInit decode the whole stream at once. That is why the file can
                // be closed when the using block ends.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // Freezing makes the bitmap read-only and usable from other threads.
            image.Freeze();
            return image;
        }

        /// <summary>
        /// 由 URI（pack、http 或文件）得到图片。
        /// </summary>
        public static BitmapImage GetUriImage(string uri)
        {
            // This bitmap is not frozen, unlike GetBitmapImage, so it stays bound to the thread
            // that created it.
            return new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 资源路径（pack 或相对路径）或本地文件是否存在。
        /// </summary>
        public static bool ResourceExists(string path)
        {
            try
            {
                var uri = new Uri(path, UriKind.RelativeOrAbsolute);
                // Absolute file URIs are checked on disk. Pack and relative paths go through the
                // application's resources.
                if (uri.IsAbsoluteUri && uri.IsFile)
                {
                    return File.Exists(uri.LocalPath);
                }
                return Application.GetResourceStream(uri) != null;
            }
            catch (Exception)
            {
                // Any exception gives false, for example one thrown for a malformed path or by the
                // resource lookup.
                return false;
            }
        }

        /// <summary>
        /// 按键名从程序资源中找 DrawingImage，找不到时为 null。
        /// </summary>
        public static DrawingImage GetDrawingImage(string key)
        {
            // Returns null when there is no current Application, when the key is missing, or when
            // the resource is not a DrawingImage.
            return Application.Current?.TryFindResource(key) as DrawingImage;
        }
    }
}
