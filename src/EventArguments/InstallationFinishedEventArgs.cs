/*
 * Carries the installer's integer return code to handlers of the installation-finished event.
 */
using System;

namespace GuiInstaller.EventArguments;

internal sealed class InstallationFinishedEventArgs : EventArgs
{
    public int InstallerReturnCode { get; }

    public InstallationFinishedEventArgs(int returnCode)
    {
        InstallerReturnCode = returnCode;
    }
}
