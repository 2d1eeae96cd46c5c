/*
 * Tests how WebBrowserRegistry reads browser App Paths entries and the HTTP UserChoice ProgID from
 * the current-user hive. The keys a test touches are deleted both before it, so leftovers from an
 * aborted run don't skew it, and after it. The temp folder holds the browser executables that
 * should exist.
 */
using System;
using System.IO;
using System.Linq;
using GuiInstaller.Enumerations;
using Microsoft.Win32;
using Xunit;

namespace GuiInstaller.Tests;

/// <summary>
/// Runs against Mono's file-based registry; each test removes the keys it writes.
/// </summary>
public sealed class WebBrowserRegistryTests : IDisposable
{
    private const string APP_PATHS = @"software\microsoft\windows\currentversion\app paths";
    private const string USER_CHOICE = @"software\microsoft\windows\shell\associations\urlassociations\http\userchoice";

    private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public WebBrowserRegistryTests()
    {
        this.DeleteKeys();
        Directory.CreateDirectory(this.folder);
    }

    public void Dispose()
    {
        this.DeleteKeys();
        Directory.Delete(this.folder, true);
    }

    [Fact]
    public void ABrowserWhoseAppPathNamesAnExistingFileIsAvailableAndTheUserChoiceGivesTheDefault()
    {
        var firefoxPath = Path.Combine(this.folder, "firefox.exe");
        File.WriteAllText(firefoxPath, string.Empty);
        // The default value is a quoted path followed by arguments, and the test expects
        // TryGetExePath to return just the path.
        using (var key = Registry.CurrentUser.CreateSubKey(APP_PATHS + @"\firefox.exe"))
            key.SetValue(null, $"\"{firefoxPath}\" -osint -url \"%1\"");
        // This names a file that is never created, so Chrome must report unavailable even though
        // its key exists.
        using (var key = Registry.CurrentUser.CreateSubKey(APP_PATHS + @"\chrome.exe"))
            key.SetValue(null, Path.Combine(this.folder, "chrome.exe"));
        using (var key = Registry.CurrentUser.CreateSubKey(USER_CHOICE))
            key.SetValue("progid", "FirefoxURL-308046B0AF4A39CB");

        var registry = new WebBrowserRegistry();

        Assert.True(registry.TryGetExePath(WebBrowser.Firefox, out var exePath));
        Assert.Equal(firefoxPath, exePath);
        Assert.False(registry.IsAvailable(WebBrowser.Chrome));
        Assert.Equal(WebBrowser.Firefox, registry.GetDefaultBrowser());
        // Only the text before the hyphen of the stored ProgID is expected as the name.
        Assert.Equal("FirefoxURL", registry.GetDefaultBrowserProgIDName());
    }

    [Fact]
    public void MissingKeysGiveUnknownAndNothingAvailable()
    {
        var registry = new WebBrowserRegistry();

        Assert.Equal(WebBrowser.Unknown, registry.GetDefaultBrowser());
        Assert.Equal("Unknown", registry.GetDefaultBrowserProgIDName());
        // Passes only if no WebBrowser value, Unknown included, reports available.
        Assert.DoesNotContain(Enum.GetValues(typeof(WebBrowser)).Cast<WebBrowser>(), registry.IsAvailable);
    }

    private void DeleteKeys()
    {
        // Passing false lets missing keys be skipped instead of throwing.
        Registry.CurrentUser.DeleteSubKeyTree(APP_PATHS + @"\firefox.exe", false);
        Registry.CurrentUser.DeleteSubKeyTree(APP_PATHS + @"\chrome.exe", false);
        Registry.CurrentUser.DeleteSubKeyTree(USER_CHOICE, false);
    }
}
