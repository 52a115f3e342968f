// Stand-in for the Unity engine's UnityWebRequest: real HTTP through HttpClient, run in the
// background so the frame loop never blocks, and file:// URLs read from disk. Its state (isDone,
// result, error, responseCode, the handlers' data) changes when the response is in, as in the
// engine; a coroutine that yields SendWebRequest() resumes then. While Player.OutsideHostsAddress is set, an
// http(s) request for a host other than the loopback goes there instead, with the host as the first path
// segment: https://a.example/b?c -> http://127.0.0.1:5080/a.example/b?c.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// With UseCookies off, cookies from a response are never sent on later requests, unlike
        /// Unity, which keeps a cookie cache between requests.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false, UseProxy = false })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan,
        };

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private CancellationTokenSource cancellation;
        private bool sent;
        private volatile bool done;
        private bool aborted;
        private string m_Error;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri => new Uri(url);
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        // Seconds; 0 waits without limit.
        public int timeout { get; set; }

        public bool isDone => done;
        public Result result { get; private set; } = Result.InProgress;
        public string error => done ? m_Error : null;
        // -1 until a response is in; 0 when none came (connection error) or for a file.
        public long responseCode { get; private set; } = -1;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        // The form's body and Content-Type (url-encoded, or multipart when it holds binary data).
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                request.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            }
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            requestHeaders[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its properties cannot be changed");
            sent = true;
            cancellation = new CancellationTokenSource();
            if (timeout > 0) cancellation.CancelAfter(TimeSpan.FromSeconds(timeout));
            var operation = new UnityWebRequestAsyncOperation(this);
            Task.Run(() => RunAsync(cancellation.Token));
            return operation;
        }

        public void Abort()
        {
            if (done || cancellation == null) return;
            aborted = true;
            try { cancellation.Cancel(); } catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            Abort();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }

        private async Task RunAsync(CancellationToken token)
        {
            Uri target;
            try
            {
                target = new Uri(url);
            }
            catch (Exception)
            {
                Finish(Result.ConnectionError, "Cannot resolve destination host", 0, null);
                return;
            }

            if (target.IsFile)
            {
                ReadFile(target);
                return;
            }
            string outsideHosts = StandIn.Player.OutsideHostsAddress;
            if (outsideHosts != null && !target.IsLoopback)
            {
                target = new Uri(outsideHosts.TrimEnd('/') + "/" + target.Host + target.PathAndQuery);
            }

            try
            {
                using (var message = BuildMessage(target))
                using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token);
                    int code = (int)response.StatusCode;
                    if (code >= 400)
                    {
                        string reason = response.ReasonPhrase ?? string.Empty;
                        Finish(Result.ProtocolError, "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + code + " " + reason, code, body);
                    }
                    else
                    {
                        Finish(Result.Success, null, code, body);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Finish(Result.ConnectionError, aborted ? "Request aborted" : "Request timeout", 0, null);
            }
            catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException socket
                && socket.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
            {
                Finish(Result.ConnectionError, "Cannot resolve destination host", 0, null);
            }
            catch (Exception)
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host", 0, null);
            }
        }

        private HttpRequestMessage BuildMessage(Uri target)
        {
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            byte[] body = uploadHandler?.data;
            if (body != null || (method != kHttpVerbGET && method != "HEAD"))
            {
                message.Content = new ByteArrayContent(body ?? new byte[0]);
                string contentType = uploadHandler?.contentType ?? (body != null ? "application/octet-stream" : null);
                if (contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            foreach (var header in requestHeaders)
            {
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                message.Content.Headers.Remove(header.Key);
                message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        private void ReadFile(Uri target)
        {
            try
            {
                // "file:////tmp/x" (a prefix put before an absolute path) is a local path to the engine, not a share.
                string path = target.IsUnc ? Uri.UnescapeDataString(target.OriginalString.Substring("file:///".Length)) : target.LocalPath;
                byte[] body = File.ReadAllBytes(path);
                Finish(Result.Success, null, 0, body);
            }
            catch (Exception)
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host", 0, null);
            }
        }

        private void Finish(Result outcome, string message, long code, byte[] body)
        {
            if (outcome != Result.ConnectionError && body != null) downloadHandler?.Complete(body);
            result = outcome;
            m_Error = message;
            responseCode = code;
            done = true;
        }
    }
}
