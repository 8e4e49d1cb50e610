// Stand-in for the Unity engine: legacy WWW over real HTTP (addresses go through Hosts; none while the phone has no network) or a local file. Renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();

        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Texture2D _texture;

        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, null, null)
        {
        }

        /// <summary>POST of postData with the given headers (Content-Type among them); GET when postData is null.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            EngineLoop.AddPending(Task.Run(() => Fetch(postData, headers)));
        }

        public string url { get; }
        public bool isDone => _isDone;
        /// <summary>
        /// Progress jumps from 0 to 1 when the fetch ends, while Unity's WWW reports the fraction
        /// downloaded along the way.
        /// </summary>
        public float progress => _isDone ? 1f : 0f;
        public string error => _isDone ? _error : null;
        public byte[] bytes => _isDone ? _bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !_isDone;

        /// <summary>A texture of the downloaded image (Unity's stand-in texture when the bytes are no image).</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && _isDone)
                {
                    _texture = new Texture2D(2, 2);
                    _texture.LoadImage(_bytes);
                }

                return _texture;
            }
        }

        /// <summary>An empty bundle once the download succeeded.</summary>
        public AssetBundle assetBundle => _isDone && _error == null ? new AssetBundle() : null;

        /// <summary>Nothing is cached: the bundle is downloaded each time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        /// <summary>
        /// Disposing here neither stops the fetch nor frees anything, while Unity's Dispose aborts
        /// a download still in progress.
        /// </summary>
        public void Dispose()
        {
        }

        private async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.Contains("file://") || Path.IsPathRooted(url))
                {
                    int scheme = url.IndexOf("file://", StringComparison.Ordinal);
                    _bytes = File.ReadAllBytes(scheme < 0 ? url : url.Substring(scheme + 7));
                    return;
                }

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    _error = "Cannot connect to destination host";
                    return;
                }

                string mapped = Hosts.Rewrite(url);
                if (mapped == null)
                {
                    _error = "Cannot resolve destination host";
                    return;
                }

                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, mapped);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }

                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }

                using (HttpResponseMessage response = await _client.SendAsync(request).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    string status = (int)response.StatusCode + " " + response.ReasonPhrase;
                    responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + status;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        responseHeaders[h.Key] = string.Join(", ", h.Value);
                    }

                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        responseHeaders[h.Key] = string.Join(", ", h.Value);
                    }

                    if ((int)response.StatusCode >= 400)
                    {
                        _error = status;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }
    }
}
