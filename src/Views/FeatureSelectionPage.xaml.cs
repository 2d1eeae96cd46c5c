/*
 * Drives the feature selection page. The install handler collects installed features the user has
 * unmarked and asks before removing them. It then asks before enabling sideloading when the UWP
 * app is chosen. Only after both checks does it navigate to the progress page and run the
 * StartInstallation command. Both buttons navigate through the frame found from this page.
 */
using GuiInstaller.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GuiInstaller.Enumerations;

// ReSharper disable once CheckNamespace
namespace GuiInstaller.Views;

public partial class FeatureSelectionPage : Page
{
    public FeatureSelectionPage()
    {
        InitializeComponent();
    }

    private void AdvancedButton_Click(object sender, RoutedEventArgs e)
    {
        NavigationService.GetNavigationService(this).Navigate(new Uri("Views/AdvancedPage.xaml", UriKind.RelativeOrAbsolute));
    }

    private void InstallButton_Click(object sender, RoutedEventArgs e)
    {
        // The page's DataContext must be an InstallationContext; the cast throws otherwise.
        InstallConfiguration installConfiguration = ((InstallationContext) DataContext).InstallConfiguration;
        List<string> featuresToRemove = GetFeatureRemovalList(installConfiguration);

        // Any() short-circuits, so the dialog opens only when something would be removed. A true
        // result, from Cancel or the dialog's close button, aborts and leaves the user on this
        // page.
        if (featuresToRemove.Any() && OpenConfirmationDialogue(featuresToRemove))
        {
            return;
        }

        // The prompt appears only when UWP is marked and sideloading is off. No stops here; Yes
        // falls through to installation.
        if (installConfiguration.FeatureSelection.IsUwpMarked && !((InstallationContext) DataContext).IsSideloadingEnabled
                                                             && MessageBox.Show(
                                                                 "To install the UWP application we will enable sideloading on your machine. Are you sure you want to continue?",
                                                                 "PrineLin Installer", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
        {
            return;
        }

        // Navigation is requested first, then StartInstallation runs with a null parameter.
        NavigationService.GetNavigationService(this).Navigate(new Uri("Views/ProgressBarPage.xaml", UriKind.RelativeOrAbsolute));
        ((InstallationContext) DataContext).StartInstallation.Execute(null);
    }

    /// <summary>
    /// Lists display names of features that are installed but no longer marked, in a fixed order:
    /// Firefox, Opera, Edge, Chrome, UWP, Electron, desktop shortcut, then Start menu shortcuts.
    /// For example, if Chrome is installed and unmarked and everything else is kept, the list has
    /// one item. When nothing is removed it is empty, never null.
    /// </summary>
    private List<string> GetFeatureRemovalList(InstallConfiguration installConfiguration)
    {
        List<string> featuresToRemove = new List<string>();

        if (installConfiguration.FeatureSelection.IsFirefoxInstalled && !installConfiguration.FeatureSelection.IsFirefoxMarked)
        {
            featuresToRemove.Add(Properties.Resources.Firefox_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsOperaInstalled && !installConfiguration.FeatureSelection.IsOperaMarked)
        {
            featuresToRemove.Add(Properties.Resources.Opera_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsEdgeInstalled && !installConfiguration.FeatureSelection.IsEdgeMarked)
        {
            featuresToRemove.Add(Properties.Resources.Edge_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsChromeInstalled && !installConfiguration.FeatureSelection.IsChromeMarked)
        {
            featuresToRemove.Add(Properties.Resources.Chrome_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsUwpInstalled && !installConfiguration.FeatureSelection.IsUwpMarked)
        {
            featuresToRemove.Add(Properties.Resources.UWP_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsElectronInstalled && !installConfiguration.FeatureSelection.IsElectronMarked)
        {
            featuresToRemove.Add(Properties.Resources.Electron_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsDesktopShortcutInstalled && !installConfiguration.FeatureSelection.IsDesktopShortcutMarked)
        {
            featuresToRemove.Add(Properties.Resources.Desktop_Shortcut_Feature_Name_text);
        }

        if (installConfiguration.FeatureSelection.IsStartMenuShortcutsInstalled && !installConfiguration.FeatureSelection.IsStartMenuShortcutsMarked)
        {
            featuresToRemove.Add(Properties.Resources.Start_Shortcut_Feature_Name_text);
        }

        return featuresToRemove;
    }

    /// <summary>
    /// Shows the removal warning modally and returns true when the install should be abandoned.
    /// </summary>
    private bool OpenConfirmationDialogue(IReadOnlyList<string> featuresToRemove)
    {
        ConfirmationDialogueViewModel viewModel = new ConfirmationDialogueViewModel(ConfirmationScenario.UninstallationWarning, featuresToRemove);
        // CloseButtonResult = true makes the dialog's own close button count as Cancel.
        Window confirmationDialogue = new ConfirmationDialogue {DataContext = viewModel, CloseButtonResult = true};

        // A null result, when no DialogResult was set, is also treated as abort.
        return confirmationDialogue.ShowDialog() ?? true;
    }
}
