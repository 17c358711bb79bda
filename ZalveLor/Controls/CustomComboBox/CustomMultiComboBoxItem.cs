/*
 * Another ComboBoxItem subclass with no added members or behavior.
 */
using System.Windows.Controls;

namespace ZalveLor.Controls.CustomComboBox
{
    public class CustomMultiComboBoxItem : ComboBoxItem
    {
        public CustomMultiComboBoxItem()
        {
        }
    }
}
