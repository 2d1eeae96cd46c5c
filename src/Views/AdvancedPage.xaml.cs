/*
 * Advanced settings page that lets the user pick the install folder and returns to the previous
 * page on save. The folder is read from and written to the InstallConfiguration of its
 * InstallationContext DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace GuiInstaller.Views
{
    /// <summary>
    /// Interaction logic for AdvancedPage.xaml
    /// </summary>
    public partial class AdvancedPage : Page
    {
        public AdvancedPage()
        {
            this.InitializeComponent();
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.SelectedPath = ((InstallationContext)this.DataContext).InstallConfiguration.InstallLocation;
                fbd.Description = "Select a folder to install PrineLin";
                fbd.ShowNewFolderButton = true;
                // The chosen folder is written back only on OK; canceling keeps the current
                // location.
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ((InstallationContext)this.DataContext).InstallConfiguration.InstallLocation = fbd.SelectedPath;
                }
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            var nav = NavigationService.GetNavigationService(this);
            // With no navigation history, the save button does nothing.
            if (nav.CanGoBack)
            {
                nav.GoBack();
            }
        }
    }
}
