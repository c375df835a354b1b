/*
 * Frames packets over a serial or incoming TCP link chosen by the "type" setting, and runs each
 * open, close, send or receive as a step function in Proc, which the owner polls through Processor
 * until it returns nonzero. A packet is a two-byte big-endian length followed by the payload,
 * whose first byte is a control symbol. Sends work from WrBuf, WrSize and WrPos and may then wait
 * for an ACK packet in SmallStrm; receives fill RdStrm and answer STX with ACK. Results follow
 * Ret: a negative value is an error, zero means still running, and a positive value means done or
 * is the received symbol.
 */
using System;
using System.IO;

namespace SelneTec
{
    internal class Comm : IStrValue, IDisposable
    {
        internal enum Err : uint
        {
            TypeNotSpecified = 0,
            InvalidCommType,
            InternalError,
            NoIo,
            UserCancel,
            RxTimeout,
            RxPktToBig,
            RxEot,
            UnexpectedPkt,
            InvalidRxCtrlSym
        }
        private StrValuePool pool = new StrValuePool();
        private const string Comm_Type = "type";
        private const string CommType_Serial = "serial";
        private const string CommType_TcpIn = "tcp_in";

        /// <summary>
        /// Null before Open_Init and after a close finishes or Dispose; GetState then reports
        /// Closed.
        /// </summary>
        private IComm Io;

        private LogWrap Log = new LogWrap();

        private const int RdBufSize = 1024;
        private byte[] RdBuf = new byte[RdBufSize];

        /// <summary>
        /// Holds one-symbol frames: the outgoing ACK or simple frame, and the incoming frame during
        /// an ACK wait.
        /// </summary>
        private MemoryStream SmallStrm = new MemoryStream(16);

        /// <summary>
        /// transmit sends WrSize bytes from WrPos and moves both after each partial write;
        /// WrWaitAck makes the send continue into an ACK wait.
        /// </summary>
        private byte[] WrBuf;
        private int WrSize;
        private int WrPos;
        private bool WrWaitAck;

        private MemoryStream RdStrm;

        private int RdRest;
        private int RdMaxPktSize;

        /// <summary>
        /// RdState_WaitSize stays true until both size bytes are in; RdIsValid false means the
        /// packet exceeds RdMaxPktSize and is drained without being stored.
        /// </summary>
        private bool RdIsValid;
        private bool RdState_WaitSize;
        /// <summary>
        /// Restarted only when a packet read starts, so one deadline covers the whole packet rather
        /// than each byte.
        /// </summary>
        private ExpTimer RdTimer = new ExpTimer();

        private const int MaxPktSize = 65535;

        /// <summary>
        /// Step for the operation in progress; steps may replace it to move to the next stage.
        /// </summary>
        private Func<bool, int> Proc;

        public Comm(Loger log)
        {
            Log.Init(log, "llp");
        }

        internal int MakeErr(Err err)
        {
            return (Ret.MakeErr(PObj.Comm, (uint)err));
        }

        #region IStrValue Members

        public int SetValue(string name, string value)
        {
            return (SVPFuncs.SetValue(pool, name, value));
        }

        public int GetValue(string name, out string value)
        {
            return (SVPFuncs.GetValue(pool, name, out value));
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Log.Dispose();
            if (SmallStrm != null)
            {
                SmallStrm.Dispose();
                SmallStrm = null;
            }
            if (Io != null)
            {
                Io.Dispose();
                Io = null;
            }
            WrBuf = null;
        }

        #endregion

        #region ICommFrame Members

        public ECommState GetState()
        {
            if (Io == null)
            {
                return (ECommState.Closed);
            }

            return (Io.GetState());
        }

        public void ReadDrop()
        {
            if (Io != null)
            {
                Io.ReadDrop();
            }
        }

        /// <summary>
        /// A step returning None keeps Proc, including a new step it installed; any other result
        /// clears Proc, so calling again before a new operation is started gives InternalError.
        /// </summary>
        public int Processor(bool cancel)
        {
            if (Proc == null)
            {
                return MakeErr(Err.InternalError);
            }

            int r = Proc(cancel);

            if (r != Ret.None)
            {
                Proc = null;
            }

            return (r);
        }

        #endregion

        /// <summary>
        /// Any "type" other than "serial" or "tcp_in", or none at all, fails before Io is set. Proc
        /// is set first so that, if Io.Open returns None, later Processor calls drive Io's own
        /// opening step.
        /// </summary>
        public int Open_Init()
        {
            if (!pool.ContainsKey(Comm_Type))
            {
                return MakeErr(Err.TypeNotSpecified);
            }

            if (pool[Comm_Type] == CommType_Serial)
            {
                Io = new CommSerial(Log.GetLogObject());
            }
            else if (pool[Comm_Type] == CommType_TcpIn)
            {
                Io = new CommTcpIn(Log.GetLogObject());
            }
            else
            {
                return MakeErr(Err.InvalidCommType);
            }

            Proc = Proc_Opening;
            return (Io.Open(pool));
        }

        private int Proc_Opening(bool cancel)
        {
            if (Io != null)
            {
                return (Io.Processor(cancel));
            }
            return (MakeErr(Err.NoIo));
        }

