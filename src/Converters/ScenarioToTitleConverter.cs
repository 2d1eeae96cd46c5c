/*
 * Chooses the heading of the final page from its scenario, grouped the same way as the description
 * converter. A simple close or the default-browser scenario gets the default title, and Firefox,
 * Opera or both get a separate finish-installation title. Input that is not a scenario leaves the
 * heading unchanged through Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GuiInstaller.Enumerations;
using GuiInstaller.Properties;

namespace GuiInstaller.Converters
{
    internal sealed class ScenarioToTitleConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            AllSetPageContentScenario scenario;
            if (value is AllSetPageContentScenario)
            {
                scenario = (AllSetPageContentScenario)value;
            }
            else
            {
                return Binding.DoNothing;
            }

            // A new scenario member needs a case here and in the sibling scenario converters.
            // Without one, it falls through to Binding.DoNothing and the page keeps its previous
            // title.
            switch (scenario)
            {
                case AllSetPageContentScenario.SimpleClose:
                    return Resources.AllSetPageDefaultTitle_text;

                case AllSetPageContentScenario.OpenDefaultBrowser:
                    return Resources.AllSetPageDefaultTitle_text;

                case AllSetPageContentScenario.OpenFirefox:
                    return Resources.FinishInstallationWithFirefoxAllSetPageTitle_text;

                case AllSetPageContentScenario.OpenOpera:
                    return Resources.FinishInstallationWithOperaAllSetPageTitle_text;

                case AllSetPageContentScenario.OpenFirefoxAndOpera:
                    return Resources.FinishInstallationWithFirefoxAndOperaAllSetPageTitle_text;
            }

            return Binding.DoNothing;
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
