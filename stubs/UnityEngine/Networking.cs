// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest doing real HTTP through one shared HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Unlike Unity, every request here goes through one shared HttpClient as HTTP/1.0 and waits
    /// for the previously sent request to finish first. Results are filled in only when the engine
    /// loop polls the operation, so a request never finishes within the frame that sent it.
    /// </summary>
    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal override bool Poll()
        {
            webRequest.Finish();
            return true;
        }
    }

    /// <summary>
    /// SendWebRequest starts the HTTP call on a background task; the next EngineLoop.Step waits for it
    /// (bounded by timeout) and marks the request done, so a request always completes on the next frame.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient _client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private Task<HttpResponseMessage> _task;
        private static Task _last = Task.CompletedTask;
        private CancellationTokenSource _cancel;

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Only 0 or 1 in this stub, unlike Unity, which reports fractional progress while the body
        /// downloads.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public UnityWebRequest() { method = kHttpVerbGET; }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }





        public void SetRequestHeader(string name, string value) { _headers[name] = value; }




        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            message.Version = HttpVersion.Version10;
            if (uploadHandler?.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var header in _headers)
            {
                if (!header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                else if (message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            // A timeout of 0 or less becomes 100 seconds here, unlike Unity, where 0 means no
            // timeout at all.
            _cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 100));
            CancellationToken token = _cancel.Token;
            // Requests reach the server in the order they were sent, as over one connection.
            Task previous = _last;
            _last = _task = Task.Run(async () =>
            {
                await previous.ContinueWith(t => { }).ConfigureAwait(false);
                HttpResponseMessage response = await _client.SendAsync(message, token).ConfigureAwait(false);
                await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                return response;
            });
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            EngineLoop._operations.Add(op);
            return op;
        }

        // Waits for the HTTP call and fills the results.
        internal void Finish()
        {
            if (isDone) return;
            try
            {
                HttpResponseMessage response = _task.GetAwaiter().GetResult();
                responseCode = (long)response.StatusCode;
                if (downloadHandler != null)
                {
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    downloadHandler.isDone = true;
                }
                if (responseCode < 200 || responseCode >= 300)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = "Request timeout";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host (" + e.Message + ")";
            }
            isDone = true;
        }

        public void Abort()
        {
            // Abort only cancels the token, so Finish reports it as "Request timeout" with
            // isNetworkError, unlike Unity, which reports the request as aborted.
            _cancel?.Cancel();
        }

        public void Dispose()
        {
            _cancel?.Dispose();
            _cancel = null;
        }
    }
}
