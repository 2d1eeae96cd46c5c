/*
 * Advanced opens the folder page; Install may ask for confirmation, then shows the progress page
 * and runs the StartInstallation command of the InstallationContext data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace GuiInstaller
{
	public partial class FeatureSelectionPage : Page
	{

		public FeatureSelectionPage()
		{
			InitializeComponent();
		}

		private void AdvancedButton_Click(object sender, RoutedEventArgs e)
		{
			NavigationService.GetNavigationService(this).Navigate(new Uri("AdvancedPage.xaml", UriKind.RelativeOrAbsolute));
		}

		private void InstallButton_Click(object sender, RoutedEventArgs e)
		{
			// Warn the user before installing if installing the UWP app as we will enable sideloading.
			if (((InstallationContext)DataContext).InstallConfiguration.FeatureSelection.IsUwpMarked && 
				!((InstallationContext)DataContext).IsSideloadingEnabled)
			{
				// The prompt appears only when the UWP feature is marked and sideloading is off,
				// and answering No returns before any navigation.
				var result = MessageBox.Show("To install the UWP application we will enable sideloading on your machine. Are you sure you want to continue?",
					"PrineLin Installer", 
					MessageBoxButton.YesNo, 
					MessageBoxImage.Question);

				if (result == MessageBoxResult.No)
				{
					return;
				}
			}

			// Navigation is requested before the command runs, so the progress page is the target
			// once installation starts.
			NavigationService.GetNavigationService(this).Navigate(new Uri("ProgressBarPage.xaml", UriKind.RelativeOrAbsolute));
			((InstallationContext)DataContext).StartInstallation.Execute(null);
		}
	}
}
