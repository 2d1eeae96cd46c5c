/*
 * Maps a feature tile's selection state to its background brush for a one-way WPF binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GuiInstaller.Converters
{
    internal sealed class FeatureSelectionToBackgroundConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes are created once and frozen in the static constructor, so every binding can
        /// share them, including across threads.
        /// </summary>
        private static readonly SolidColorBrush s_uncheckedColor;
        private static readonly SolidColorBrush s_checkedColor;

        static FeatureSelectionToBackgroundConverter()
        {
            s_uncheckedColor = new SolidColorBrush(Colors.White);
            s_checkedColor = new SolidColorBrush(Color.FromRgb(5, 109, 255));

            s_uncheckedColor.Freeze();
            s_checkedColor.Freeze();
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value != null && !(value is bool?))
            {
                return Binding.DoNothing;
            }

            var isSelected = value as bool?;
            // Null counts as selected: null or true give the blue brush, and only false gives
            // white. Any non-bool value has already returned Binding.DoNothing, which leaves the
            // target unchanged.
            if (!isSelected.HasValue || isSelected.Value)
            {
                return s_checkedColor;
            }

            return s_uncheckedColor;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException("This type of converter does not support <target -> source> binding.");
        }
    }
}