        public int Close_Init()
        {
            if (Io == null)
            {
                return MakeErr(Err.NoIo);
            }

            Proc = Proc_Closing;
            return (Io.Close());
        }

        private int Proc_Closing(bool cancel)
        {
            if (Io == null)
            {
                return MakeErr(Err.NoIo);
            }

            int r = Io.Processor(cancel);

            // Success and error both end the close, so Io is disposed and dropped either way.
            if (r != Ret.None)
            {
                Io.Dispose();
                Io = null;
            }

            return (r);
        }

        /// <summary>
        /// Builds the frame 0x00 0x01 symbol: length 1, then the symbol alone. It also overwrites
        /// the stored timer timeout with ack_timeout, even when that is 0, and later receives
        /// without their own timeout reuse it.
        /// </summary>
        private void transmit_simple_init(ECtrlSymbols symbol, int ack_timeout = 0)
        {
            SmallStrm.SetLength(0);
            SmallStrm.WriteByte(0);
            SmallStrm.WriteByte(1);
            SmallStrm.WriteByte((byte)symbol);
            WrBuf = SmallStrm.GetBuffer();
            WrSize = (int)SmallStrm.Length;
            WrPos = 0;
            WrWaitAck = (ack_timeout != 0);
            RdTimer.SetTimeout(ack_timeout);
        }

        /// <summary>
        /// Returns Ok once WrSize reaches 0, None while bytes remain or Io took none, and a
        /// negative Io result unchanged; for example, 10 bytes written as 6 then 4 give None then
        /// Ok.
        /// </summary>
        private int transmit(bool cancel)
        {
            if (cancel)
            {
                return (MakeErr(Err.UserCancel));
            }

            if (Io == null)
            {
                return (MakeErr(Err.NoIo));
            }

            int n = Io.Write(WrBuf, WrPos, WrSize);
            if (n > 0)
            {
                WrPos += n;
                WrSize -= n;
                n = (WrSize <= 0) ? Ret.Ok : Ret.None;
            }

            return (n);
        }

        /// <summary>
        /// Sends the stream's bytes from the start of its buffer up to its Length, using that
        /// buffer directly, so the stream must stay unchanged until the send ends. A nonzero
        /// ack_timeout makes success wait for an ACK packet within that many milliseconds.
        /// </summary>
        public int Transmit_Init(MemoryStream strm, int ack_timeout)
        {
            WrBuf = strm.GetBuffer();
            WrSize = (int)strm.Length;
            WrPos = 0;
            WrWaitAck = (ack_timeout != 0);
            RdTimer.SetTimeout(ack_timeout);

            Proc = Proc_Transmit;
            Log.Debug("transmit started");
            return Ret.None;
        }

        public int TransmitSimple_Init(ECtrlSymbols symbol, MemoryStream rd_strm, int ack_timeout)
        {
            transmit_simple_init(symbol, ack_timeout);

            Proc = Proc_Transmit;
            Log.Debug("simple transmit started");
            return Ret.None;
        }

        private int Proc_Transmit(bool cancel)
        {
            int r = transmit(cancel);
            if (r > 0)
            {
                if (WrWaitAck)
                {
                    Proc = Proc_Transmit_WaitAck_Init;
                    r = Ret.None;
                }
                else
                {
                    Log.Debug("transmit ok");
                }
            }
            if (r < 0)
            {
                Log.Debug("transmit err: " + Ret.ToString(r));
            }

            return (r);
        }

        /// <summary>
        /// Arms a read of a packet with at most one payload byte; timeout 0 keeps the ack_timeout
        /// stored by the send.
        /// </summary>
        private int Proc_Transmit_WaitAck_Init(bool cancel)
        {
            Log.Debug("transmit ok, waiting ACK");
            receive_init(SmallStrm, 1, 0);
            Proc = Proc_Transmit_WaitAck;
            return Ret.None;
        }

        private int Proc_Transmit_WaitAck(bool cancel)
        {
            int r = receive(cancel);
            if (r > 0)
            {
                switch (r)
                {
                    case (int)ECtrlSymbols.ACK:
                        Log.Debug("ACK received");
                        r = Ret.Ok;
                        break;

                    case (int)ECtrlSymbols.EOT:
                        Log.Debug("EOT received");
                        r = MakeErr(Err.RxEot);
                        break;

                    default:
                        Log.Debug(string.Format("unexpected '0x{0,2:X2}' pkt received", r));
                        r = MakeErr(Err.UnexpectedPkt);
                        break;
                }
            }

            return (r);
        }

        /// <summary>
        /// strm is kept as RdStrm for receive_restart; timeout 0 keeps the timer's previous timeout
        /// rather than meaning no limit.
        /// </summary>
        private void receive_init(MemoryStream strm, int max_pkt_size, int timeout)
        {
            RdStrm = strm;
            RdStrm.SetLength(0);
            if (timeout != 0)
            {
                RdTimer.SetTimeout(timeout);
            }
            RdTimer.Restart();
            RdMaxPktSize = max_pkt_size;
            RdState_WaitSize = true;
            RdIsValid = true;
            Log.Debug("rx pkt init, max_size:" + max_pkt_size.ToString() + ", t:" + RdTimer.GetTimeout().ToString());
        }

