/*
 * Reads the tracking settings from environment variables, each only once per process. Each result
 * is cached in a static field, so later reads, and any later change to the variables, have no
 * effect. A nullable bool without a value, or a null string, marks a setting not yet read. The
 * results decide whether tracking runs, which write key TrackingHelper uses, and which API and
 * settings URLs apply.
 */
using System;

namespace GuiInstaller.Analytics.Utils
{
    internal static class EnvironmentHandler
    {
        private const string TRACKING_TARGET_SOURCE_ENV_VAR_KEY = "PRINELIN_UNIVERSAL_INSTALLER_TRACKING_TARGET_SOURCE";
        private const string TRACKING_TARGET_URL_ENV_VAR_KEY = "PRINELIN_UNIVERSAL_INSTALLER_TRACKING_TARGET_URL";
        private const string TRACKING_ENABLED_ENV_VAR_KEY = "PRINELIN_UNIVERSAL_INSTALLER_TRACKING_ENABLED";
        private const string PRODUCTION_API_ENDPOINT = "https://tracking.example/segment/oneclickinstaller/v1";

        private static bool? m_isProdSourceInUse;
        private static bool? m_isTrackingEnabled;
        private static string m_targetApiURLEnvVal;
        private static string m_targetSettingsURLEnvVal;

        public static bool IsProdSourceInUse
        {
            get
            {
                // Defaults to production. Only the trimmed, upper-cased value DEV selects the
                // development source: " dev " gives false, while an unset or empty variable, or
                // any other value such as "TEST", gives true.
                if (!m_isProdSourceInUse.HasValue)
                {
                    m_isProdSourceInUse = true;
                    var environmentVariable = Environment.GetEnvironmentVariable(TRACKING_TARGET_SOURCE_ENV_VAR_KEY);
                    environmentVariable = environmentVariable?.Trim()?.ToUpper();
                    if (!string.IsNullOrWhiteSpace(environmentVariable))
                    {
                        switch (environmentVariable)
                        {
                            case "DEV":
                                m_isProdSourceInUse = false;
                                break;
                            case "PROD":
                                m_isProdSourceInUse = true;
                                break;
                        }
                    }
                }
                return m_isProdSourceInUse.Value;
            }
        }

        public static bool IsTrackingEnabled
        {
            get
            {
                if (!m_isTrackingEnabled.HasValue)
                {
                    var environmentVariable = Environment.GetEnvironmentVariable(TRACKING_ENABLED_ENV_VAR_KEY);
                    environmentVariable = environmentVariable?.Trim()?.ToLower();
                    // Tracking stays on unless the trimmed, lower-cased value is exactly "false".
                    // Unset or blank gives true, " FALSE " gives false, and "0" or "no" still give
                    // true.
                    m_isTrackingEnabled = string.IsNullOrWhiteSpace(environmentVariable) || environmentVariable != "false";
                }
                return m_isTrackingEnabled.Value;
            }
        }

        /// <summary>
        /// Uses the trimmed variable value as given when it is set and not blank; otherwise uses
        /// the production endpoint constant.
        /// </summary>
        public static string TargetApiUrl
        {
            get
            {
                if (m_targetApiURLEnvVal is null)
                {
                    m_targetApiURLEnvVal = PRODUCTION_API_ENDPOINT;
                    var environmentVariable = Environment.GetEnvironmentVariable(TRACKING_TARGET_URL_ENV_VAR_KEY);
                    if (!string.IsNullOrWhiteSpace(environmentVariable))
                    {
                        m_targetApiURLEnvVal = environmentVariable.Trim();
                    }
                }

                return m_targetApiURLEnvVal;
            }
        }

        /// <summary>
        /// Reads the same variable as TargetApiUrl and appends "/projects". A variable of " abc "
        /// yields "abc/projects" here and "abc" in TargetApiUrl; the two values are cached
        /// separately.
        /// </summary>
        public static string TargetSettingsUrl
        {
            get
            {
                if (m_targetSettingsURLEnvVal is null)
                {
                    m_targetSettingsURLEnvVal = $"{PRODUCTION_API_ENDPOINT}/projects";
                    var environmentVariable = Environment.GetEnvironmentVariable(TRACKING_TARGET_URL_ENV_VAR_KEY);
                    if (!string.IsNullOrWhiteSpace(environmentVariable))
                    {
                        m_targetSettingsURLEnvVal = $"{environmentVariable.Trim()}/projects";
                    }
                }

                return m_targetSettingsURLEnvVal;
            }
        }
    }
}
