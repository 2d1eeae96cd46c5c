/*
 * The variants of the final all-set page: close only, or open the default browser, Firefox, Opera,
 * or both of the latter.
 */
namespace GuiInstaller.Enumerations;

enum AllSetPageContentScenario
{
    SimpleClose,
    OpenDefaultBrowser,
    OpenFirefox,
    OpenOpera,
    OpenFirefoxAndOpera
}
