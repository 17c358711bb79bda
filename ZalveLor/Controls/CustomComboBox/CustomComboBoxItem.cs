/*
 * Plain ComboBoxItem subclass that adds no members or behavior.
 */
using System.Windows.Controls;

namespace ZalveLor.Controls.CustomComboBox
{
    public class CustomComboBoxItem : ComboBoxItem
    {
        public CustomComboBoxItem()
        {
        }
    }
}
