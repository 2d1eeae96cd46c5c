/*
 * Writes tracking diagnostics to standard output or standard error, skips null messages, and stays
 * silent whenever EnvironmentHandler reports that the production source is in use.
 */
using GuiInstaller.Analytics.Utils;
using System;

namespace GuiInstaller.Analytics.Logging;

static class TrackingLogger
{
    public static void LogInfo(string logData)
    {
        if(logData != null && !EnvironmentHandler.IsProdSourceInUse)
        {
            Console.Out.WriteLine(logData);
        }
    }

    public static void LogError(string logData)
    {
        if (logData != null && !EnvironmentHandler.IsProdSourceInUse)
        {
            Console.Error.WriteLine(logData);
        }
    }
}
