// Stand-in for the MNF networking library (MNF.TcpHelper): starts TCP sessions and, on the main thread,
// raises their queued connect/disconnect callbacks and dispatches their received messages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MNF
{
    public class TcpHelper
    {
        private readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        private readonly List<TCPSession> sessions = new List<TCPSession>();

        /// <summary>isRunThread: dispatch on a thread of its own. Only false is offered: the caller dispatches each frame.</summary>
        public bool run(bool isRunThread)
        {
            return !isRunThread;
        }

        /// <summary>Makes the session and its dispatcher and connects in the background; onConnectSuccess or onConnectFail follows at a later dispatch.</summary>
        public TSession asyncConnect<TSession, TDispatcher>(string ip, string port)
            where TSession : TCPSession, new()
            where TDispatcher : DispatchHelper, new()
        {
            TDispatcher dispatcher = new TDispatcher();
            if (!dispatcher.onInit())
            {
                throw new InvalidOperationException(typeof(TDispatcher) + ".onInit failed");
            }
            TSession session = new TSession();
            session.DispatchHelper = dispatcher;
            session.Helper = this;
            session.Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            sessions.Add(session);
            System.Net.IPEndPoint endPoint = Utility.getIPEndPoint(ip, port);
            Task.Run(() => session.run(endPoint));
            return session;
        }

        public void dispatchNetworkInterMessage()
        {
            Action raise;
            while (events.TryDequeue(out raise))
            {
                raise();
            }
            foreach (TCPSession session in sessions.ToArray())
            {
                session.dispatchReceived();
            }
        }

        /// <summary>Closes every session; their onDisconnect is not raised any more.</summary>
        public void stop()
        {
            foreach (TCPSession session in sessions)
            {
                session.abandon();
            }
            sessions.Clear();
            events.Clear();
        }

        internal void post(Action action)
        {
            events.Enqueue(action);
        }

        internal void remove(TCPSession session)
        {
            sessions.Remove(session);
        }
    }
}
