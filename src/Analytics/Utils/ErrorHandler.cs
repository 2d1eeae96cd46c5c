/*
 * Handles both analytics and coroutine exceptions from the library by logging only the exception's
 * stack trace, without rethrowing.
 */
using System;
using GuiInstaller.Analytics.Logging;
using Segment.Analytics;
using Segment.Concurrent;

namespace GuiInstaller.Analytics.Utils
{
    internal sealed class ErrorHandler : IAnalyticsErrorHandler, ICoroutineExceptionHandler
    {
        public void OnExceptionThrown(Exception exception)
        {
            TrackingLogger.LogError(exception.StackTrace);
        }
    }
}
