/*
 * Adapts HttpHelper's request calls to the IHttpClient shape. Each call creates its own
 * EventSignal to return to the caller. It starts the request through HttpHelper and wraps the raw
 * request in HttpWebRequestWrapper before the caller's prepareRequest sees it. When the helper's
 * signal finishes, the raw response goes into an HttpWebResponseWrapper carrying the helper's
 * fault flag and exception, and the returned signal is fired with it.
 */
using System;
using System.Collections.Generic;
using SignalR.Client._20.Transports;

namespace SignalR.Client._20.Http
{
    public class DefaultHttpClient : IHttpClient
    {
        public EventSignal<IResponse> GetAsync(string url, Action<IRequest> prepareRequest)
        {
            var _returnSignal = new EventSignal<IResponse>();

            var signal = HttpHelper.GetAsync(url, request =>
                {
                    // prepareRequest receives the wrapper, not the raw request, so callers
                    // configure it only through IRequest.
                    prepareRequest(new HttpWebRequestWrapper(request));
                });

            signal.Finished += (sender, e) =>
                                   {
                                       // The wrapper is built on every completion, faulted or not.
                                       // IsFaulted and Exception are copied onto it, so the caller
                                       // reads the failure from the response itself.
                                       _returnSignal.OnFinish(new HttpWebResponseWrapper(e.Result.Result) 
                                                                { 
                                                                    Exception = e.Result.Exception, 
                                                                    IsFaulted = e.Result.IsFaulted 
                                                                });
                                   };
            return _returnSignal;
        }

        public EventSignal<IResponse> PostAsync(string url,
                                     Action<IRequest> prepareRequest,
                                     Dictionary<string, string> postData)
        {
            var _returnSignal = new EventSignal<IResponse>();
            // Same flow as GetAsync, with postData handed unchanged to HttpHelper.PostAsync.
            var signal = HttpHelper.PostAsync(url, request =>
            {
                prepareRequest(new HttpWebRequestWrapper(request));
            }, postData);

            signal.Finished += (sender, e) =>
            {
                _returnSignal.OnFinish(new HttpWebResponseWrapper(e.Result.Result)
                {
                    Exception = e.Result.Exception,
                    IsFaulted = e.Result.IsFaulted
                });
            };

            return _returnSignal;
        }
    }
}
