/*
 * Routes the library's log output into TrackingLogger and also acts as the signal that
 * TrackingHelper waits on. Information, Warning and Debug messages are logged as info; while a
 * signal and a pattern are set, such a message releases the signal if it contains the pattern.
 * Error, Critical and Trace go to the error log with any stack trace, and None is dropped.
 */
using System;
using System.Threading;
using GuiInstaller.Analytics.Logging;
using Segment.Analytics.Utilities;

namespace GuiInstaller.Analytics.Utils
{
    /// <summary>
    /// Segment analytics Handler
    /// </summary>
    internal sealed class SegmentLoggerImplementation : ISegmentLogger
    {
        public SemaphoreSlim QueueEnterSignal { get; set; }
        public string SemaphoreStringPattern { get; set; }

        public void Log(LogLevel logLevel, Exception exception = null, String message = null)
        {
            switch (logLevel)
            {
                case LogLevel.Information:
                case LogLevel.Warning:
                case LogLevel.Debug:
                    TrackingLogger.LogInfo($"Message: {message}");
                    // TrackingHelper sets the signal and the pattern only around a single send;
                    // outside that window both are null, and no message can release anything.
                    if (QueueEnterSignal != null && !string.IsNullOrEmpty(SemaphoreStringPattern) && message != null && message.Contains(SemaphoreStringPattern))
                    {
                        // A failed release is only logged and never escapes Log, so the library's
                        // logging call is not interrupted.
                        try
                        {
                            QueueEnterSignal?.Release();
                        }
                        catch (Exception ex)
                        {
                            TrackingLogger.LogError($"QueueEnterSignal Release exception: {ex.Message}");
                        }
                    }
                    break;

                case LogLevel.Error:
                case LogLevel.Critical:
                case LogLevel.Trace:
                    TrackingLogger.LogError($"Exception: {message}, {exception?.StackTrace}");
                    break;

                case LogLevel.None:
                default:
                    break;
            }
        }
    }
}
