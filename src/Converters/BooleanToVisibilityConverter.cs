/*
 * Maps a bound bool to Visibility for one-way WPF bindings: true shows the element, and false
 * collapses it so it takes no layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GuiInstaller.Converters;

internal sealed class BooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool boolValue)
        {
            return boolValue ? Visibility.Visible : Visibility.Collapsed;
        }

        // Any input that isn't a bool, null included, returns Binding.DoNothing, so the target
        // keeps its current value.
        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException("This type of converter does not support <target -> source> binding.");
    }
}
