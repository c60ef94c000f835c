// Stand-in for UnityEngine (Unity 4.6 engine API): WWW and WWWForm, reaching only file:// and loopback http(s) addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly string m_url;
        Task<byte[]> m_task;
        byte[] m_bytes;
        string m_error;
        bool m_done;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = "/" + url.Substring(7).TrimStart('/');
                try { m_bytes = File.ReadAllBytes(path); }
                catch (Exception e) { Fail("Couldn't open file " + path + ": " + e.Message); return; }
                m_done = true;
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { Fail("Malformed URL: " + url); return; }
            // Any other scheme or host fails at once with an error here, unlike Unity, which sends
            // the request to any reachable host.
            if ((uri.Scheme != "http" && uri.Scheme != "https") || !(uri.IsLoopback || uri.Host == "127.0.0.1"))
            {
                Fail("Couldn't resolve host '" + uri.Host + "' (only file:// and loopback addresses are reachable)");
                return;
            }
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                var content = new ByteArrayContent(postData);
                string type;
                // Only Content-Type is taken from the headers and all others are dropped here,
                // unlike Unity, which sends them with the request.
                if (headers != null && headers.TryGetValue("Content-Type", out type))
                    content.Headers.TryAddWithoutValidation("Content-Type", type);
                request.Content = content;
            }
            m_task = Send(request);
        }

        static async Task<byte[]> Send(HttpRequestMessage request)
        {
            using (HttpResponseMessage response = await s_http.SendAsync(request).ConfigureAwait(false))
            {
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                return body;
            }
        }

        void Fail(string error)
        {
            m_error = error;
            m_bytes = new byte[0];
            m_done = true;
        }

        void Poll()
        {
            if (m_done || m_task == null || !m_task.IsCompleted) return;
            if (m_task.Status == TaskStatus.RanToCompletion) { m_bytes = m_task.Result; m_done = true; }
            else Fail(m_task.Exception != null ? m_task.Exception.GetBaseException().Message : "Request cancelled");
        }

        public string url { get { return m_url; } }
        public bool isDone { get { Poll(); return m_done; } }
        /// <summary>
        /// Reports only 0 or 1, unlike Unity, which gives a fraction while the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public string error { get { Poll(); return m_error; } }
        public byte[] bytes { get { Poll(); return m_bytes ?? new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Gives a fresh 2x2 texture and ignores the downloaded bytes, unlike Unity, which decodes
        /// PNG or JPG data into it.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        readonly List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();
        readonly string m_boundary = "standin-boundary-" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        /// <summary>
        /// The encoding is ignored and the value is later written as UTF-8, unlike Unity, which
        /// encodes the value with the given encoding.
        /// </summary>
        public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                string type = m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_boundary + "\"";
                return new Dictionary<string, string> { { "Content-Type", type } };
            }
        }

        public byte[] data
        {
            get
            {
                if (m_files.Count == 0)
                {
                    var parts = new List<string>();
                    foreach (var f in m_fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                var ms = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in m_fields)
                    write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in m_files)
                {
                    write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    write("\r\n");
                }
                write("--" + m_boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
