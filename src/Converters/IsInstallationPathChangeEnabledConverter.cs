/*
 * Allows the installation path to change only for a fresh install: the result is true for
 * InstallationMode.Install and false for every other mode, such as Upgrade or Modify. Input that
 * is not an InstallationMode returns Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GuiInstaller.Enumerations;

namespace GuiInstaller.Converters
{
    internal sealed class IsInstallationPathChangeEnabledConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (!(value is InstallationMode))
            {
                return Binding.DoNothing;
            }

            return (InstallationMode)value == InstallationMode.Install;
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
