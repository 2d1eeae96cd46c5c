/*
 * Chooses the localized caption of the final page's button from its scenario: close, open the
 * default browser, open Firefox, open Opera, or open both. Captions are read from the resource
 * class on every call rather than cached.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GuiInstaller.Enumerations;
using GuiInstaller.Properties;

namespace GuiInstaller.Converters
{
    internal sealed class ScenarioToButtonTextConverter : IValueConverter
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

            // Each listed scenario gets its own caption, unlike the image and style converters,
            // which group scenarios together. Input that is not a scenario, and unlisted values,
            // return Binding.DoNothing.
            switch (scenario)
            {
                case AllSetPageContentScenario.SimpleClose:
                    return Resources.CloseButton_text;

                case AllSetPageContentScenario.OpenDefaultBrowser:
                    return Resources.OpenDefaultBrowserButton_text;

                case AllSetPageContentScenario.OpenFirefox:
                    return Resources.OpenFirefoxButton_text;

                case AllSetPageContentScenario.OpenOpera:
                    return Resources.OpenOperaButton_text;

                case AllSetPageContentScenario.OpenFirefoxAndOpera:
                    return Resources.OpenOperaAndFirefoxButton_text;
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
