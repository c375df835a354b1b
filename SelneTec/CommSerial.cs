/*
 * Opens a serial port from the pool settings "port" and "baud" with 8 data bits, no parity, one
 * stop bit, no handshake and DTR and RTS raised, then writes to it and reads from it without
 * waiting for data. An optional "check" setting names a modem line, cts, dsr or dcd, that must be
 * high before the link counts as open. CommState and Proc are shared between the polling thread
 * and the pin-change event: the event moves Opening to Opened and clears Proc, or moves Opened to
 * Error when the line drops.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace SelneTec
{
    internal class CommSerial : IComm, IDisposable
    {
        internal enum Err : uint
        {
            NoPortName = 0,
            NoBaudRate,
            InvalidBaudRate,
            InvalidCheckSignal,
            NotOpened,
            OpenError,
            UserCancel,
            WriteError,
            ReadError
        }

        private const string Param_Port = "port";
        private const string Param_Baud = "baud";
        private const string Param_Check = "check";
        private const string Param_Check_Cts = "cts";
        private const string Param_Check_Dsr = "dsr";
        private const string Param_Check_Dcd = "dcd";

        /// <summary>
        /// The line watched through "check", or 0 when none is set; 0 matches no SignalCheckDict
        /// entry, so pin events are ignored then.
        /// </summary>
        private SerialPinChange CheckSignal;

        private ECommState CommState;

        private Func<bool, int> Proc;

        /// <summary>
        /// Maps the "check" value to the pin event that reports that line; any other non-empty
        /// value fails Open.
        /// </summary>
        Dictionary<string, SerialPinChange> SignalCheckDict = new Dictionary<string, SerialPinChange>
        {
            {Param_Check_Cts, SerialPinChange.CtsChanged},
            {Param_Check_Dsr, SerialPinChange.DsrChanged},
            {Param_Check_Dcd, SerialPinChange.CDChanged}
        };

        private LogWrap Log = new LogWrap();
        private SerialPort ComPort = new SerialPort();

        public CommSerial(Loger log)
        {
            Log.Init(log, "serial");
        }

        private int MakeErr(Err err)
        {
            return Ret.MakeErr(PObj.CommSerial, (uint)err);
        }

        #region IComm Members

        public ECommState GetState()
        {
            return (CommState);
        }

        /// <summary>
        /// Returns Ok when the port opens and the checked line is already high, None when Processor
        /// must wait for it, or an error with CommState set to Error. With no check line
        /// GetSignalState(0) is false, so Open returns None and the first Processor call reports
        /// Ok.
        /// </summary>
        public int Open(StrValuePool cfg)
        {
            int r;

            if (!cfg.ContainsKey(Param_Port))
            {
                r = MakeErr(Err.NoPortName);
                goto not_ok;
            }
            ComPort.PortName = cfg[Param_Port];
            Log.Info("port name:" + ComPort.PortName);
            if (!cfg.ContainsKey(Param_Baud))
            {
                r = MakeErr(Err.NoBaudRate);
                goto not_ok;
            }
            int baud_rate;
            if (!Int32.TryParse(cfg[Param_Baud], out baud_rate))
            {
                r = MakeErr(Err.InvalidBaudRate);
                goto not_ok;
            }
            ComPort.BaudRate = baud_rate;
            Log.Info("port baud:" + ComPort.BaudRate.ToString());
            CheckSignal = 0;
            if (cfg.ContainsKey(Param_Check) && (cfg[Param_Check].Length != 0))
            {
                if (!SignalCheckDict.TryGetValue(cfg[Param_Check], out CheckSignal))
                {
                    r = MakeErr(Err.InvalidCheckSignal);
                    goto not_ok;
                }
                Log.Info("check signal:" + cfg[Param_Check]);
            }
            ComPort.DataBits = 8;
            ComPort.Parity = Parity.None;
            ComPort.StopBits = StopBits.One;
            ComPort.Handshake = Handshake.None;
            // Open adds these handlers and Close removes them, so each Open needs its Close.
            ComPort.ErrorReceived += evtErrorReceived;
            ComPort.PinChanged += evtPinChanged;

            try
            {
                ComPort.DtrEnable = true;
                ComPort.RtsEnable = true;
                ComPort.Open();
                Log.Info("port opened");
                if (GetSignalState(CheckSignal))
                {
                    Log.Info("link up");
                    CommState = ECommState.Opened;
                    r = Ret.Ok;
                }
                else
                {
                    Log.Info("waiting signal...");
                    Proc = Proc_Opening;
                    CommState = ECommState.Opening;
                    r = Ret.None;
                }
            }
            catch (Exception ex)
            {
                Log.Error("open exception: " + ex.ToString());
                r = MakeErr(Err.OpenError);
            }

        not_ok:
            if (r < 0)
            {
                CommState = ECommState.Error;
            }
            return (r);
        }

        /// <summary>
        /// Runs only while the line is awaited; the line going high is seen by evtPinChanged, which
        /// clears Proc so Processor returns Ok. Until then this returns None, or an error on
        /// cancel.
        /// </summary>
        public int Proc_Opening(bool cancel)
        {
            if (CheckSignal == 0)
            {
                CommState = ECommState.Opened;
                return Ret.Ok;
            }

            if (cancel)
            {
                CommState = ECommState.Error;
                return MakeErr(Err.UserCancel);
            }

            return Ret.None;
        }

        public int Close()
        {
            if (ComPort.IsOpen)
            {
                ComPort.DtrEnable = true;
                ComPort.RtsEnable = true;
                ComPort.Close();
            }
            ComPort.ErrorReceived -= evtErrorReceived;
            ComPort.PinChanged -= evtPinChanged;

            CommState = ECommState.Closed;
            Proc = null;

            return (Ret.Ok);
        }

        /// <summary>
        /// SerialPort.Write takes all bytes or throws, so the full count is reported and the
        /// caller's transmit completes in one call; an exception marks the link as Error.
        /// </summary>
        public int Write(byte[] buffer, int offset, int count)
        {
            try
            {
                ComPort.Write(buffer, offset, count);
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
        /// Never waits for data: asks for no more than BytesToRead and returns 0 when nothing is
        /// waiting.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                int n = ComPort.BytesToRead;
                if (n < count)
                {
                    count = n;
                }
                if (count > 0)
                {
                    ComPort.Read(buffer, offset, count);
                }
                return (count);
            }
            catch (Exception ex)
            {
                Log.Error("read exception: " + ex.ToString());
                CommState = ECommState.Error;
                return (MakeErr(Err.ReadError));
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Log.Dispose();
            ComPort.Close();
            ComPort.Dispose();
        }

        #endregion

        void evtErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            Log.Error("err evt: " + e.ToString());
        }

        /// <summary>
        /// Runs on the serial port's event thread. Events for other lines are ignored; in Opening a
        /// high line opens the link, in Opened a low line marks it Error, and other states ignore
        /// the change.
        /// </summary>
        void evtPinChanged(object sender, SerialPinChangedEventArgs e)
        {
            if ((CheckSignal == 0) || (e.EventType != CheckSignal))
                return;

            bool state = GetSignalState(e.EventType);

            if (CommState == ECommState.Opening)
            {
                if (state)
                {
                    Log.Info("link up");
                    CommState = ECommState.Opened;
                    Proc = null;
                }
                return;
            }

            if (CommState == ECommState.Opened)
            {
                if (!state)
                {
                    Log.Error("link down");
                    CommState = ECommState.Error;
                }
            }
        }

        /// <summary>
        /// Reads the live state of the line a pin event names; any other value, including 0, gives
        /// false.
        /// </summary>
        bool GetSignalState(SerialPinChange st)
        {
            switch (st)
            {
                case SerialPinChange.CtsChanged:
                    return ComPort.CtsHolding;
                case SerialPinChange.DsrChanged:
                    return ComPort.DsrHolding;
                case SerialPinChange.CDChanged:
                    return ComPort.CDHolding;
            }

            return false;
        }

        /// <summary>
        /// None keeps the step and any other result ends it; a null Proc, whether never set,
        /// finished or cleared by the event, reports Ok.
        /// </summary>
        public int Processor(bool cancel)
        {
            Func<bool, int> proc = Proc; // the pin change event may clear Proc meanwhile
            if (proc == null)
            {
                return Ret.Ok;
            }

            int r = proc(cancel);

            if (r != Ret.None)
            {
                Proc = null;
            }

            return (r);
        }

        /// <summary>
        /// Discards bytes the port has received but not yet read.
        /// </summary>
        public void ReadDrop()
        {
            ComPort.DiscardInBuffer();
        }
    }
}
