/*
 * A factory the Segment analytics library can use to obtain a ProxyHttpClient, passing the key and
 * hosts through unchanged.
 */
using Segment.Analytics.Utilities;

namespace GuiInstaller.Analytics.Networking;

class ProxyHttpClientProvider : IHTTPClientProvider
{
    public HTTPClient CreateHTTPClient(string apiKey, string apiHost = null, string cdnHost = null)
    {
        return new ProxyHttpClient(apiKey, apiHost, cdnHost);
    }
}
