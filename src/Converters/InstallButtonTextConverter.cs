/*
 * Chooses the localized caption of the main action button from the installation mode: install,
 * upgrade or modify. A value that is not an InstallationMode returns Binding.DoNothing, so the
 * caption stays as it was; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GuiInstaller.Enumerations;
using GuiInstaller.Properties;

namespace GuiInstaller.Converters
{
    internal sealed class InstallButtonTextConverter : IValueConverter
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

            var installationMode = (InstallationMode)value;

            switch (installationMode)
            {
                case InstallationMode.Install:
                    return Resources.InstallButton_text;

                case InstallationMode.Upgrade:
                    return Resources.UpgradeButton_text;

                case InstallationMode.Modify:
                    return Resources.ModifyButton_text;

                // An InstallationMode value outside the three named members, such as a cast
                // integer, falls back to the install caption.
                default:
                    return Resources.InstallButton_text;
            }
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
