/*
 * Shows an image picked by ImageUrl and keeps remote images in a disk cache. Resource keys, pack
 * URIs and local file paths go straight to SetSource. Any other absolute URL maps to a hashed file
 * name under CachePath. That file is used at once if it exists; otherwise the URL is downloaded
 * asynchronously to a temporary file, which is then moved into place. DefaultImageUrl fills in for
 * empty or unusable URLs and for pending downloads, and NotAvailableImage shows when a download
 * fails with a WebException.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;
using FileHandler = Mcl.Core.Utils.FileHandler;
using HashHelper = Mcl.Core.Utils.HashHelper;
using Logger = Mcl.Core.Utils.Logger;

namespace ZalveLor.Controls.CacheImage
{
    public class CacheImage : Image
    {
        public static readonly DependencyProperty DefaultImageUrlProperty = DependencyProperty.Register(
            "DefaultImageUrl", typeof(string), typeof(CacheImage), new PropertyMetadata(null));

        public static readonly DependencyProperty NotAvailableImageProperty = DependencyProperty.Register(
            "NotAvailableImage", typeof(string), typeof(CacheImage),
            new PropertyMetadata(null, NotAvailableImagePropertyChanged));

        public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register("ImageUrl",
            typeof(string), typeof(CacheImage),
            new PropertyMetadata(null, ImageUrlPropertyChanged));

        /// <summary>
        /// Static, so moves into the cache are serialized across every CacheImage instance, not per
        /// control.
        /// </summary>
        private static readonly object SafeCopy = new object();

        /// <summary>
        /// Ends in a backslash so CachePath can append a folder name. Static initializers run in
        /// text order, so this is set before CachePath's initializer reads it; changing it later
        /// leaves CachePath as it was.
        /// </summary>
        public static string ApplicationDataPath =
            $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\";

        static CacheImage()
        {
        }

        public static string CachePath
        {
            get;
            set;
        } = $"{ApplicationDataPath}cacheImage";

        public string DefaultImageUrl
        {
            get { return (string) GetValue(DefaultImageUrlProperty); }
            set { SetValue(DefaultImageUrlProperty, value); }
        }

        public string NotAvailableImage
        {
            get { return (string) GetValue(NotAvailableImageProperty); }
            set { SetValue(NotAvailableImageProperty, value); }
        }

        /// <summary>
        /// A non-empty NotAvailableImage also becomes DefaultImageUrl when none is set, so
        /// placeholders and failures both use it. Neither branch touches the current Source.
        /// </summary>
        private static void NotAvailableImagePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is string newValue) || string.IsNullOrEmpty(newValue))
            {
                return;
            }

            var cacheImage = obj as CacheImage;
            if (cacheImage == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(cacheImage.DefaultImageUrl))
            {
                cacheImage.DefaultImageUrl = newValue;
            }
        }

        public string ImageUrl
        {
            get { return (string) GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        private static void ImageUrlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var img = obj as CacheImage;
            if (img == null)
            {
                return;
            }

            // A null or empty URL shows the default image, or nothing if that is empty too, since
            // SetSource ignores empty paths.
            if (!(e.NewValue is string path) || string.IsNullOrEmpty(path))
            {
                SetSource(img, img.DefaultImageUrl);
                return;
            }

            // A path without a colon, e.g. "LogoImage", is taken as an application resource key;
            // pack URIs also load directly, bypassing the cache.
            if (path.StartsWith("pack://application:,,,") || !path.Contains(":"))
            {
                SetSource(img, path);
                return;
            }

            // A colon but no http prefix, e.g. C:\img\a.png, is a local file when FileHandler
            // reports one.
            if (!path.StartsWith("http") && FileHandler.IsFile(path))
            {
                SetSource(img, path);
                return;
            }

            if (!Uri.TryCreate(path, UriKind.Absolute, out var uri))
            {
                SetSource(img, img.DefaultImageUrl);
                return;
            }

            if (!uri.IsAbsoluteUri || uri.Segments.Length == 0)
            {
                SetSource(img, img.DefaultImageUrl);
                return;
            }

            // The cache name is the hash of the whole URL with the last segment's extension, so
            // ".../a/logo.png" and ".../b/logo.png" or "logo.png?v=2" get files of their own.
            var fileName = HashHelper.Compute(uri.AbsoluteUri) + Path.GetExtension(uri.AbsolutePath);
            var localFile = Path.Combine(CachePath, fileName);
            if (FileHandler.IsFile(localFile))
            {
                SetSource(img, localFile);
                return;
            }

            using (var myWebClient = new WebClient())
            {
                // Each download gets a fresh GUID-named file, so two controls fetching the same
                // URL never write to the same file.
                var tempFile = Path.Combine(CachePath, Guid.NewGuid().ToString());
                myWebClient.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs args)
                {
                    // When ImageUrl has changed meanwhile, Source belongs to the newer URL and is
                    // left alone; the file is still cached.
                    var isCurrent = img.ImageUrl == path;
                    if (args.Error != null)
                    {
                        // Fills an unset NotAvailableImage with DefaultImageUrl. The assignment
                        // runs NotAvailableImagePropertyChanged, which changes nothing here,
                        // because either DefaultImageUrl is already set or the value is empty.
                        img.NotAvailableImage = string.IsNullOrEmpty(img.NotAvailableImage)
                            ? img.DefaultImageUrl
                            : img.NotAvailableImage;
                        // A WebException selects NotAvailableImage; any other error falls back to
                        // DefaultImageUrl.
                        var defaultImage = args.Error is WebException
                            ? img.NotAvailableImage
                            : img.DefaultImageUrl;
                        if (isCurrent)
                        {
                            SetSource(img, defaultImage);
                        }
                        FileHandler.Delete(tempFile);
                        return;
                    }

                    // Another download of the same URL finished first and cached it, so this copy
                    // is discarded and the cached file is used.
                    if (FileHandler.IsFile(localFile))
                    {
                        if (isCurrent)
                        {
                            SetSource(img, localFile);
                        }
                        FileHandler.Delete(tempFile);
                        return;
                    }

                    lock (SafeCopy)
                    {
                        FileHandler.MoveFile(tempFile, localFile);
                    }

                    if (isCurrent)
                    {
                        SetSource(img, localFile);
                    }
                };
                // The placeholder stays until the completion handler swaps in the cached file or a
                // failure image.
                SetSource(img, img.DefaultImageUrl);
                myWebClient.DownloadFileAsync(uri, tempFile);
            }
        }

        /// <summary>
        /// Picks a loader by the form of the path: no colon means a resource key, a colon without
        /// http plus an existing file means a local file, and anything else is a URI. FindResource
        /// throws on a missing key, and a resource that isn't a BitmapImage becomes null, which
        /// clears Source. Exceptions are logged and leave Source as it was.
        /// </summary>
        private static void SetSource(Image inst, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                if (!path.Contains(":"))
                {
                    inst.Source = Application.Current.FindResource(path) as BitmapImage;
                }
                else if (!path.StartsWith("http") && FileHandler.IsFile(path))
                {
                    inst.Source = Helpers.ResourceHelper.GetBitmapImage(path);
                }
                else
                {
                    inst.Source = Helpers.ResourceHelper.GetUriImage(path);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex, $"CacheImage::SetSource(path:{path})");
            }
        }

        public CacheImage()
        {
        }
    }
}
