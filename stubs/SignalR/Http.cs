// Stand-in for the SignalR .NET 2.0 client (SignalR.Client._20.Http): asynchronous HTTP calls, finished through an EventSignal (on a pool thread).
#pragma warning disable SYSLIB0014
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SignalR.Client._20.Transports;

namespace SignalR.Client._20.Http
{
    public interface IHttpClient
    {
        EventSignal<IResponse> GetAsync(string url, Action<IRequest> prepareRequest);
        EventSignal<IResponse> PostAsync(string url, Action<IRequest> prepareRequest, Dictionary<string, string> postData);
    }

    public interface IRequest
    {
        void Abort();
    }

    public interface IResponse
    {
        Exception Exception { get; }
        bool IsFaulted { get; }
        string ReadAsString();
    }

    public class HttpWebRequestWrapper : IRequest
    {
        private readonly HttpWebRequest _request;

        public HttpWebRequestWrapper(HttpWebRequest request) { _request = request; }

        public void Abort() { _request.Abort(); }
    }

    public class HttpWebResponseWrapper : IResponse
    {
        private readonly HttpWebResponse _response;

        public HttpWebResponseWrapper(HttpWebResponse response) { _response = response; }

        public Exception Exception { get; set; }
        public bool IsFaulted { get; set; }

        public string ReadAsString() { return _response == null ? null : HttpHelper.ReadAsString(_response); }
    }

    public static class HttpHelper
    {
        static HttpHelper()
        {
            // A poll keeps one connection open while sends go on.
            ServicePointManager.DefaultConnectionLimit = 16;
        }

        public static EventSignal<CallbackDetail<HttpWebResponse>> GetAsync(string url, Action<HttpWebRequest> requestPreparer)
        {
            return Send(url, requestPreparer, null);
        }

        /// <summary>
        /// postData goes as a form (application/x-www-form-urlencoded).
        /// </summary>
        public static EventSignal<CallbackDetail<HttpWebResponse>> PostAsync(string url, Action<HttpWebRequest> requestPreparer, Dictionary<string, string> postData)
        {
            return Send(url, requestPreparer, postData ?? new Dictionary<string, string>());
        }

        public static string ReadAsString(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        private static EventSignal<CallbackDetail<HttpWebResponse>> Send(string url, Action<HttpWebRequest> requestPreparer, Dictionary<string, string> postData)
        {
            var signal = new EventSignal<CallbackDetail<HttpWebResponse>>();
            var request = (HttpWebRequest)WebRequest.Create(url);
            requestPreparer(request);
            SendAsync(request, postData).ContinueWith(t => signal.OnFinish(new CallbackDetail<HttpWebResponse>
            {
                IsFaulted = t.IsFaulted,
                Exception = t.IsFaulted ? t.Exception.InnerException : null,
                Result = t.IsFaulted ? null : t.Result
            }));
            return signal;
        }

        private static async Task<HttpWebResponse> SendAsync(HttpWebRequest request, Dictionary<string, string> postData)
        {
            if (postData != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(string.Join("&", postData.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? ""))));
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream stream = await request.GetRequestStreamAsync())
                {
                    await stream.WriteAsync(body, 0, body.Length);
                }
            }
            return (HttpWebResponse)await request.GetResponseAsync();
        }
    }
}
