/*
 * Checks that TrackingHelper batches events and sends them only on flush. The test stands up a
 * local HttpListener on a free port, points the tracking target environment variable at it, and
 * lets Serve record every POST on a background task. It then tracks two events and a finishing
 * event and confirms nothing has arrived. After the flush it expects exactly one gzip POST to /b
 * holding all three events.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GuiInstaller.Analytics;
using GuiInstaller.Analytics.Enumerations;
using GuiInstaller.Analytics.TrackEvents;
using Xunit;

namespace GuiInstaller.Tests;

public class TrackingHelperTests
{
    [Fact]
    public async Task EventsReachTheProxyAsOneGzipBatchWithTheFinishingEventOnlyAfterTheFlush()
    {
        // Port 0 makes the OS pick a free port, and the finder is stopped so HttpListener can bind
        // that port.
        var portFinder = new TcpListener(IPAddress.Loopback, 0);
        portFinder.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)portFinder.LocalEndpoint).Port}";
        portFinder.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        var posts = new ConcurrentQueue<(string Path, string Encoding, string Body)>();
        _ = Task.Run(() => Serve(listener, posts));
        // TrackingHelper reads the variables once per process, on first use.
        Environment.SetEnvironmentVariable("PRINELIN_UNIVERSAL_INSTALLER_TRACKING_TARGET_URL", url);

        try
        {
            await TrackingHelper.TrackEventAsync(new InstallerStartedEvent { ChromeAvailable = true, DefaultBrowser = "FirefoxURL" });
            await TrackingHelper.TrackEventAsync(new InstallationFailedEvent { Reason = "Installation failed, error code: 1603" });
            TrackingHelper.TrackAFinishingEvent(new InstallerClosedEvent { Source = ExitSource.exitButton });
            // None of the three events may have been posted before the flush, the finishing one
            // included.
            Assert.Empty(posts);

            await TrackingHelper.FlushTrackingAsync();

            var post = Assert.Single(posts);
            Assert.Equal("/b", post.Path);
            Assert.Equal("gzip", post.Encoding);
            Assert.Contains("\"event\":\"Installer Started\"", post.Body);
            Assert.Contains("\"chromeAvailable\":true", post.Body);
            Assert.Contains("\"defaultBrowser\":\"FirefoxURL\"", post.Body);
            Assert.Contains("\"event\":\"Installation Failed\"", post.Body);
            Assert.Contains("\"reason\":\"Installation failed, error code: 1603\"", post.Body);
            Assert.Contains("\"event\":\"Installer Closed\"", post.Body);
            Assert.Contains("\"source\":\"exitButton\"", post.Body);
        }
        finally
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// Loops until the listener stops; GetContext then throws, and returning ends the background
    /// task.
    /// </summary>
    private static void Serve(HttpListener listener, ConcurrentQueue<(string, string, string)> posts)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }

            var request = context.Request;
            if (request.HttpMethod == "POST")
            {
                // Bodies are gunzipped so the test can match the JSON text, and the path and
                // Content-Encoding header are kept to check where and how the batch was sent.
                using var body = new StreamReader(new GZipStream(request.InputStream, CompressionMode.Decompress));
                posts.Enqueue((request.Url.AbsolutePath, request.Headers["Content-Encoding"], body.ReadToEnd()));
            }

            // Every request, POST or not, gets a 200 with an empty JSON object as its body.
            context.Response.StatusCode = 200;
            context.Response.Close(System.Text.Encoding.UTF8.GetBytes("{}"), false);
        }
    }
}
