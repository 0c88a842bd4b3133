// Stand-in for Unity's WWW: a real, asynchronous HTTP request through the shared HttpClient.
// Coroutines can yield it (it is a CustomYieldInstruction); isDone, progress, text, bytes, error
// ("404 Not Found"), responseHeaders (with "STATUS"), texture and assetBundle read the result.
// Engine.PendingRequests counts requests in flight so the engine can pace its frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Headless;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string _url;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly bool _isBundleRequest;
        private readonly int _bundleVersion;

        private volatile bool _isDone;
        private long _bytesDownloaded;
        private long _contentLength = -1;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Dictionary<string, string> _responseHeaders = NewHeaderDictionary();
        private string _charset;
        private string _text;
        private AssetBundle _assetBundle;
        private bool _assetBundleRead;
        private bool _isDisposed;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } })
        {
        }

        /// <summary>
        /// A POST when postData is given, else a GET; the headers are sent with either.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            Start(() => BuildRequest(url, postData, headers));
        }

        private WWW(string url, int version)
        {
            _url = url;
            _isBundleRequest = true;
            _bundleVersion = version;
            if (Caching.IsVersionCached(url, version))
            {
                StartRead(Caching.GetCachedFilePath(url, version));
            }
            else
            {
                Start(() => BuildRequest(url, null, null));
            }
        }

        /// <summary>
        /// The bundle from the disk cache when this version of the URL is there, else downloaded
        /// and then stored in the cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, version);
        }

        /// <summary>
        /// The crc argument is ignored here, so a cached or downloaded bundle is never checked
        /// against it. Unity compares a nonzero crc with the bundle's CRC32 and fails the load on a
        /// mismatch.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url, version);
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }

        public float progress
        {
            get
            {
                if (_isDone)
                {
                    return 1f;
                }
                long total = Interlocked.Read(ref _contentLength);
                if (total <= 0)
                {
                    return 0f;
                }
                return Mathf.Clamp01((float)Interlocked.Read(ref _bytesDownloaded) / total);
            }
        }

        public int bytesDownloaded
        {
            get { return (int)Interlocked.Read(ref _bytesDownloaded); }
        }

        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return _isDone ? _responseHeaders : NewHeaderDictionary(); }
        }

        /// <summary>
        /// How often a finished response was read: the app may read its downloads some frames
        /// after they finish, and the headless player waits for that too.
        /// </summary>
        internal static int Reads;

        public byte[] bytes
        {
            get { return _isDone ? Read(_bytes) : new byte[0]; }
        }

        public int size
        {
            get { return bytes.Length; }
        }

        public string text
        {
            get
            {
                if (!_isDone)
                {
                    return string.Empty;
                }
                if (_text == null)
                {
                    _text = Decode(_bytes, _charset);
                }
                return Read(_text);
            }
        }

        /// <summary>
        /// A new texture from the PNG response; other data gives Unity's 8x8 placeholder.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var result = new Texture2D(2, 2);
                if (!_isDone || !result.LoadImage(Read(_bytes)))
                {
                    result = new Texture2D(8, 8);
                }
                result.name = NameFromUrl(_url);
                return result;
            }
        }

        /// <summary>
        /// The bundle read from the response, once; null (with an error logged) for data that is
        /// not an asset bundle of the stand-in's format.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!_isDone || !string.IsNullOrEmpty(_error))
                {
                    return null;
                }
                if (!_assetBundleRead)
                {
                    _assetBundleRead = true;
                    _assetBundle = AssetBundle.FromData(Read(_bytes), NameFromUrl(_url));
                    if (_assetBundle == null)
                    {
                        Debug.LogError("The AssetBundle '" + _url + "' can't be loaded because it is not a valid AssetBundle.");
                    }
                }
                return _assetBundle;
            }
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            _isDisposed = true;
            if (!_isDone)
            {
                _cancellation.Cancel();
            }
        }

        private static T Read<T>(T result)
        {
            Interlocked.Increment(ref Reads);
            return result;
        }

        private static Dictionary<string, string> NewHeaderDictionary()
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        private static HttpRequestMessage BuildRequest(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            string contentType = null;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (header.Value == null)
                    {
                        continue;
                    }
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = header.Value;
                        continue;
                    }
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
            }
            return request;
        }

        private void Start(Func<HttpRequestMessage> createRequest)
        {
            HttpRequestMessage request;
            try
            {
                request = createRequest();
            }
            catch (Exception exception)
            {
                // A malformed URL fails at once, as Unity reports it on the first frame.
                _error = exception is UriFormatException || exception is InvalidOperationException ? "<url> malformed" : exception.Message;
                _isDone = true;
                return;
            }
            Interlocked.Increment(ref Engine.PendingRequests);
            Task.Run(() => RunAsync(request));
        }

        private void StartRead(string path)
        {
            Interlocked.Increment(ref Engine.PendingRequests);
            Task.Run(() =>
            {
                try
                {
                    byte[] data = File.ReadAllBytes(path);
                    Interlocked.Exchange(ref _contentLength, data.Length);
                    Interlocked.Exchange(ref _bytesDownloaded, data.Length);
                    _bytes = data;
                    _responseHeaders = NewHeaderDictionary();
                }
                catch (Exception exception)
                {
                    _error = "Cannot read cached data: " + exception.Message;
                }
                Finish();
            });
        }

        private async Task RunAsync(HttpRequestMessage request)
        {
            try
            {
                using (request)
                using (HttpResponseMessage response = await WebTransport.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancellation.Token).ConfigureAwait(false))
                {
                    Dictionary<string, string> headers = NewHeaderDictionary();
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    {
                        headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                    {
                        headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    int code = (int)response.StatusCode;
                    string reason = string.IsNullOrEmpty(response.ReasonPhrase) ? DefaultReason(code) : response.ReasonPhrase;
                    headers["STATUS"] = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + code + " " + reason;
                    _responseHeaders = headers;
                    _charset = response.Content.Headers.ContentType != null ? response.Content.Headers.ContentType.CharSet : null;

                    long? length = response.Content.Headers.ContentLength;
                    Interlocked.Exchange(ref _contentLength, length.HasValue ? length.Value : -1);
                    using (Stream stream = await response.Content.ReadAsStreamAsync(_cancellation.Token).ConfigureAwait(false))
                    using (var buffer = new MemoryStream())
                    {
                        var chunk = new byte[81920];
                        int read;
                        while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, _cancellation.Token).ConfigureAwait(false)) > 0)
                        {
                            buffer.Write(chunk, 0, read);
                            Interlocked.Add(ref _bytesDownloaded, read);
                        }
                        _bytes = buffer.ToArray();
                    }

                    if (code >= 400)
                    {
                        _error = code + " " + reason;
                    }
                    else if (_isBundleRequest && AssetBundle.LooksLikeBundle(_bytes))
                    {
                        Caching.Store(_url, _bundleVersion, _bytes);
                    }
                }
            }
            catch (OperationCanceledException) when (_cancellation.IsCancellationRequested)
            {
                _error = "Aborted";
            }
            catch (TaskCanceledException)
            {
                _error = "Request timeout";
            }
            catch (HttpRequestException exception)
            {
                _error = DescribeConnectionError(exception);
            }
            catch (Exception exception)
            {
                _error = exception.Message;
            }
            Finish();
        }

        private void Finish()
        {
            _isDone = true;
            Interlocked.Decrement(ref Engine.PendingRequests);
        }

        private static string DescribeConnectionError(HttpRequestException exception)
        {
            var socketException = exception.InnerException as SocketException;
            if (socketException != null && (socketException.SocketErrorCode == SocketError.HostNotFound || socketException.SocketErrorCode == SocketError.NoData || socketException.SocketErrorCode == SocketError.TryAgain))
            {
                return "Cannot resolve destination host";
            }
            if (exception.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                return "Cannot resolve destination host";
            }
            return "Cannot connect to destination host";
        }

        private static string DefaultReason(int code)
        {
            switch (code)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 500: return "Internal Server Error";
                case 502: return "Bad Gateway";
                case 503: return "Service Unavailable";
                default: return "Unknown";
            }
        }

        private static string Decode(byte[] data, string charset)
        {
            if (data == null || data.Length == 0)
            {
                return string.Empty;
            }
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset))
            {
                try
                {
                    encoding = Encoding.GetEncoding(charset.Trim('"'));
                }
                catch (ArgumentException)
                {
                    encoding = Encoding.UTF8;
                }
            }
            string result = encoding.GetString(data);
            return result.Length > 0 && result[0] == '\uFEFF' ? result.Substring(1) : result;
        }

        /// <summary>
        /// The last path segment of the URL without query and extension ("logo" for
        /// "http://host/media/logo.png?x=1").
        /// </summary>
        internal static string NameFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            string path = url;
            int query = path.IndexOfAny(new[] { '?', '#' });
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            path = path.TrimEnd('/');
            int slash = path.LastIndexOf('/');
            string file = slash >= 0 ? path.Substring(slash + 1) : path;
            file = Uri.UnescapeDataString(file);
            return Path.GetFileNameWithoutExtension(file);
        }
    }
}
