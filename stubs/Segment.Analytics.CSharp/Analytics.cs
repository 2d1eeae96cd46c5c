// Stand-in for the Segment analytics client for C#, which NuGet does not serve here. It keeps
// track events in the configured storage, logs each one as compact JSON, and uploads the queue as
// one JSON batch through the configured HTTP client.
using System;
using System.Threading;
using System.Threading.Tasks;
using Segment.Analytics.Utilities;
using Segment.Concurrent;
using Segment.Serialization;

namespace Segment.Concurrent
{
    public interface ICoroutineExceptionHandler
    {
        void OnExceptionThrown(Exception e);
    }
}

namespace Segment.Analytics
{
    public interface IAnalyticsErrorHandler : ICoroutineExceptionHandler
    {
    }

    public class Configuration
    {
        public Configuration(string writeKey, int flushAt, int flushInterval, IHTTPClientProvider httpClient,
            IStorageProvider storageProvider, IEventPipelineProvider eventPipelineProvider)
        {
            this.WriteKey = writeKey;
            this.FlushAt = flushAt;
            this.FlushInterval = flushInterval;
            this.HttpClientProvider = httpClient;
            this.StorageProvider = storageProvider;
            this.EventPipelineProvider = eventPipelineProvider;
        }

        public string WriteKey { get; }

        public int FlushAt { get; }

        /// <summary>
        /// Seconds between two uploads of the queue.
        /// </summary>
        public int FlushInterval { get; }

        public IHTTPClientProvider HttpClientProvider { get; }

        public IStorageProvider StorageProvider { get; }

        public IEventPipelineProvider EventPipelineProvider { get; }

        public IAnalyticsErrorHandler AnalyticsErrorHandler { get; set; }

        public string ApiHost { get; } = "api.segment.invalid/v1";

        public string CdnHost { get; } = "cdn.segment.invalid/v1";
    }

    /// <summary>
    /// A track event as the enrichment sees it.
    /// </summary>
    public sealed class TrackEvent
    {
        public TrackEvent(string name, JsonObject properties)
        {
            this.Event = name;
            this.Properties = properties ?? new JsonObject();
        }

        public string Event { get; }

        public JsonObject Properties { get; }

        public JsonObject Context { get; } = new JsonObject();

        public string MessageId { get; } = Guid.NewGuid().ToString();

        public DateTime Timestamp { get; } = DateTime.UtcNow;

        internal JsonObject ToJson() => new JsonObject
        {
            { "type", "track" },
            { "event", this.Event },
            { "properties", this.Properties },
            { "context", this.Context },
            { "messageId", this.MessageId },
            { "timestamp", this.Timestamp.ToString("o") }
        };
    }

    public interface IEventPipelineProvider
    {
        void Run(Func<Task> upload);
    }

    /// <summary>
    /// Runs each upload on the thread pool and waits for it, at most flushTimeout ms (-1: no limit).
    /// </summary>
    public sealed class SyncEventPipelineProvider : IEventPipelineProvider
    {
        private readonly int flushTimeout;

        public SyncEventPipelineProvider(int flushTimeout)
        {
            this.flushTimeout = flushTimeout;
        }

        public void Run(Func<Task> upload) => Task.Run(upload).Wait(this.flushTimeout);
    }

    public class Analytics
    {
        private readonly Configuration configuration;
        private readonly HTTPClient httpClient;
        private readonly SemaphoreSlim uploadMutex = new SemaphoreSlim(1, 1);
        private readonly Timer flushTimer;

        public Analytics(Configuration configuration)
        {
            this.configuration = configuration;
            this.httpClient = configuration.HttpClientProvider.CreateHTTPClient(
                configuration.WriteKey, configuration.ApiHost, configuration.CdnHost);
            Task.Run(this.FetchSettings);
            var interval = TimeSpan.FromSeconds(configuration.FlushInterval);
            this.flushTimer = new Timer(_ => this.Flush(), null, interval, interval);
        }

        public static ISegmentLogger Logger { get; set; }

        public void Track(string name, JsonObject properties = null, Func<TrackEvent, TrackEvent> enrichment = null)
        {
            try
            {
                var trackEvent = new TrackEvent(name, properties);
                trackEvent = enrichment?.Invoke(trackEvent) ?? trackEvent;
                var json = trackEvent.ToJson();
                Logger?.Log(LogLevel.Debug, null, json.ToString());
                if (this.configuration.StorageProvider.Add(json) >= this.configuration.FlushAt)
                {
                    this.Flush();
                }
            }
            catch (Exception e)
            {
                this.ReportError(e);
            }
        }

        public void Flush()
        {
            try
            {
                this.configuration.EventPipelineProvider.Run(this.Upload);
            }
            catch (Exception e)
            {
                this.ReportError(e);
            }
        }

        private async Task Upload()
        {
            await this.uploadMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                var events = this.configuration.StorageProvider.Read();
                if (events.Count == 0)
                {
                    return;
                }

                var batch = new JsonObject
                {
                    { "batch", events },
                    { "writeKey", this.configuration.WriteKey },
                    { "sentAt", DateTime.UtcNow.ToString("o") }
                };
                var url = this.httpClient.SegmentURL(this.configuration.ApiHost, "/b");
                var response = await this.httpClient.DoPost(url, System.Text.Encoding.UTF8.GetBytes(batch.ToString())).ConfigureAwait(false);
                if (response.StatusCode < 200 || response.StatusCode > 299)
                {
                    // The events stay queued for the next flush.
                    Logger?.Log(LogLevel.Error, null, $"Upload of {events.Count} events failed with status {response.StatusCode}");
                    return;
                }

                this.configuration.StorageProvider.Remove(events.Count);
                Logger?.Log(LogLevel.Debug, null, $"Uploaded {events.Count} events");
            }
            catch (Exception e)
            {
                this.ReportError(e);
            }
            finally
            {
                this.uploadMutex.Release();
            }
        }

        private async Task FetchSettings()
        {
            try
            {
                var url = this.httpClient.SegmentURL(this.configuration.CdnHost, $"/projects/{this.configuration.WriteKey}/settings");
                var response = await this.httpClient.DoGet(url).ConfigureAwait(false);
                Logger?.Log(LogLevel.Debug, null, $"Settings ({response.StatusCode}): {response.Content}");
            }
            catch (Exception e)
            {
                this.ReportError(e);
            }
        }

        private void ReportError(Exception e)
        {
            this.configuration.AnalyticsErrorHandler?.OnExceptionThrown(e);
            Logger?.Log(LogLevel.Error, e, e.Message);
        }
    }
}
