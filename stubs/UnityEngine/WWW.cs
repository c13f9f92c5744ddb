// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET, or POST with headers, through HttpClient, and
// file:// reads; a coroutine waits on it until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The request starts in the constructor; isDone, error and bytes all read the same task, so an
    /// error shows only once it completes.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private Task<byte[]> _request;

        public WWW(string url)
        {
            this.url = url;
            _request = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            _request = Send(request);
        }

        private static async Task<byte[]> Send(HttpRequestMessage request)
        {
            using (var response = await _client.SendAsync(request).ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                }
                return body;
            }
        }

        public string url { get; }

        public bool isDone => _request.IsCompleted;

        public override bool keepWaiting => !isDone;

        public string error => isDone && _request.Exception != null ? _request.Exception.GetBaseException().Message : null;

        public byte[] bytes => isDone && _request.Exception == null ? _request.Result : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// Always a blank 2x2 texture here, whatever was downloaded, unlike Unity, which decodes
        /// the response into the texture.
        /// </summary>
        public Texture2D texture => new Texture2D(2, 2);

        // The response is held by a managed task; there is nothing native to free.
        public void Dispose()
        {
        }
    }
}
