/*
 * Fills the confirmation dialog's four texts, and for uninstall warnings its list of features,
 * from a scenario chosen at construction. Each text setter raises PropertyChanged through
 * ObservableObject, so bound labels refresh. The same view model serves both the
 * close-while-installing prompts and the pre-install removal warning.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GuiInstaller.Enumerations;
using GuiInstaller.Properties;

namespace GuiInstaller.ViewModels;

public class ConfirmationDialogueViewModel : ObservableObject
{
    private string m_MainMessage;
    private string m_Description;
    private string m_GoBackButtonTitle;
    private string m_CloseAnywayButtonTitle;

    /// <summary>
    /// featuresToRemove is optional because only UninstallationWarning reads it.
    /// </summary>
    public ConfirmationDialogueViewModel(ConfirmationScenario confirmationScenario, IReadOnlyList<string> featuresToRemove = null)
    {
        Init(confirmationScenario, featuresToRemove);
    }

    /// <summary>
    /// Null for every scenario except UninstallationWarning. The private setter raises no change
    /// notification, so it is only set during construction.
    /// </summary>
    public ObservableCollection<string> FeaturesToRemove { get; private set; }

    /// <summary>
    /// Each setter passes no name, so CallerMemberName supplies "MainMessage" (and so on) as the
    /// changed property.
    /// </summary>
    public string MainMessage
    {
        get
        {
            return m_MainMessage;
        }
        set
        {
            m_MainMessage = value;
            RaisePropertyChangedEvent();
        }
    }

    public string Description
    {
        get
        {
            return m_Description;
        }
        set
        {
            m_Description = value;
            RaisePropertyChangedEvent();
        }
    }

    public string GoBackButtonTitle
    {
        get
        {
            return m_GoBackButtonTitle;
        }
        set
        {
            m_GoBackButtonTitle = value;
            RaisePropertyChangedEvent();
        }
    }

    public string CloseAnywayButtonTitle
    {
        get
        {
            return m_CloseAnywayButtonTitle;
        }
        set
        {
            m_CloseAnywayButtonTitle = value;
            RaisePropertyChangedEvent();
        }
    }

    private void Init(ConfirmationScenario confirmationScenario, IReadOnlyList<string> featuresToRemove)
    {
        // A scenario value with no matching case leaves every text and FeaturesToRemove null.
        switch (confirmationScenario)
        {
            case ConfirmationScenario.InstallationInProgress:
                MainMessage = Resources.ConfirmationDialogueMainMessage_text;
                Description = Resources.ConfirmationDialogueInstallationDescription_text;
                GoBackButtonTitle = Resources.ConfirmationDialogueGoBackButton_text;
                CloseAnywayButtonTitle = Resources.ConfirmationDialogueCloseAnywayButton_text;

                break;
            // The three closing scenarios share the main message and button labels and differ only
            // in Description.
            case ConfirmationScenario.OneBrowserManualInstallRemaining:
                MainMessage = Resources.ConfirmationDialogueMainMessage_text;
                //Manual install is only used for Edge at the moment
                Description = Resources.ConfirmationDialogueOneBrowserManualInstallDescription_text;
                GoBackButtonTitle = Resources.ConfirmationDialogueGoBackButton_text;
                CloseAnywayButtonTitle = Resources.ConfirmationDialogueCloseAnywayButton_text;

                break;
            case ConfirmationScenario.MultipleBrowserManualInstallRemaining:
                MainMessage = Resources.ConfirmationDialogueMainMessage_text;
                //Manual install is only used for Edge at the moment
                Description = Resources.ConfirmationDialogueTwoBrowserManualInstallDescription_text;
                GoBackButtonTitle = Resources.ConfirmationDialogueGoBackButton_text;
                CloseAnywayButtonTitle = Resources.ConfirmationDialogueCloseAnywayButton_text;

                break;
            case ConfirmationScenario.UninstallationWarning:
                // Only this scenario checks its list, so a missing list fails here instead of
                // showing an empty warning.
                if (featuresToRemove == null)
                {
                    throw new ArgumentNullException(nameof(featuresToRemove));
                }

                // The collection constructor copies the items, so later changes to the caller's
                // list don't reach the dialog.
                FeaturesToRemove = new ObservableCollection<string>(featuresToRemove);
                MainMessage = Resources.Continue_installation_text;
                Description = Resources.These_touchpoints_will_be_removed_text;
                // The button slots are reused with swapped meaning: the go-back slot reads
                // Continue and gives a false result, and the close-anyway slot reads Cancel and
                // gives true. FeatureSelectionPage treats true as abort.
                GoBackButtonTitle = Resources.Continue_button_text;
                CloseAnywayButtonTitle = Resources.Cancel_button_text;

                break;
        }
    }
}
