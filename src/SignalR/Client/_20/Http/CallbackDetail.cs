/*
 * Plain settable holder for an operation outcome: a fault flag, its exception and a typed result.
 */
using System;
using SignalR.Client._20.Transports;

namespace SignalR.Client._20.Http
{
    public class CallbackDetail<T>  {
 

        public CallbackDetail()
        {

        }
        public bool IsFaulted { get; set; }
        public Exception Exception { get; set; }
        public T Result { get; set; }
    }
}
