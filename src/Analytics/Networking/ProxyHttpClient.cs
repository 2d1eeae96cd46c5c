/*
 * An HTTP client for the Segment analytics library that sends requests to proxy endpoints instead
 * of the library's own hosts. SegmentURL maps a host and path to a proxy address, DoGet fetches
 * JSON, and DoPost sends a gzip-compressed body. Both calls share one HttpClient, built in the
 * constructor with automatic gzip and deflate decompression and a user agent carrying the assembly
 * version.
 */
using GuiInstaller.Analytics.Utils;
using Segment.Analytics.Utilities;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace GuiInstaller.Analytics.Networking;

class ProxyHttpClient : HTTPClient
{
    private readonly HttpClient m_httpClient;

    public ProxyHttpClient(string apiKey, string apiHost = null, string cdnHost = null) : base(apiKey, apiHost, cdnHost)
    {
        var httpHandler = new HttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        };

        m_httpClient = new HttpClient(httpHandler);
        var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        this.m_httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("PrineLin-Universal-Installer", version));
        this.m_httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("(Windows)"));
    }

    public async override Task<Response> DoGet(string url)
    {
        var req = new HttpRequestMessage(HttpMethod.Get, url);
        // "Connection: close" asks the server to close the connection after this response, so the
        // connection is not kept alive for reuse.
        req.Headers.Add("Connection", "close");
        req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        // The body is read inside the initializer while the response is still undisposed.
        using var res = await this.m_httpClient.SendAsync(req);
        return new Response
        {
            StatusCode = (int)res.StatusCode,
            Content = await res.Content.ReadAsStringAsync()
        };
    }

    public async override Task<Response> DoPost(string url, byte[] data)
    {
        using var ms = new System.IO.MemoryStream();

        // leaveOpen is true, so disposing the gzip stream writes the gzip footer without closing
        // the memory stream; the block must end before the stream is sent.
        using (var gzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
        {
            gzipStream.Write(data, 0, data.Length);
        }

        // Rewinds after writing; otherwise StreamContent would start at the end and send an empty
        // body.
        ms.Position = 0;

        using var content = new StreamContent(ms);

        content.Headers.Add("Content-Encoding", "gzip");

        var req = new HttpRequestMessage(HttpMethod.Post, url);
        req.Headers.Add("Connection", "close");
        req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));

        req.Content = content;

        using var res = await this.m_httpClient.SendAsync(req);

        // Only the status code is returned, and the response body is never read.
        return new Response
        {
            StatusCode = (int)res.StatusCode,
        };
    }

    public override string SegmentURL(string host, string path)
    {
        // Requests for the API host go to TargetApiUrl with the path unchanged. Any other host
        // uses TargetSettingsUrl with "/projects" removed, so "/projects/abc/settings" becomes
        // "/abc/settings".
        if (host.Equals(this._apiHost))
        {
            return $"{EnvironmentHandler.TargetApiUrl}{path}";
        }

        return $"{EnvironmentHandler.TargetSettingsUrl}{path.Replace("/projects", "")}";
    }
}
