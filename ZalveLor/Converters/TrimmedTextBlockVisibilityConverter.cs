/*
 * Decides whether a TextBlock's text would overflow a given box, so that an element is visible
 * only when the text does not fit. Convert parses a width_height parameter, and IsTextTrimmed
 * measures the text wrapped to that width and compares its height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using System.Threading;

namespace ZalveLor.Converters
{
    public class TrimmedTextBlockVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            // The parameter must be a string such as "200_40", meaning width 200 and height 40; a
            // non-string, a missing part or a non-integer throws.
            string[] paramList = ((string)parameter).Split('_');
            int trimmedWidth = int.Parse(paramList[0]);
            int trimmedHeight = int.Parse(paramList[1]);
            var textBlock = (TextBlock)value;
            if (IsTextTrimmed(textBlock, trimmedWidth, trimmedHeight))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The binding is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private bool IsTextTrimmed(TextBlock textBlock, int width, int height)
        {
            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);

            // The text is laid out untrimmed and wrapped at the given width, so each extra line
            // adds to its height.
            var formattedText = new FormattedText(textBlock.Text, Thread.CurrentThread.CurrentCulture,
            textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground)
            {
                Trimming = TextTrimming.None,
                MaxTextWidth = width
            };

            // If the wrapped text is taller than the allowed height, it would be cut off.
            return formattedText.Height > height;
        }
    }
}
