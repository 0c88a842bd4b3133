// Stand-in for the transport under Unity's networking classes: the one HttpClient every WWW uses.
// It keeps .NET's default proxy handling, so http_proxy and HttpClient.DefaultProxy are honoured.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public static class WebTransport
    {
        private static readonly Lazy<HttpClient> _client = new Lazy<HttpClient>(CreateClient);

        public static HttpClient Client
        {
            get { return _client.Value; }
        }

        private static HttpClient CreateClient()
        {
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                UseProxy = true,
                UseCookies = false
            };
            return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(100) };
        }
    }
}
