// Stand-in for the Segment client's utilities, serialization and storage types (see Analytics.cs).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Segment.Serialization;

namespace Segment.Serialization
{
    /// <summary>
    /// A JSON object; values are strings, bools, numbers, nested objects or lists of them.
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() => JsonConvert.SerializeObject(this, Formatting.None);
    }
}

namespace Segment.Analytics.Utilities
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        None
    }

    public interface ISegmentLogger
    {
        void Log(LogLevel logLevel, Exception exception = null, string message = null);
    }

    public class Response
    {
        public int StatusCode { get; set; }

        public string Content { get; set; }
    }

    public abstract class HTTPClient
    {
        protected readonly string _apiHost;

        protected HTTPClient(string apiKey, string apiHost = null, string cdnHost = null)
        {
            this._apiHost = apiHost;
        }

        public abstract Task<Response> DoGet(string url);

        public abstract Task<Response> DoPost(string url, byte[] data);

        public abstract string SegmentURL(string host, string path);
    }

    public interface IHTTPClientProvider
    {
        HTTPClient CreateHTTPClient(string apiKey, string apiHost = null, string cdnHost = null);
    }

    public interface IStorageProvider
    {
        /// <summary>
        /// Queues an event and returns how many are queued.
        /// </summary>
        int Add(JsonObject trackEvent);

        IList<JsonObject> Read();

        /// <summary>
        /// Drops the oldest count events.
        /// </summary>
        void Remove(int count);
    }

    public sealed class InMemoryStorageProvider : IStorageProvider
    {
        private readonly List<JsonObject> events = new List<JsonObject>();

        public int Add(JsonObject trackEvent)
        {
            lock (this.events)
            {
                this.events.Add(trackEvent);
                return this.events.Count;
            }
        }

        public IList<JsonObject> Read()
        {
            lock (this.events)
            {
                return this.events.ToArray();
            }
        }

        public void Remove(int count)
        {
            lock (this.events)
            {
                this.events.RemoveRange(0, count);
            }
        }
    }
}
