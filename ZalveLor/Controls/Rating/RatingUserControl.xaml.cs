/*
 * Shows or hides elements by comparing a float rating against a threshold passed as the converter
 * parameter, and hosts that rating as a dependency property that defaults to 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Mcl.Core.Utils;

namespace ZalveLor.Controls.Rating
{
    public class DifficultyVisibilityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing needs a boxed float; a boxed double, an int or null throws here and
                // ends in the catch, which hides the element.
                var difficulty = (float)value;
                int valueTarget = 0;
                // A parameter that does not parse leaves the threshold at 0, and a null parameter
                // throws and hides. Example: a difficulty of 3.5 with "3" shows the element, and
                // with "4" hides it.
                int.TryParse(parameter.ToString(), out valueTarget);
                return difficulty > valueTarget ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// RatingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class RatingUserControl : UserControl
    {
        public RatingUserControl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty DifficultyProperty =
            DependencyProperty.Register("Difficulty", typeof(float), typeof(RatingUserControl), new PropertyMetadata(1.0f));

        public float Difficulty { get => (float)GetValue(DifficultyProperty); set => SetValue(DifficultyProperty, value); }
    }
}
