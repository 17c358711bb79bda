/*
 * A TextBox with an AutoSelectBehavior dependency property, which defaults to Never. When the
 * value is OnFocus, the box selects all its text each time it gets keyboard focus.
 */
using System.Windows;
using System.Windows.Input;

namespace ZalveLor.Controls.CustomTextBox
{
    /// <summary>
    /// 文本框；AutoSelectBehavior 为 OnFocus 时获得焦点即全选文本。
    /// </summary>
    public class CustomTextBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty AutoSelectBehaviorProperty =
            DependencyProperty.Register("AutoSelectBehavior", typeof(AutoSelectBehavior), typeof(CustomTextBox), new PropertyMetadata(AutoSelectBehavior.Never));

        public AutoSelectBehavior AutoSelectBehavior
        {
            get { return (AutoSelectBehavior)GetValue(AutoSelectBehaviorProperty); }
            set { SetValue(AutoSelectBehaviorProperty, value); }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // The base handler runs first, so normal focus processing finishes before the
            // selection is applied.
            base.OnGotKeyboardFocus(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus)
            {
                SelectAll();
            }
        }
    }
}
