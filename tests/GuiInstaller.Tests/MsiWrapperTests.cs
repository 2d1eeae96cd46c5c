/*
 * Runs MsiWrapper end to end against a package file in a per-test temp folder, which Dispose
 * deletes. Every test goes through Run, which starts Install, waits for SetupComplete and then
 * reads MsiErrorCode, so results are checked only after the run ends.
 */
using System;
using System.IO;
using System.Threading;
using GuiInstaller.Enumerations;
using WindowsInstaller;
using Xunit;

namespace GuiInstaller.Tests;

public sealed class MsiWrapperTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public MsiWrapperTests()
    {
        Directory.CreateDirectory(this.folder);
        File.WriteAllText(this.Package, "package");
    }

    private string Package => Path.Combine(this.folder, "VelraTec.msi");

    public void Dispose() => Directory.Delete(this.folder, true);

    [Fact]
    public void FeaturesAndParametersBecomeOneArgumentLineAndASecondRunRepairs()
    {
        var log = Path.Combine(this.folder, "VelraTec.log");
        var first = new MsiWrapper(this.Package);
        first.EnableLog(log, MsiInstallLogMode.Error);
        first.AddFeature(Feature.Updater);
        first.AddFeature(Feature.ChromeExtension);
        first.AddParameter("INSTALLDIR", @"C:\Program Files\PrineLin");
        first.AddParameter("UNINSTALLSURVEY", "1");

        Assert.Equal(0, Run(first));
        var firstLog = File.ReadAllText(log);
        Assert.StartsWith("Install", firstLog);
        // Features that were not added are expected under REMOVE, and parameter values are quoted
        // so the path with a space stays one argument.
        Assert.Contains("ADDLOCAL=Updater,ChromeExtension " +
            "REMOVE=EdgeExtension,PrinelinUwpApp,GenericShortcuts,DesktopShortcut,PrinelinElectronApp " +
            "INSTALLDIR=\"C:\\Program Files\\PrineLin\" UNINSTALLSURVEY=\"1\"", firstLog);

        var second = new MsiWrapper(this.Package);
        second.EnableLog(log, MsiInstallLogMode.Error);
        second.AddFeature(Feature.Updater);
        // A new wrapper sees what the first run installed, so this run is expected to log Repair
        // rather than Install.
        Assert.True(second.IsCurrentlyInstalled);
        Assert.Equal(0, Run(second));
        Assert.StartsWith("Repair", File.ReadAllText(log));
    }

    [Fact]
    public void ACancelDuringTheRunEndsWithUserExit()
    {
        var wrapper = new MsiWrapper(this.Package);
        wrapper.AddFeature(Feature.Updater);
        // Cancelling at the first progress report must give 1602, Windows Installer's user-exit
        // code, and must leave nothing installed.
        wrapper.ProgressChanged += (sender, e) => wrapper.CancelInstall();

        Assert.Equal(1602, Run(wrapper));
        Assert.False(new MsiWrapper(this.Package).IsCurrentlyInstalled);
    }

    [Fact]
    public void AddParameterRejectsABlankValueAndARepeatedName()
    {
        var wrapper = new MsiWrapper(this.Package);

        Assert.Throws<ArgumentException>(() => wrapper.AddParameter("INSTALLDIR", " "));
        wrapper.AddParameter("INSTALLDIR", @"C:\PrineLin");
        // A repeated name is rejected even when its value differs.
        Assert.Throws<ArgumentException>(() => wrapper.AddParameter("INSTALLDIR", @"D:\PrineLin"));
    }

    private static int Run(MsiWrapper wrapper)
    {
        using var finished = new ManualResetEventSlim();
        // Subscribing before Install means a run that ends at once is not missed, and the
        // 10-second wait makes the test fail instead of hanging.
        wrapper.SetupComplete += finished.Set;
        wrapper.Install();
        Assert.True(finished.Wait(TimeSpan.FromSeconds(10)));
        return wrapper.MsiErrorCode;
    }
}
