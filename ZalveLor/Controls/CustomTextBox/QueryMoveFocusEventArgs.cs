/*
 * Declares a handler and a member-free RoutedEventArgs type for asking whether focus may move
 * away.
 */
namespace ZalveLor.Controls.CustomTextBox
{
    public delegate void QueryMoveFocusEventHandler(object sender, QueryMoveFocusEventArgs e);
}

namespace ZalveLor.Controls.CustomTextBox
{
    /// <summary>
    /// 询问能否移走焦点的事件参数。
    /// </summary>
    public class QueryMoveFocusEventArgs : System.Windows.RoutedEventArgs
    {
    }
}
