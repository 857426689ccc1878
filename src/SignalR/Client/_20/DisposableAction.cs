/*
 * Turns an Action into an IDisposable so that Dispose, or the end of a using block, runs it, on
 * every call.
 */
using System;

namespace SignalR.Client._20
{
    internal class DisposableAction : IDisposable
    {
        private readonly Action m_action;

        public DisposableAction(Action action)
        {
            m_action = action;
        }

        public void Dispose()
        {
            m_action();
        }
    }
}
