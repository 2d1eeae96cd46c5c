/*
 * Finds installed web browsers, and the user's default one, from the registry. For each of four
 * browsers, the constructor probes a list of registry keys under the current user and then under
 * the local machine. It extracts an executable path from the first key whose default value points
 * to an existing file and keeps only browsers found that way; IsAvailable and TryGetExePath answer
 * from that result. The default browser comes from the ProgId stored under the per-user http URL
 * association, and is either mapped to a WebBrowser value or cut down to its first segment for
 * reporting.
 */
using GuiInstaller.Enumerations;
using Microsoft.Win32;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace GuiInstaller
{
    internal sealed class WebBrowserRegistry
    {
        private const string REGISTRY_PATH_TO_APP_PATHS = @"software\microsoft\windows\currentversion\app paths";
        private const string REGISTRY_PATH_TO_START_MENU_INTERNET = @"software\clients\startmenuinternet";
        private const string REGISTRY_PATH_TO_APPLICATIONS = @"software\classes\applications";
        private const string REGISTRY_PATH_TO_DEFAULT_BROWSER = @"software\microsoft\windows\shell\associations\urlassociations\http\userchoice";

        private const string REGISTRY_SUFFIX_SHELL_OPEN_COMMAND = @"shell\open\command";

        private const string EXE_CHROME = "chrome.exe";
        private const string EXE_CHROMIUM_EDGE = "msedge.exe";
        private const string EXE_FIREFOX = "firefox.exe";
        private const string EXE_OPERA = "opera.exe";

        private const string REGISTRY_START_MENU_INTERNET_CHROME = "google chrome";
        private const string REGISTRY_START_MENU_INTERNET_CHROMIUM_EDGE = "microsoft edge";
        private const string REGISTRY_START_MENU_INTERNET_OPERA = "operastable";

        private const string FIREFOX_PROGID_PREFIX = "firefoxurl";
        private const string CHROME_PROGID = "chromehtml";
        private const string EDGE_PROGID = "msedgehtm";
        private const string OPERA_PROGID = "operastable";

        private const string SEPARATOR_REGISTRY_KEY = "\\";
        private const char SEPARATOR_QUOTE = '\"';

        /// <summary>
        /// Holds only browsers whose executable was found on disk, so a missing browser simply has
        /// no entry.
        /// </summary>
        private readonly IReadOnlyDictionary<WebBrowser, string> m_webBrowserToExePath;

        public WebBrowserRegistry()
        {
            // Each lookup yields a (browser, found, path) tuple, and the Where drops failed
            // lookups before the dictionary is built.
            this.m_webBrowserToExePath = CreateWebBrowserToRegistryPathsDictionary()
                .Select(x => { var found = TryLocateFileOnDiskFromRegistry(x.Value, out var filePath); return Tuple.Create(x.Key, found, filePath); })
                .Where(x => x.Item2).ToDictionary(x => x.Item1, x => x.Item3);
        }

        public string GetDefaultBrowserProgIDName()
        {
            var browserToReturn = GetProgID();
            if (string.IsNullOrWhiteSpace(browserToReturn)) return WebBrowser.Unknown.ToString();
            // Keeps the text before the first separator, for example FirefoxURL-1234 gives
            // FirefoxURL; a ProgId with none of these characters is returned whole, and null or
            // blank gives Unknown.
            return browserToReturn.Split(new[] { '.', '-', ',', ':', ';' })[0];
        }

        public WebBrowser GetDefaultBrowser()
        {
            try
            {
                var progId = GetProgID();
                if (progId == null) return WebBrowser.Unknown;
                // Matched by a case-insensitive prefix, so any suffix after it still maps to this
                // browser; the other ProgIds must match exactly after lowercasing.
                if (progId.StartsWith(FIREFOX_PROGID_PREFIX, StringComparison.InvariantCultureIgnoreCase))
                    return WebBrowser.Firefox;

                switch (progId.ToLower())
                {
                    case CHROME_PROGID:
                        return WebBrowser.Chrome;
                    case OPERA_PROGID:
                        return WebBrowser.Opera;
                    case EDGE_PROGID:
                        return WebBrowser.ChromiumEdge;
                    default:
                        return WebBrowser.Unknown;
                }
            }
            catch
            {
                return WebBrowser.Unknown;
            }
        }

        public bool IsAvailable(WebBrowser webBrowser)
        {
            return this.m_webBrowserToExePath.ContainsKey(webBrowser);
        }

        public bool TryGetExePath(WebBrowser webBrowser, out string exePath)
        {
            return this.m_webBrowserToExePath.TryGetValue(webBrowser, out exePath);
        }

        /// <summary>
        /// Returns null when the key or value is missing, when the value is not a string, or when
        /// the registry read throws, so callers treat all of these alike.
        /// </summary>
        private static string GetProgID()
        {
            try
            {
                using (RegistryKey regLocator = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
                using (var subkey = regLocator?.OpenSubKey(REGISTRY_PATH_TO_DEFAULT_BROWSER))
                {
                    if (subkey == null) return null;
                    return subkey.GetValue("progid") as string;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The array order is the probe order. Keys are joined with backslashes, for example the
        /// app paths key plus an exe name gives software\microsoft\windows\currentversion\app
        /// paths\&lt;exe&gt;.
        /// </summary>
        private static Dictionary<WebBrowser, string[]> CreateWebBrowserToRegistryPathsDictionary()
        {
            var webBrowserToRegistryPath = new Dictionary<WebBrowser, string[]>();
            webBrowserToRegistryPath.Add(WebBrowser.Chrome, new string[] {
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APP_PATHS, EXE_CHROME) ,
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_START_MENU_INTERNET, REGISTRY_START_MENU_INTERNET_CHROME, REGISTRY_SUFFIX_SHELL_OPEN_COMMAND),
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APPLICATIONS, EXE_CHROME, REGISTRY_SUFFIX_SHELL_OPEN_COMMAND)
            });
            webBrowserToRegistryPath.Add(WebBrowser.ChromiumEdge, new string[] {
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APP_PATHS, EXE_CHROMIUM_EDGE),
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_START_MENU_INTERNET, REGISTRY_START_MENU_INTERNET_CHROMIUM_EDGE, REGISTRY_SUFFIX_SHELL_OPEN_COMMAND),
            });
            webBrowserToRegistryPath.Add(WebBrowser.Firefox, new string[] {
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APP_PATHS, EXE_FIREFOX),
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APPLICATIONS, EXE_FIREFOX, REGISTRY_SUFFIX_SHELL_OPEN_COMMAND),
            });
            webBrowserToRegistryPath.Add(WebBrowser.Opera, new string[] {
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APP_PATHS, EXE_OPERA),
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_START_MENU_INTERNET, OPERA_PROGID, REGISTRY_SUFFIX_SHELL_OPEN_COMMAND),
                                string.Join(SEPARATOR_REGISTRY_KEY, REGISTRY_PATH_TO_APPLICATIONS, EXE_OPERA, REGISTRY_SUFFIX_SHELL_OPEN_COMMAND)
            });
            return webBrowserToRegistryPath;
        }

        private static bool TryLocateFileOnDiskFromRegistry(IReadOnlyList<string> keyNames, out string filePath)
        {
            filePath = null;
            // Every key is tried under the current user first, then the same keys under the local
            // machine.
            var options = keyNames.Select(x => Tuple.Create(RegistryHive.CurrentUser, x)).Concat
                (keyNames.Select(x => Tuple.Create(RegistryHive.LocalMachine, x)));
            string foundFilePath = null;
            // Any stops at the first successful probe, so foundFilePath holds that probe's path;
            // each failed probe sets it back to null before that.
            if (options.Any(x => TryLocateFileOnDiskFromRegistry(x.Item1, x.Item2, out foundFilePath)))
            {
                filePath = foundFilePath;
                return true;
            }
            return false;
        }

        private static bool TryLocateFileOnDiskFromRegistry(RegistryHive registryHive, string keyName, out string filePath)
        {
            filePath = null;
            string registryKeyValue;
            try
            {
                // Reads the key's default value; a missing key or a non-string value leaves null,
                // and any registry exception counts as not found.
                using (RegistryKey regLocator = RegistryKey.OpenBaseKey(registryHive, RegistryView.Default))
                using (var subkey = regLocator?.OpenSubKey(keyName))
                    registryKeyValue = subkey?.GetValue(null) as string;
            }
            catch
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(registryKeyValue)) return false;
            // Splitting on quotes strips the quoting of a command line: "C:\App\app.exe" --arg %1
            // yields the path as the first piece, and an unquoted value is kept whole.
            var splitted = registryKeyValue.TrimStart().Split(new char[] { SEPARATOR_QUOTE }, StringSplitOptions.RemoveEmptyEntries);
            if (splitted.Length == 0) return false;
            // The path is lowercased before it is stored, and it counts only if the file exists.
            filePath = splitted[0].Trim().ToLower();
            return File.Exists(filePath);
        }
    }
}
