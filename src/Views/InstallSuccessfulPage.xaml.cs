/*
 * Code-behind for the page shown after a successful install; it only loads its XAML layout.
 */
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace GuiInstaller.Views;

public partial class InstallSuccessfulPage : Page
{
    public InstallSuccessfulPage()
    {
        InitializeComponent();
    }
}
