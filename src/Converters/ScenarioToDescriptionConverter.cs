/*
 * Chooses the body text of the final page from its scenario. The simple-close and default-browser
 * scenarios share the default description, while the Firefox, Opera and combined scenarios each
 * get their own finish-installation text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GuiInstaller.Enumerations;
using GuiInstaller.Properties;

namespace GuiInstaller.Converters
{
    internal sealed class ScenarioToDescriptionConverter : IValueConverter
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

            // Uses the same grouping as ScenarioToTitleConverter, so the page's title and
            // description switch between default and browser-specific text together.
            switch (scenario)
            {
                case AllSetPageContentScenario.SimpleClose:
                    return Resources.AllSetPageDefaultDescription_text;

                case AllSetPageContentScenario.OpenDefaultBrowser:
                    return Resources.AllSetPageDefaultDescription_text;

                case AllSetPageContentScenario.OpenFirefox:
                    return Resources.FinishInstallationWithFirefoxAllSetPageDescription_text;

                case AllSetPageContentScenario.OpenOpera:
                    return Resources.FinishInstallationWithOperaAllSetPageDescription_text;

                case AllSetPageContentScenario.OpenFirefoxAndOpera:
                    return Resources.FinishInstallationWithFirefoxAndOperaAllSetPageDescription_text;
            }

            // Only an unlisted scenario value reaches this return, and the description keeps its
            // previous text.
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
