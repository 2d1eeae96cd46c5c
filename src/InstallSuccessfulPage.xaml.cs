using System.Windows.Controls;

namespace GuiInstaller
{
	/// <summary>
	/// Interaction logic for InstallSuccessfulPage.xaml
	/// </summary>
	public partial class InstallSuccessfulPage : Page
	{
		/// <summary>
		/// This page has no logic; everything it shows comes from its XAML.
		/// </summary>
		public InstallSuccessfulPage()
		{
			InitializeComponent();
		}
	}
}
