using System.Windows;

namespace Updater
{
    /// <summary>
    /// 更新提示窗口，内容来自 MainViewModel 与 UpdateViewModel。
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
