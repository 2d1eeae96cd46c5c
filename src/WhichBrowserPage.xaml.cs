/*
 * Names four browsers plus an Unknown value.
 */
namespace GuiInstaller
{
    enum WebBrowser
    {
        Chrome,
        ChromiumEdge,
        Firefox,
        Opera,
        Unknown
    }
}
