/*
 * Analytics settings: write keys for the development and production sources, base addresses for
 * the proxy event API and settings endpoints, and the names of environment variables that switch
 * tracking on or off and override the target address and source.
 */
namespace GuiInstaller.Analytics;

static class Constants
{
    public const string      DEV_WRITE_KEY          = "YOUR_DEV_WRITE_KEY";
    public const string     PROD_WRITE_KEY          = "YOUR_PROD_WRITE_KEY";
    public const string     PROXY_API_PATH          = "https://prinelin.example/segment/oneclickinstaller/v1";
    /// <summary>
    /// The settings address is the API address with "/projects" appended.
    /// </summary>
    public const string     PROXY_SETTINGS_PATH     = "https://prinelin.example/segment/oneclickinstaller/v1/projects";

    public const string TRACKING_ENABLED_ENV_VAL_NAME   = "PRINELIN_UNIVERSAL_INSTALLER_TRACKING_ENABLED";
    public const string API_PATH_ENV_VAL_NAME           = "PRINELIN_UNIVERSAL_INSTALLER_TRACKING_TARGET_URL";
    public const string TRACKING_SOURCE_ENV_VAL_NAME    = "PRINELIN_UNIVERSAL_INSTALLER_TRACKING_TARGET_SOURCE";
}
