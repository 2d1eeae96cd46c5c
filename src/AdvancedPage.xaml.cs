/*
 * Lets the user change the install folder stored in the DataContext, which must be an
 * InstallationContext for the casts to work, and then return to the previous page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Navigation;

namespace GuiInstaller
{
	/// <summary>
	/// Interaction logic for AdvancedPage.xaml
	/// </summary>
	public partial class AdvancedPage : Page
	{
		public AdvancedPage()
		{
			InitializeComponent();
		}

		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			using (var folderBrowser = new FolderBrowserDialog())
			{
				// The dialog opens at the current location, and the choice is written back only on
				// OK, so cancelling leaves the setting unchanged.
				folderBrowser.SelectedPath = ((InstallationContext)DataContext).InstallConfiguration.InstallLocation;
				folderBrowser.Description = "Select a folder to install PrineLin";
				folderBrowser.ShowNewFolderButton = true;
				if (folderBrowser.ShowDialog() == DialogResult.OK)
				{
					((InstallationContext)DataContext).InstallConfiguration.InstallLocation = folderBrowser.SelectedPath;
				}
			}
		}

		private void UpdateButton_Click(object sender, RoutedEventArgs e)
		{
			NavigationService navigationService = NavigationService.GetNavigationService(this);
			// GoBack runs only when a back entry exists, so Update does nothing if the page has no
			// history.
			if (navigationService.CanGoBack)
				navigationService.GoBack();
		}
	}
}
