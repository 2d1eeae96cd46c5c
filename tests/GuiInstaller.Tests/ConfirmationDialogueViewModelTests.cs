using System;
using GuiInstaller.Enumerations;
using GuiInstaller.ViewModels;
using Xunit;

namespace GuiInstaller.Tests;

public class ConfirmationDialogueViewModelTests
{
    [Fact]
    public void EachScenarioTakesItsTextsFromTheResources()
    {
        var inProgress = new ConfirmationDialogueViewModel(ConfirmationScenario.InstallationInProgress);
        Assert.Equal("Are you sure you want to close the installer?", inProgress.MainMessage);
        Assert.Equal("Installation is still in progress.", inProgress.Description);
        Assert.Equal("Go back", inProgress.GoBackButtonTitle);
        Assert.Equal("Close anyway", inProgress.CloseAnywayButtonTitle);
        Assert.Null(inProgress.FeaturesToRemove);

        Assert.Equal("Once you've closed the installer, visit the Microsoft Edge Add-ons Store to complete the installation.",
            new ConfirmationDialogueViewModel(ConfirmationScenario.OneBrowserManualInstallRemaining).Description);
        Assert.Equal("Once you've closed the installer, follow the prompts to finish installing the extension for Microsoft Edge.",
            new ConfirmationDialogueViewModel(ConfirmationScenario.MultipleBrowserManualInstallRemaining).Description);

        var removal = new ConfirmationDialogueViewModel(ConfirmationScenario.UninstallationWarning, new[] { "Firefox", "UWP" });
        Assert.Equal("Continue installation", removal.MainMessage);
        Assert.Equal("These touchpoints will be removed.", removal.Description);
        Assert.Equal("Continue", removal.GoBackButtonTitle);
        Assert.Equal("Cancel", removal.CloseAnywayButtonTitle);
        Assert.Equal(new[] { "Firefox", "UWP" }, removal.FeaturesToRemove);
    }

    [Fact]
    public void UninstallationWarningWithoutAListThrows()
    {
        Assert.Throws<ArgumentNullException>(() => new ConfirmationDialogueViewModel(ConfirmationScenario.UninstallationWarning));
    }
}
