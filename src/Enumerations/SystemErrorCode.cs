/*
 * Windows system error codes: zero means success, and 1602 means the user cancelled the
 * installation.
 */
namespace GuiInstaller.Enumerations;

enum SystemErrorCode
{
    ERROR_SUCCESS = 0,
    ERROR_INSTALL_USEREXIT = 1602
}
