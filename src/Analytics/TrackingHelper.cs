/*
 * Sends installer tracking events through one shared Segment Analytics instance, one event at a
 * time. The static constructor reads EnvironmentHandler and, when tracking is enabled, builds the
 * configuration, client, error handler and logger; when tracking is disabled it returns early, and
 * each public method then returns before touching any of them. TrackEventAsync serializes sends
 * with a semaphore and waits for the custom logger to report a matching log message. Events passed
 * to TrackAFinishingEvent are held back and sent only by FlushTrackingAsync, which then waits for
 * pending sends and flushes the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GuiInstaller.Analytics.Logging;
using GuiInstaller.Analytics.Networking;
using GuiInstaller.Analytics.TrackEvents;
using GuiInstaller.Analytics.Utils;
using Segment.Analytics;
using Segment.Analytics.Utilities;
using Segment.Concurrent;
using Segment.Serialization;

namespace GuiInstaller.Analytics
{
    internal static class TrackingHelper
    {
        private static readonly Configuration m_configuration;
        private static readonly Segment.Analytics.Analytics m_analytics;
        private static readonly SegmentLoggerImplementation m_segmentLoggerImp;
        /// <summary>
        /// A binary semaphore (initial count 1, maximum 1), so only one send at a time owns the
        /// logger's pattern and signal.
        /// </summary>
        private static readonly SemaphoreSlim m_analyticsAccessMutex;
        /// <summary>
        /// Set once in the static constructor. When it is false, the list, semaphore, configuration
        /// and client stay null, so each public method must check it before using them.
        /// </summary>
        private static readonly bool m_isTrackingEnabled;
        /// <summary>
        /// Holds the deferred events, which FlushTrackingAsync sends in the order they were added.
        /// </summary>
        private static readonly List<TrackingEventBase> m_installerFinalEvents;
        /// <summary>
        /// Counts TrackEventAsync calls that have started but not finished, including calls still
        /// waiting for the semaphore; FlushTrackingAsync polls it until it reaches zero.
        /// </summary>
        private static Int32 m_trackingCounter;

        static TrackingHelper()
        {
            m_isTrackingEnabled = true;
            m_trackingCounter = 0;

            if (!EnvironmentHandler.IsTrackingEnabled)
            {
                m_isTrackingEnabled = false;
                return;
            }

            m_installerFinalEvents = new List<TrackingEventBase>();
            m_analyticsAccessMutex = new SemaphoreSlim(1, 1);

            // EnvironmentHandler.IsProdSourceInUse picks the write key that the events are sent
            // with.
            var analyticsWriteKey = EnvironmentHandler.IsProdSourceInUse ?
                "YOUR_PROD_SEGMENT_WRITE_KEY" :
                "YOUR_DEV_SEGMENT_WRITE_KEY";

            // Host Transport
            const int flushAt = 20; // <- events-cont threshold
            const int flushInterval = 240; // <- seconds

            IHTTPClientProvider httpClientProvider = new ProxyHttpClientProvider();
            IStorageProvider persistentStorageProvider = new InMemoryStorageProvider();
            IEventPipelineProvider eventPipelineProvider = new SyncEventPipelineProvider(-1);

            m_configuration = new Configuration(
                    analyticsWriteKey,
                    flushAt,
                    flushInterval,
                    httpClient: httpClientProvider,
                    storageProvider: persistentStorageProvider,
                    eventPipelineProvider: eventPipelineProvider);

            // Custom Error Handler
            m_configuration.AnalyticsErrorHandler = new ErrorHandler();

            // Analytics Instance
            m_analytics = new Segment.Analytics.Analytics(m_configuration);

            // Segment Logger
            m_segmentLoggerImp = new SegmentLoggerImplementation();
            // The logger is a static property on the library's Analytics type, so it is shared
            // process-wide; TrackEventAsync depends on this instance receiving the library's log
            // messages.
            Segment.Analytics.Analytics.Logger = m_segmentLoggerImp;
        }

        /// <summary>
        /// Defers an event instead of sending it: the event is only stored here and goes out when
        /// FlushTrackingAsync runs. A null event throws even when tracking is disabled, because the
        /// null check comes first.
        /// </summary>
        public static void TrackAFinishingEvent(TrackingEventBase trackingEvent)
        {
            if (trackingEvent == null)
            {
                throw new ArgumentNullException(nameof(trackingEvent));
            }

            if (!m_isTrackingEnabled)
                return;

            m_installerFinalEvents.Add(trackingEvent);
        }

        /// <summary>
        /// Sends one event and waits up to 5 seconds for a sign that it was taken up. A fresh
        /// semaphore and the text "event":"&lt;name&gt;" are placed on the shared logger, which
        /// releases the semaphore when a logged message contains that text; for Installer Closed
        /// the text is "event":"Installer Closed". Failures are logged rather than thrown, except
        /// for the null argument.
        /// </summary>
        public static async Task TrackEventAsync(TrackingEventBase trackingEvent)
        {
            if (trackingEvent == null)
            {
                throw new ArgumentNullException(nameof(trackingEvent));
            }

            if (!m_isTrackingEnabled)
                return;

            // Incremented before waiting for the semaphore, so FlushTrackingAsync also waits for
            // calls queued behind the one that holds it.
            Interlocked.Increment(ref m_trackingCounter);
            await m_analyticsAccessMutex.WaitAsync().ConfigureAwait(false);

            try
            {
                SemaphoreSlim sendSemaphore = null;
                try
                {
                    sendSemaphore = new SemaphoreSlim(0);
                    // Pattern and signal are set before Track, so a message logged during or after
                    // that call can already match.
                    m_segmentLoggerImp.SemaphoreStringPattern = $"\"event\":\"{trackingEvent.EventName}\"";
                    m_segmentLoggerImp.QueueEnterSignal = sendSemaphore;
                    JsonObject eventBodyJson = trackingEvent.GetJsonObject();

                    m_analytics.Track(trackingEvent.EventName, eventBodyJson, eventInstance =>
                    {
                        try
                        {
                            // Adds the OS platform and version under the context's "os" key. An
                            // error here is only logged, and the event instance is still returned
                            // without that entry.
                            eventInstance.Context["os"] = new JsonObject
                            {
                                {"name", Environment.OSVersion.Platform.ToString()},
                                {"version", Environment.OSVersion.Version.ToString()}
                            };
                        }
                        catch (Exception ex)
                        {
                            TrackingLogger.LogError($"Enrichment Error: {ex.Message}");
                        }

                        return eventInstance;
                    });

                    // A timeout only logs the event as lost: nothing is retried and the call
                    // completes normally.
                    var _analyticsSemaphoreWaitResult = await sendSemaphore.WaitAsync(5000).ConfigureAwait(false);
                    if (!_analyticsSemaphoreWaitResult)
                    {
                        TrackingLogger.LogError($"Lost Event: {trackingEvent.EventName}");
                    }
                }
                catch (Exception e)
                {
                    TrackingLogger.LogError($"Exception Message: {e.Message}");
                }
                finally
                {
                    // The signal is cleared before the semaphore is disposed, so a later log
                    // message sees null instead of a disposed semaphore; the pattern is cleared as
                    // well, so later messages match nothing.
                    m_segmentLoggerImp.QueueEnterSignal = null;
                    sendSemaphore?.Dispose();
                    m_segmentLoggerImp.SemaphoreStringPattern = null;
                }
            }
            finally
            {
                // Both steps sit in the outer finally, so a failure inside still frees the next
                // caller and still lets FlushTrackingAsync's wait reach zero.
                m_analyticsAccessMutex.Release();
                Interlocked.Decrement(ref m_trackingCounter);
            }
        }

        /// <summary>
        /// Sends every deferred event in turn, polls every 100 ms until no TrackEventAsync call is
        /// in flight, then takes the semaphore so no send can interleave, and asks the library to
        /// flush. It returns true in every case, including when tracking is disabled or an
        /// exception was logged.
        /// </summary>
        public static async Task<bool> FlushTrackingAsync()
        {
            if (!m_isTrackingEnabled)
                return true;

            var isLockTaken = false;
            try
            {
                foreach (var finalEvent in m_installerFinalEvents)
                {
                    await TrackEventAsync(finalEvent);
                }

                while (m_trackingCounter > 0)
                {
                    await Task.Delay(100).ConfigureAwait(false);
                }

                await m_analyticsAccessMutex.WaitAsync().ConfigureAwait(false);
                isLockTaken = true;
                m_analytics.Flush();
            }
            catch (Exception e)
            {
                TrackingLogger.LogError($"Exception Message: {e.Message}");
            }
            finally
            {
                // Released only if it was taken, so an error before the wait does not release it.
                if (isLockTaken)
                    m_analyticsAccessMutex.Release();
            }

            return true;
        }
    }
}
