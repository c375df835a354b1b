/*
 * Listens on the "ip" and "port" settings and serves one incoming TCP connection at a time, the
 * newest one accepted. Accepting runs on callbacks: each accepted client replaces the previous one
 * under ClientLock, marks the link Opened and starts the next accept. Open returns None and
 * Processor then waits until a first client arrives; Read and ReadDrop use whichever client is
 * current and never wait for data.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace SelneTec
{
    internal class CommTcpIn : IComm, IDisposable
    {
        internal enum Err : uint
        {
            NoAdr = 0,
            InvalidAdr,
            NoPort,
            InvalidPort,
            OpenError,
            AcceptError,
            ReadError,
            WriteError,
            UserCancel
        }

        private TcpListener tcpListener;
        private TcpClient tcpClient;
        private object ClientLock = new object(); // the accept callback replaces the client that the worker uses

        private const string Param_Ip = "ip";
        private const string Param_Port = "port";

        private ECommState CommState;

        private Func<bool, int> Proc;

        private LogWrap Log = new LogWrap();

        public CommTcpIn(Loger log)
        {
            Log.Init(log, "tcp_in");
        }

        private int MakeErr(Err err)
        {
            return Ret.MakeErr(PObj.CommSockIn, (uint)err);
        }

        #region IComm Members

        /// <summary>
        /// While Opened, checks the client: a socket that polls readable with no bytes available
        /// has been closed by the peer, so the link goes to Error, and a missing client counts the
        /// same way. Other states are returned as stored.
        /// </summary>
        public ECommState GetState()
        {
            if (CommState == ECommState.Opened)
            {
                lock (ClientLock)
                {
                    if ((tcpClient == null) || (tcpClient.Client.Poll(0, SelectMode.SelectRead) && (tcpClient.Client.Available == 0)))
                    {
                        Log.Info("link down");
                        CommState = ECommState.Error;
                    }
                }
            }

            return (CommState);
        }

        public int Open(StrValuePool cfg)
        {
            int r;

            if (!cfg.ContainsKey(Param_Ip))
            {
                r = MakeErr(Err.NoAdr);
                goto not_ok;
            }
            IPAddress ip;
            if (!IPAddress.TryParse(cfg[Param_Ip], out ip))
            {
                r = MakeErr(Err.InvalidAdr);
                goto not_ok;
            }
            if (!cfg.ContainsKey(Param_Port))
            {
                r = MakeErr(Err.NoPort);
                goto not_ok;
            }
            int port;
            if (!Int32.TryParse(cfg[Param_Port], out port))
            {
                r = MakeErr(Err.InvalidPort);
                goto not_ok;
            }

            try
            {
                Log.Info("{0}:{1}", cfg[Param_Ip], cfg[Param_Port]);
                tcpListener = new TcpListener(ip, port);
                // Backlog of 10 pending connections; only the latest accepted one is kept.
                tcpListener.Start(10);
                tcpListener.BeginAcceptTcpClient(AcceptCallback, tcpListener);
                CommState = ECommState.Opening;
                Proc = Proc_Opening;
                r = Ret.None;
            }
            catch (Exception ex)
            {
                Log.Error("open exception: " + ex.ToString());
                r = MakeErr(Err.OpenError);
                goto not_ok;
            }

            // Success always leaves the open pending; the not_ok part runs only for errors.
            return Ret.None;

        not_ok:
            if (r < 0)
            {
                CommState = ECommState.Error;
            }
            return (r);
        }

        /// <summary>
        /// May run on a thread other than the poller's. The old client is closed before the new one
        /// is stored, so a second connection cuts off the first. Any exception sets Error and
        /// leaves no further accept started.
        /// </summary>
        private void AcceptCallback(IAsyncResult ar)
        {
            try
            {
                TcpListener listener = (TcpListener)ar.AsyncState;

                lock (ClientLock)
                {
                    CloseClient();
                    tcpClient = listener.EndAcceptTcpClient(ar);
                }
                if (CommState == ECommState.Opened)
                {
                    Log.Info("new link up");
                }
                else
                {
                    CommState = ECommState.Opened;
                    Log.Info("link up");
                }
                listener.BeginAcceptTcpClient(AcceptCallback, listener);
            }
            catch (Exception ex)
            {
                Log.Error("accept exception: " + ex.ToString());
                CommState = ECommState.Error;
            }
        }

        /// <summary>
        /// Waits for the callback to report the first client: Ok once Opened, AcceptError if
        /// accepting failed. Cancel stops the listener.
        /// </summary>
        public int Proc_Opening(bool cancel)
        {
            if (cancel)
            {
                CloseListener();
                CommState = ECommState.Error;
                return MakeErr(Err.UserCancel);
            }
            if (CommState == ECommState.Opened)
            {
                return Ret.Ok;
            }
            if (CommState == ECommState.Error)
            {
                return MakeErr(Err.AcceptError);
            }
            return Ret.None;
        }

        private void CloseListener()
        {
            if (tcpListener != null)
            {
                tcpListener.Stop();
                tcpListener = null;
            }
        }

        private void CloseClient()
        {
            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }
        }

        /// <summary>
        /// Leaves CommState as it is; listener and client are both dropped and Processor reports Ok
        /// from then on.
        /// </summary>
        public int Close()
        {
            CloseListener();
            lock (ClientLock)
                CloseClient();
            Proc = null;
            return (Ret.Ok);
        }

        /// <summary>
        /// With no client, the null access throws inside the try and is reported as WriteError,
        /// with the link set to Error.
        /// </summary>
        public int Write(byte[] buffer, int offset, int count)
        {
            try
            {
                lock (ClientLock)
                    tcpClient.Client.Send(buffer, offset, count, SocketFlags.None);
                return (count);
            }
            catch (Exception ex)
            {
                Log.Error("write exception: " + ex.ToString());
                CommState = ECommState.Error;
                return (MakeErr(Err.WriteError));
            }
        }

        /// <summary>
        /// Reads only what Available reports, so it returns 0 at once when nothing is waiting; the
        /// lock keeps the accept callback from swapping the client mid-read.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                lock (ClientLock)
                {
                    int n = tcpClient.Client.Available;
                    if (n < count)
                    {
                        count = n;
                    }
                    if (count > 0)
                    {
                        tcpClient.Client.Receive(buffer, offset, count, SocketFlags.None);
                    }
                    return (count);
                }
            }
            catch (Exception ex)
            {
                Log.Error("read exception: " + ex.ToString());
                CommState = ECommState.Error;
                return (MakeErr(Err.ReadError));
            }
        }

        /// <summary>
        /// None keeps the step and anything else finishes it; a null Proc reports Ok.
        /// </summary>
        public int Processor(bool cancel)
        {
            if (Proc == null)
            {
                return Ret.Ok;
            }

            int r = Proc(cancel);

            if (r != Ret.None)
            {
                Proc = null;
            }

            return (r);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closing also stops the listener, so no more clients are accepted.
        /// </summary>
        public void Dispose()
        {
            Close();
            Log.Dispose();
        }

        #endregion

        #region IComm Members


        /// <summary>
        /// Receives and throws away all bytes already waiting on the client; failures, such as a
        /// missing client, are only logged.
        /// </summary>
        public void ReadDrop()
        {
            try
            {
                lock (ClientLock)
                {
                    int n = tcpClient.Client.Available;
                    if (n > 0)
                    {
                        byte[] buf = new byte[n];
                        tcpClient.Client.Receive(buf, 0, n, SocketFlags.None);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("drop exception: " + ex.ToString());
            }
        }

        #endregion
    }
}
