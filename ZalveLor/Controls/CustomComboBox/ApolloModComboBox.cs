/*
 * ComboBox variant with a SearchKey string, a ShowCommonMod visibility that starts as Visible, and
 * an IsChecked flag that acts on the template ListBox's selection.
 */
using System.Windows;

namespace ZalveLor.Controls.CustomComboBox
{
    public class ApolloModComboBox : CustomComboBox
    {
        public static readonly DependencyProperty SearchKeyProperty = DependencyProperty.Register("SearchKey",
            typeof(string), typeof(CustomComboBox), new PropertyMetadata());

        public static readonly DependencyProperty ShowCommonModProperty = DependencyProperty.Register("ShowCommonMod",
            typeof(Visibility), typeof(CustomComboBox), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked",
            typeof(bool), typeof(CustomComboBox),
            new PropertyMetadata(IsCheckedChangeCallback));

        public ApolloModComboBox()
        {
        }

        public string SearchKey
        {
            get { return (string) GetValue(SearchKeyProperty); }
            set { SetValue(SearchKeyProperty, value); }
        }

        public Visibility ShowCommonMod
        {
            get { return (Visibility) GetValue(ShowCommonModProperty); }
            set { SetValue(ShowCommonModProperty, value); }
        }

        /// <summary>
        /// True hands the ListBox's SelectedItems and all of its Items to ListHelper.Update; false
        /// empties the selection. ListBox is only assigned in OnApplyTemplate; before then this does
        /// nothing.
        /// </summary>
        private static void IsCheckedChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dependencyObject = d as ApolloModComboBox;
            if (dependencyObject == null || dependencyObject.ListBox == null)
            {
                return;
            }

            // Runs only when the value actually changes, so setting true twice calls Update once.
            // A change made before OnApplyTemplate is not replayed later, unlike
            // InitSelectedItems.
            if ((bool) e.NewValue)
            {
                Helpers.ListHelper.Update(dependencyObject.ListBox.SelectedItems, dependencyObject.ListBox.Items);
            }
            else
            {
                dependencyObject.ListBox.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Defaults to false, since the metadata gives no default value.
        /// </summary>
        public bool IsChecked
        {
            get { return (bool) GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }
}
