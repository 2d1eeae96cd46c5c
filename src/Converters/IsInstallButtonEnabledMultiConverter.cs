/*
 * Enables the install button when at least one of six bound flags is true, for a WPF MultiBinding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GuiInstaller.Converters
{
    internal sealed class IsInstallButtonEnabledMultiConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Exactly six boxed bools are required. Any other count, or any entry that is not a
            // bool, such as an unresolved binding's placeholder, returns Binding.DoNothing and
            // leaves the button unchanged. For example, five false and one true give true, and six
            // false give false.
            if (values != null && values.Length == 6)
            {
                if (values[0] is bool &&
                    values[1] is bool &&
                    values[2] is bool &&
                    values[3] is bool &&
                    values[4] is bool &&
                    values[5] is bool)
                {
                    return (bool)values[0] || (bool)values[1] || (bool)values[2] || (bool)values[3] || (bool)values[4] || (bool)values[5];
                }
            }

            return Binding.DoNothing;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException("This type of converter does not support <target -> source> binding.");
        }
    }
}