        /// <summary>
        /// Reuses the stream, size limit and timeout of the last receive_init, which must have run.
        /// </summary>
        private void receive_restart()
        {
            RdStrm.SetLength(0);
            RdTimer.Restart();
            RdState_WaitSize = true;
            RdIsValid = true;
            Log.Debug("rx pkt restart");
        }

        /// <summary>
        /// Reads without blocking, one chunk per call: up to the missing size bytes, then up to
        /// RdRest payload bytes, at most RdBufSize. Returns None until the packet is complete, then
        /// its first payload byte, which is 1 to 255 since 0 is refused.
        /// </summary>
        private int receive(bool cancel)
        {
            if (cancel)
            {
                return (MakeErr(Err.UserCancel));
            }

            if (Io == null)
            {
                return (MakeErr(Err.NoIo));
            }

            // The deadline is checked before reading, so bytes already waiting are not read after
            // it passes.
            if (RdTimer.IsExpired())
            {
                return (MakeErr(Err.RxTimeout));
            }

            int r;

            // Asking for only 2 - Length bytes keeps payload bytes out of the size field when both
            // arrive together.
            int n = RdState_WaitSize ? (2 - (int)RdStrm.Length) : (RdRest);
            if (n > RdBufSize)
            {
                n = RdBufSize;
            }

            r = Io.Read(RdBuf, 0, n);

            if (r <= 0)
            {
                return (r);
            }

            if (RdIsValid)
            {
                RdStrm.Write(RdBuf, 0, r);
            }

            if (RdState_WaitSize)
            {
                if (RdStrm.Length >= 2)
                {
                    // Big-endian: bytes 0x01 0x02 give 258 payload bytes; a size of 3000 is read
                    // in pieces of at most 1024.
                    byte[] buf = RdStrm.GetBuffer();
                    RdRest = buf[0];
                    RdRest <<= 8;
                    RdRest |= buf[1];
                    Log.Debug("rx pkt size:" + RdRest.ToString());
                    // A zero-size frame carries no symbol; it is dropped and the size phase starts
                    // over without restarting the timer.
                    if (RdRest == 0)
                    {
                        Log.Debug("zero size pkt received");
                        RdStrm.SetLength(0);
                    }
                    else
                    {
                        RdIsValid = (RdRest <= RdMaxPktSize);
                        RdState_WaitSize = false;
                        if (!RdIsValid)
                        {
                            Log.Debug("to big pkt detected");
                        }
                    }
                }
                r = Ret.None;
            }
            else
            {
                // When RdRest reaches 0, RdStrm holds the two size bytes and the payload, so
                // buf[2] is the symbol.
                RdRest -= r;

                if (RdRest <= 0)
                {
                    if (RdIsValid)
                    {
                        byte[] buf = RdStrm.GetBuffer();
                        r = buf[2];
                        if (r == 0)
                        {
                            r = MakeErr(Err.InvalidRxCtrlSym);
                        }
                    }
                    else
                    {
                        r = MakeErr(Err.RxPktToBig);
                    }
                }
                else
                {
                    r = Ret.None;
                }
            }

            return (r);
        }

        /// <summary>
        /// Waits for one packet of up to MaxPktSize bytes in strm: STX is answered with ACK and
        /// then ends with Ok, ETB ends with Ok unanswered, and EOT or any other symbol ends with an
        /// error.
        /// </summary>
        public int Receive_Init(MemoryStream strm, int timeout)
        {
            receive_init(strm, MaxPktSize, timeout);
            Proc = Proc_Receive;
            return Ret.None;
        }

        public void Receive_Restart()
        {
            receive_restart();
            Proc = Proc_Receive;
        }

        private int Proc_Receive(bool cancel)
        {
            int r = receive(cancel);
            if (r > 0)
            {
                switch (r)
                {
                    case (int)ECtrlSymbols.STX:
                        Log.Debug("pkt received, transmiting ack...");
                        transmit_simple_init(ECtrlSymbols.ACK);
                        Proc = Proc_Receive_TxAck;
                        r = Ret.None;
                        break;

                    case (int)ECtrlSymbols.EOT:
                        Log.Debug("EOT received");
                        r = MakeErr(Err.RxEot);
                        break;

                    case (int)ECtrlSymbols.ETB:
                        Log.Debug("status pkt received");
                        r = Ret.Ok;
                        break;

                    default:
                        Log.Debug(string.Format("unexpected '0x{0,2:X2}' pkt received", r));
                        r = MakeErr(Err.UnexpectedPkt);
                        break;
                }
            }

            if (r < 0)
            {
                Log.Debug("receive err:" + Ret.ToString(r));
            }

            return (r);
        }

        private int Proc_Receive_TxAck(bool cancel)
        {
            int r = transmit(cancel);
            if (r != Ret.None)
            {
                Log.Debug("transmit ack r:" + Ret.ToString(r));
            }
            return (r);
        }
    }
}
