/*
 * Text box that raises its bindable KeyStartSearch flag when Enter is pressed.
 */
using System.Windows;
using System.Windows.Input;

namespace ZalveLor.Controls.CustomTextBox
{
    public class KeyboardTextBox : CustomTextBox
    {
		public static readonly DependencyProperty KeyStartSearchProperty = DependencyProperty.Register("KeyStartSearch", typeof(bool), typeof(KeyboardTextBox), new PropertyMetadata(false));
		public bool KeyStartSearch
		{
			get { return (bool)GetValue(KeyStartSearchProperty); }
			set { SetValue(KeyStartSearchProperty, value); }
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if (e.Key == Key.Return)
			{
				// Only ever set to true here; while the flag stays true, later presses cause no
				// property change.
				KeyStartSearch = true;
			}
		}
	}
}
