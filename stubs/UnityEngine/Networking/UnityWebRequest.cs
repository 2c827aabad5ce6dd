// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest with its download and upload
// handlers). Requests are real HTTP (System.Net), made synchronously inside SendWebRequest so runs stay
// deterministic: the operation is done at once and a coroutine yielding it resumes on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] m_data;
        bool m_done;
        public bool isDone => m_done;
        public byte[] data => GetData();
        public string text => GetText();
        public string error { get; internal set; }
        protected virtual byte[] GetData() => m_data;
        protected virtual string GetText() { var d = GetData(); return d == null ? "" : Encoding.UTF8.GetString(d); }
        internal virtual void Receive(byte[] body) { m_data = body; m_done = true; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data => m_data;
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
        /// <summary>Seconds a request may take when its timeout is 0 (Unity waits without limit).</summary>
        const int DefaultTimeout = 30;

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        string m_method = kHttpVerbGET;
        bool sent, done, aborted;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.AbsoluteUri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) : this(uri.AbsoluteUri, method) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }
        public UnityWebRequest(Uri uri, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(uri.AbsoluteUri, method, downloadHandler, uploadHandler) { }

        public string url { get; set; }
        public Uri uri { get => new Uri(FullUrl); set => url = value?.AbsoluteUri; }
        public string method { get => m_method; set => m_method = string.IsNullOrEmpty(value) ? kHttpVerbGET : value.ToUpperInvariant(); }
        /// <summary>Seconds before the request is given up; 0 means the stand-in's default of 30 s.</summary>
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool useHttpContinue { get; set; } = true;
        [Obsolete("HTTP/2 and later doesn't support chunked transfer encoding.")]
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => done;
        public bool isModifiable => !sent;
        [Obsolete("UnityWebRequest.isNetworkError is deprecated. Use (UnityWebRequest.result == UnityWebRequest.Result.ConnectionError) instead.", false)]
        public bool isNetworkError => result == Result.ConnectionError;
        [Obsolete("UnityWebRequest.isHttpError is deprecated. Use (UnityWebRequest.result == UnityWebRequest.Result.ProtocolError) instead.", false)]
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Progress here reads only 0 or 1, because the whole transfer happens inside
        /// SendWebRequest; Unity reports fractions while data is still moving.
        /// </summary>
        public float downloadProgress => done ? 1f : 0f;
        public float uploadProgress => done ? 1f : 0f;
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

        string FullUrl => url == null ? null : url.Contains("://") ? url : "http://" + url;

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
            requestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : "";
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders);

        /// <summary>Sends the request and waits for the answer (up to the timeout); the operation is done when this returns.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            sent = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (aborted) Fail(Result.ConnectionError, "Request aborted"); else Perform();
            done = true;
            var body = uploadHandler?.data;
            NetLog.Add(new NetRequest
            {
                Method = method, Url = url, Body = body == null ? "" : Encoding.UTF8.GetString(body), Status = responseCode,
                Error = error, Response = responseText ?? "", Frame = Time.frameCount
            });
            op.Finish();
            return op;
        }

        /// <summary>
        /// This has an effect only before SendWebRequest, because the request is already complete
        /// when that call returns; Unity can also abort a request that is still in flight.
        /// </summary>
        public void Abort() { if (!done) aborted = true; }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        string responseText;

        void Fail(Result r, string message) { result = r; error = message; responseCode = 0; }

        void Perform()
        {
            byte[] body = uploadHandler?.data;
            try
            {
                var wr = WebRequest.Create(FullUrl);
                int ms = (timeout > 0 ? timeout : DefaultTimeout) * 1000;
                wr.Method = method;
                wr.Timeout = ms;
                if (wr is HttpWebRequest h)
                {
                    h.ReadWriteTimeout = ms;
                    h.AllowAutoRedirect = redirectLimit > 0;
                    if (redirectLimit > 0) h.MaximumAutomaticRedirections = redirectLimit;
                    h.ServicePoint.Expect100Continue = useHttpContinue;
                    h.UserAgent = "UnityPlayer (UnityWebRequest/1.0)";
                    if (h.RequestUri.IsLoopback) h.Proxy = null;
                    foreach (var kv in requestHeaders) SetHeader(h, kv.Key, kv.Value);
                }
                else foreach (var kv in requestHeaders) wr.Headers[kv.Key] = kv.Value;
                bool hasBody = body != null && body.Length > 0 && method != kHttpVerbGET && method != kHttpVerbHEAD;
                if (hasBody)
                {
                    wr.ContentType = requestHeaders.TryGetValue("Content-Type", out var ct) ? ct : uploadHandler.contentType ?? "application/octet-stream";
                    wr.ContentLength = body.Length;
                    using (var s = wr.GetRequestStream()) s.Write(body, 0, body.Length);
                    uploadedBytes = (ulong)body.Length;
                    uploadHandler.progress = 1f;
                }
                else if (wr is HttpWebRequest && (method == kHttpVerbPOST || method == kHttpVerbPUT)) wr.ContentLength = 0;
                using (var resp = wr.GetResponse()) Read(resp);
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (ex.Response) Read(ex.Response);
            }
            catch (WebException ex)
            {
                switch (ex.Status)
                {
                    case WebExceptionStatus.Timeout: Fail(Result.ConnectionError, "Request timeout"); break;
                    case WebExceptionStatus.NameResolutionFailure: Fail(Result.ConnectionError, "Cannot resolve destination host"); break;
                    case WebExceptionStatus.RequestCanceled: Fail(Result.ConnectionError, "Request aborted"); break;
                    default: Fail(Result.ConnectionError, "Cannot connect to destination host"); break;
                }
            }
            catch (Exception ex) when (ex is UriFormatException || ex is NotSupportedException || ex is ArgumentNullException)
            {
                Fail(Result.ConnectionError, "Cannot resolve destination host");
            }
            catch (Exception ex) when (ex is IOException || ex is ProtocolViolationException || ex is InvalidOperationException)
            {
                Fail(Result.ConnectionError, "Cannot connect to destination host");
            }
        }

        static void SetHeader(HttpWebRequest h, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": h.ContentType = value; break;
                case "user-agent": h.UserAgent = value; break;
                case "accept": h.Accept = value; break;
                case "referer": h.Referer = value; break;
                case "content-length": case "host": case "connection": case "transfer-encoding": case "expect": break;
                default: h.Headers[name] = value; break;
            }
        }

        void Read(WebResponse resp)
        {
            responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string k in resp.Headers.AllKeys) responseHeaders[k] = resp.Headers[k];
            var ms = new MemoryStream();
            using (var s = resp.GetResponseStream()) s?.CopyTo(ms);
            var bytes = ms.ToArray();
            downloadedBytes = (ulong)bytes.Length;
            responseText = Encoding.UTF8.GetString(bytes);
            downloadHandler?.Receive(bytes);
            if (resp is HttpWebResponse hr)
            {
                responseCode = (long)hr.StatusCode;
                if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + hr.StatusDescription; return; }
            }
            result = Result.Success;
            error = null;
        }

        // ---- the usual requests ------------------------------------------------------------------
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Get(Uri uri) => Get(uri.AbsoluteUri);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);

        /// <summary>Posts a preformatted form: the text is escaped (except '=' and '&amp;') and sent as x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, string postData) => PostWwwForm(uri, postData);
        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(form))
                r.uploadHandler = new UploadHandlerRaw(WebEscape.Encode(Encoding.UTF8.GetBytes(form), true)) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }
        /// <summary>Posts a string as it is (UTF-8) with the given Content-Type, for example application/json.</summary>
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(postData)) r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) { contentType = contentType };
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData == null) return r;
            var data = formData.data;
            if (data.Length > 0) r.uploadHandler = new UploadHandlerRaw(data) { contentType = formData.headers["Content-Type"] };
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            var data = SerializeSimpleForm(formFields);
            if (data.Length > 0) r.uploadHandler = new UploadHandlerRaw(data) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            var sb = new StringBuilder();
            if (formFields != null)
                foreach (var kv in formFields) { if (sb.Length > 0) sb.Append('&'); sb.Append(EscapeURL(kv.Key)).Append('=').Append(EscapeURL(kv.Value ?? "")); }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == "") return "";
            return Encoding.ASCII.GetString(WebEscape.Encode(e.GetBytes(s), false));
        }
        public static string UnEscapeURL(string s) => UnEscapeURL(s, Encoding.UTF8);
        public static string UnEscapeURL(string s, Encoding e) => string.IsNullOrEmpty(s) ? s : WebEscape.Decode(s, e);
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>One request the game made (host-side record, not a Unity type).</summary>
    public sealed class NetRequest
    {
        public string Method, Url, Body, Response, Error;
        /// <summary>The HTTP status, 0 when no answer came.</summary>
        public long Status;
        public int Frame;
        public override string ToString() => Method + " " + Url + " -> " + (Error ?? Status.ToString());
    }

    /// <summary>Every UnityWebRequest sent, in order, for the host and tests to show.</summary>
    public static class NetLog
    {
        public static readonly List<NetRequest> Requests = new List<NetRequest>();
        /// <summary>Raised as each request completes.</summary>
        public static event Action<NetRequest> Logged;
        public static void Clear() => Requests.Clear();
        internal static void Add(NetRequest r) { Requests.Add(r); Logged?.Invoke(r); }
    }
}
