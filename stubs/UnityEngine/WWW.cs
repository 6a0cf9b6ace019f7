// Stand-in for the Unity engine: WWW makes a real HTTP request with System.Net.Http; WWWForm builds its body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The request starts on construction (GET, or POST when a body is given) and runs on the thread
    /// pool. Game time is virtual, so a coroutine yielding it holds its frame until the response is in
    /// (or the 30 s timeout): a request answers within one frame. error is null for a 2xx answer, else
    /// "code reason" or the failure's message.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly Task _task;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            _task = Send(url, postData, headers);
        }

        public string url { get; }
        public bool isDone => _task.IsCompleted;
        public override bool keepWaiting
        {
            get
            {
                _task.Wait(s_Client.Timeout + TimeSpan.FromSeconds(1));
                return !_task.IsCompleted;
            }
        }
        public string text => isDone ? Encoding.UTF8.GetString(_bytes) : "";
        public string error => isDone ? _error : null;

        /// <summary>A new texture from the downloaded image (a blank 8x8 one when the data is no image).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(8, 8);
                if (isDone) tex.LoadImage(_bytes);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && isDone) tex.LoadImage(_bytes);
        }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);

        /// <summary>Form encoding, as Unity's: a space becomes '+'.</summary>
        public static string EscapeURL(string s, Encoding e) => s == null ? null : WebUtility.UrlEncode(s);

        public void Dispose() => _cancel.Cancel();

        private async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    string contentType = null;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        received["STATUS"] = $"HTTP/{response.Version} {(int)response.StatusCode} {response.ReasonPhrase}";
                        foreach (var h in response.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        _bytes = body;
                        _responseHeaders = received;
                        if (!response.IsSuccessStatusCode) _error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _error = _cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception ex)
            {
                _error = ex.InnerException?.Message ?? ex.Message;
            }
        }
    }

    /// <summary>Fields become an url-encoded body; with binary data, a multipart/form-data body.</summary>
    public class WWWForm
    {
        private readonly List<string> _names = new List<string>();
        private readonly List<byte[]> _values = new List<byte[]>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly List<string> _types = new List<string>();
        private readonly string _boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
        private bool _containsFiles;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e)
        {
            _names.Add(fieldName);
            _values.Add(e.GetBytes(value ?? ""));
            _fileNames.Add(null);
            // The charset is always utf-8, whatever e is, while Unity writes e's web name here.
            _types.Add("text/plain; charset=\"utf-8\"");
        }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _containsFiles = true;
            _names.Add(fieldName);
            _values.Add(contents ?? new byte[0]);
            _fileNames.Add(fileName ?? fieldName + ".dat");
            _types.Add(mimeType ?? "application/octet-stream");
        }

        public byte[] data
        {
            get
            {
                if (!_containsFiles)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < _names.Count; i++)
                    {
                        if (i > 0) sb.Append('&');
                        // Each value's bytes are decoded as UTF-8 and escaped again as UTF-8, so a
                        // field added with another encoding is not sent as its own bytes, unlike
                        // Unity's form, which escapes the stored bytes as they are.
                        sb.Append(WWW.EscapeURL(_names[i])).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(_values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    for (int i = 0; i < _names.Count; i++)
                    {
                        string head = "--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + _names[i] + "\""
                            + (_fileNames[i] != null ? "; filename=\"" + _fileNames[i] + "\"" : "")
                            + "\r\nContent-Type: " + _types[i] + "\r\n\r\n";
                        byte[] headBytes = Encoding.UTF8.GetBytes(head);
                        ms.Write(headBytes, 0, headBytes.Length);
                        ms.Write(_values[i], 0, _values[i].Length);
                        ms.Write(new byte[] { 13, 10 }, 0, 2);
                    }
                    byte[] end = Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n");
                    ms.Write(end, 0, end.Length);
                    return ms.ToArray();
                }
            }
        }
    }
}
