using System.Windows;

namespace GuiInstaller.Views;

public partial class ConfirmationDialogue
{
    public ConfirmationDialogue()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Result the X button reports as DialogResult; callers choose it, so closing the window can
    /// mean continue or stop depending on the scenario.
    /// </summary>
    public bool CloseButtonResult { get; set; }

    private void buttonGoBack_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        //Close button result doesn't matter in this case because we only need to close the window
        Close();
    }

    private void buttonCloseAnyway_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        //Close button result doesn't matter in this case because we only need to close the window
        Close();
    }

    private void closeDialogueButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = CloseButtonResult;
        Close();
    }
}
