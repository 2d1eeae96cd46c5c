/*
 * Picks the picture for the final page from that page's scenario, returned as a component resource
 * path string. The simple-close and default-browser scenarios share one image, and the scenarios
 * that open Firefox, Opera or both share the other. Input that is not a scenario, or an unlisted
 * scenario value, returns Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GuiInstaller.Enumerations;

namespace GuiInstaller.Converters
{
    internal sealed class ScenarioToAllSetPageImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// These paths use the component syntax, so the images must be compiled into the named
        /// assembly under gfx with exactly these file names.
        /// </summary>
        private const string ALLSET_IMG_SOURCE = @"/VelraTec;component/gfx/allset.png";
        private const string OPEN_BROWSER_IMG_SOURCE = @"/VelraTec;component/gfx/open_browser.png";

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
                    return ALLSET_IMG_SOURCE;

                case AllSetPageContentScenario.OpenDefaultBrowser:
                    return ALLSET_IMG_SOURCE;

                case AllSetPageContentScenario.OpenFirefox:
                    return OPEN_BROWSER_IMG_SOURCE;

                case AllSetPageContentScenario.OpenOpera:
                    return OPEN_BROWSER_IMG_SOURCE;

                case AllSetPageContentScenario.OpenFirefoxAndOpera:
                    return OPEN_BROWSER_IMG_SOURCE;
            }

            // Only a scenario value with no case above, such as a cast integer, reaches this
            // return.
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
