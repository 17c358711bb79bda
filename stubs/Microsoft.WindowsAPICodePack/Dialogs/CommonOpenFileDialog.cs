// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (not served by any registry here): a folder picker
// over the WinForms FolderBrowserDialog.
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    /// <summary>
    /// 选择文件夹的对话框；结果在 FileName 中。
    /// </summary>
    public class CommonOpenFileDialog
    {
        /// <summary>
        /// This stub always shows a folder picker and ignores IsFolderPicker; the library's dialog
        /// picks files when it is false.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 关闭后恢复当前工作目录。
        /// </summary>
        public bool RestoreDirectory { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog(Window owner)
        {
            string directory = Environment.CurrentDirectory;
            try
            {
                using (var dialog = new FolderBrowserDialog { Description = Title ?? string.Empty })
                {
                    var handle = owner == null ? null : new NativeWindowHandle(new WindowInteropHelper(owner).Handle);
                    if (dialog.ShowDialog(handle) != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            finally
            {
                if (RestoreDirectory)
                {
                    Environment.CurrentDirectory = directory;
                }
            }
        }

        private class NativeWindowHandle : System.Windows.Forms.IWin32Window
        {
            public NativeWindowHandle(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
