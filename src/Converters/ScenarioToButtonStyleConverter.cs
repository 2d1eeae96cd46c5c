/*
 * Chooses the style of the final page's button from its scenario: the secondary style for a simple
 * close, and the primary style for each scenario that opens a browser. The two styles are looked
 * up once, when the converter is constructed, and reused for every conversion.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using GuiInstaller.Enumerations;

namespace GuiInstaller.Converters
{
    internal sealed class ScenarioToButtonStyleConverter : IValueConverter
    {
        private Style PrimaryButtonStyle;
        private Style SecondaryButtonStyle;

        /// <summary>
        /// Needs Application.Current with its resources loaded at construction time. FindResource
        /// throws when a key is missing, and a resource of another type becomes null through the as
        /// cast; that null is then returned as the style.
        /// </summary>
        public ScenarioToButtonStyleConverter()
        {
            PrimaryButtonStyle = Application.Current.FindResource("PrimaryButtonStyle") as Style;
            SecondaryButtonStyle = Application.Current.FindResource("SecondaryButtonStyle") as Style;
        }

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

            switch (scenario)
            {
                case AllSetPageContentScenario.SimpleClose:
                    return SecondaryButtonStyle;

                case AllSetPageContentScenario.OpenDefaultBrowser:
                    return PrimaryButtonStyle;

                case AllSetPageContentScenario.OpenFirefox:
                    return PrimaryButtonStyle;

                case AllSetPageContentScenario.OpenOpera:
                    return PrimaryButtonStyle;

                case AllSetPageContentScenario.OpenFirefoxAndOpera:
                    return PrimaryButtonStyle;
            }

            // Both non-scenario input and unlisted scenario values leave the current style in
            // place through Binding.DoNothing.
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
