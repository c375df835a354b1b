/*
 * Runs a command-driven state machine that talks to a device over a Comm link and is exposed as a
 * COM object. Callers configure it through SetValue and GetValue, then issue Open, Start,
 * Continue, Cancel or Close through Exec, which passes the command to a worker thread. That thread
 * runs MainLoop, which keeps calling whichever Proc_* step is stored in Processor; each step polls
 * Io.Processor or waits for a command, then installs the next step. Exec and the worker share
 * NewCmd, CmdUserArg and CmdResult, coordinated by the WaitNewCmd and NewCmdExist events;
 * ExecuteEnd completes each command. A session number kept in a file while certain operations run
 * makes the next Ready entry run a forced-cancel sequence first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.IO;

namespace SelneTec
{
    /// <summary>
    /// COM-visible class with no generated class interface; SelneTecEvents is declared as its event
    /// source, and Exec, SetValue, GetValue and Dispose are the calls a client makes.
    /// </summary>
    [Guid("E28A3642-13CB-476b-AE40-B72A62704939")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(SelneTecEvents))]
    [ComVisible(true)]

    public class Ecr : SelneTecInterface, IDisposable
    {
        /// <summary>
        /// Local error codes, turned into the int results of this class by MakeErr together with
        /// PObj.Main; the state steps treat a result below zero as failure.
        /// </summary>
        private enum Err : uint
        {
            UnknownVar = 0,
            UnknownPool = 1,
            UnknownCmd = 2,
            UnexpectedCmd = 3,
            /// <summary>
            /// Returned while a previous command still holds the command gate, and by Exec for
            /// anything but Close during forced cancel.
            /// </summary>
            Busy = 4,
            InternalException = 5,
            InternalError = 6,
            InvalidValue = 7,
            InvalidOpType = 8,
            /// <summary>
            /// Reported when the result phase ends on EOT before any result packet was accepted.
            /// </summary>
            EotReceived = 9,
            UnexpectedRsp = 10,
            /// <summary>
            /// Reported when neither Continue nor Close arrives within Timeout_WaitContinue after
            /// the init response.
            /// </summary>
            WaitContinueTimeout = 11,
            InvalidRsp = 12,
        };

        /* = Session-data file format =
         * SessionNumber
        */

        private const string KkmVer = "2.0.1";
        /// <summary>
        /// Sent, together with KkmVer, as tags 62 and 63 in every start-operation packet.
        /// </summary>
        private const string KkmInfo = "IIW 2016";

        /// <summary>
        /// Prefixes that route a SetValue or GetValue name to a sub-pool; when SVPFuncs.GetPoolName
        /// yields a null pool, the name addresses this object's own variables instead.
        /// </summary>
        private const string PoolName_Log = "log";
        private const string PoolName_Comm = "comm";
        private const string PoolName_Req = "req";
        /// <summary>
        /// Handled only by GetValue; SetValue has no case for it, so a write falls through to
        /// UnknownPool.
        /// </summary>
        private const string PoolName_Rsp = "rsp";

        /// <summary>
        /// Names handled directly by SetValue and GetValue when no pool prefix is present.
        /// </summary>
        private const string VarName_SessionDataPath = "session_data_path";
        private const string VarName_Version = "version";
        private const string VarName_Name = "name";
        /// <summary>
        /// The timeout names are backed by the RxTimeout_ and Timeout_ fields, not by VarPool, so
        /// they are read and written as parsed ints.
        /// </summary>
        private const string VarName_InitTimeout = "t_init";
        private const string VarName_InitTimeout_Crb = "t_init_crb";
        private const string VarName_WaitContinue = "t_continue";
        private const string VarName_MakeTimeout = "t_make";
        private const string VarName_WaitAck = "t_ack";
        /// <summary>
        /// Writing this name looks the value up in ValidOperations and sets CurrentOperation; an
        /// unknown value clears both the variable and CurrentOperation.
        /// </summary>
        private const string VarName_Operation = "operation";

        #region ValidOperations

        /// <summary>
        /// Describes how one named operation is started: the control symbol that opens the
        /// exchange, the tag 03 value sent in the request and expected in results, and flags that
        /// shorten or extend the sequence.
        /// </summary>
        private class OperData
        {
            [Flags]
            public enum EFlags
            {
                None = 0,
                NeedForcedCancel = 1
                , NoSecondRsp = 2 // run_app
                , OnlyCtrl = 4 // return_to_amm
            };

            /// <summary>
            /// Passed to TransmitSimple_Init to open the exchange; DC2 entries also get the
            /// RxTimeout_InitOperation_DC2 wait for the init response, and every other symbol gets
            /// the DC4 wait.
            /// </summary>
            public readonly ECtrlSymbols CtrlSym;
            /// <summary>
            /// Empty for the SYN and CAN entries, and then result packets are not checked for tag
            /// 03.
            /// </summary>
            public readonly string Tag03;
            public readonly EFlags Flags;

            public OperData(ECtrlSymbols sym, string tag03, EFlags flags)
            {
                this.CtrlSym = sym;
                this.Tag03 = tag03;
                this.Flags = flags;
            }

            public bool CheckFlags(EFlags flags)
            {
                return (Flags & flags) == flags;
            }
        }

        /// <summary>
        /// Set only through SetValue of 'operation'; while null, Start fails with InvalidOpType in
        /// Proc_InitOperation_TxInitReq_Init.
        /// </summary>
        private OperData CurrentOperation = null;

        /// <summary>
        /// Maps the public operation names to their start data, using the default case-sensitive
        /// string comparer. Each _crb entry matches its plain counterpart in tag 03 and flags and
        /// differs only in using DC2 instead of DC4; the plain set also has entries with no _crb
        /// form.
        /// </summary>
        private Dictionary<string, OperData> ValidOperations = new Dictionary<string, OperData>()
        {
              {"cash_crb",          new OperData(ECtrlSymbols.DC2,"H",OperData.EFlags.NeedForcedCancel)}
            , {"deposit_crb",       new OperData(ECtrlSymbols.DC2,"D",OperData.EFlags.NeedForcedCancel)}
            , {"sale_crb",          new OperData(ECtrlSymbols.DC2,"S",OperData.EFlags.NeedForcedCancel)}
            , {"refund_crb",        new OperData(ECtrlSymbols.DC2,"R",OperData.EFlags.NeedForcedCancel)}
            , {"preauth_crb",       new OperData(ECtrlSymbols.DC2,"P",OperData.EFlags.NeedForcedCancel)}
            , {"cancel_acd_crb",    new OperData(ECtrlSymbols.DC2,"c",OperData.EFlags.NeedForcedCancel)}
            , {"completion_crb",    new OperData(ECtrlSymbols.DC2,"F",OperData.EFlags.NeedForcedCancel)}
            , {"completion_acd_crb",new OperData(ECtrlSymbols.DC2,"f",OperData.EFlags.NeedForcedCancel)}
            , {"balance_crb",       new OperData(ECtrlSymbols.DC2,"B",OperData.EFlags.None)}
            , {"verify_crb",        new OperData(ECtrlSymbols.DC2,"V",OperData.EFlags.None)}
            , {"pin_change_crb",    new OperData(ECtrlSymbols.DC2,"p",OperData.EFlags.None)}
            , {"set_pin_crb",       new OperData(ECtrlSymbols.DC2,"s",OperData.EFlags.None)}

            , {"cash",              new OperData(ECtrlSymbols.DC4,"H",OperData.EFlags.NeedForcedCancel)}
            , {"deposit",           new OperData(ECtrlSymbols.DC4,"D",OperData.EFlags.NeedForcedCancel)}
            , {"sale",              new OperData(ECtrlSymbols.DC4,"S",OperData.EFlags.NeedForcedCancel)}
            , {"refund",            new OperData(ECtrlSymbols.DC4,"R",OperData.EFlags.NeedForcedCancel)}
            , {"preauth",           new OperData(ECtrlSymbols.DC4,"P",OperData.EFlags.NeedForcedCancel)}
            , {"cancel",            new OperData(ECtrlSymbols.DC4,"C",OperData.EFlags.NeedForcedCancel)}
            , {"cancel_acd",        new OperData(ECtrlSymbols.DC4,"c",OperData.EFlags.NeedForcedCancel)}
            , {"completion",        new OperData(ECtrlSymbols.DC4,"F",OperData.EFlags.NeedForcedCancel)}
            , {"completion_acd",    new OperData(ECtrlSymbols.DC4,"f",OperData.EFlags.NeedForcedCancel)}
            , {"adjust",            new OperData(ECtrlSymbols.DC4,"A",OperData.EFlags.NeedForcedCancel)}
            , {"balance",           new OperData(ECtrlSymbols.DC4,"B",OperData.EFlags.None)}
            , {"verify",            new OperData(ECtrlSymbols.DC4,"V",OperData.EFlags.None)}
            , {"pin_change",        new OperData(ECtrlSymbols.DC4,"p",OperData.EFlags.None)}
            , {"set_pin",           new OperData(ECtrlSymbols.DC4,"s",OperData.EFlags.None)}
            , {"client_identify",   new OperData(ECtrlSymbols.DC4,"i",OperData.EFlags.None)}
            , {"service",           new OperData(ECtrlSymbols.DC4,"E",OperData.EFlags.None)}
            , {"close_day",         new OperData(ECtrlSymbols.DC4,"L",OperData.EFlags.None)}
            , {"receipt_copy",      new OperData(ECtrlSymbols.DC4,"Q",OperData.EFlags.None)}
            , {"report_copy",       new OperData(ECtrlSymbols.DC4,"q",OperData.EFlags.None)}
            , {"connection_check",  new OperData(ECtrlSymbols.DC4,"v",OperData.EFlags.None)}
            , {"key_dl",            new OperData(ECtrlSymbols.DC4,"K",OperData.EFlags.None)}
            , {"sw_dl",             new OperData(ECtrlSymbols.DC4,"N",OperData.EFlags.None)}
            , {"short_report",      new OperData(ECtrlSymbols.DC4,"X",OperData.EFlags.None)}
            , {"get_term_ids",      new OperData(ECtrlSymbols.DC4,"T",OperData.EFlags.None)}
            , {"reversal",          new OperData(ECtrlSymbols.DC4,"r",OperData.EFlags.None)}

            , {"run_app",           new OperData(ECtrlSymbols.SYN,String.Empty,OperData.EFlags.NoSecondRsp)}
            , {"return_to_amm",     new OperData(ECtrlSymbols.CAN,String.Empty,OperData.EFlags.OnlyCtrl)}

            , {"terminal_block",    new OperData(ECtrlSymbols.DC4,"O",OperData.EFlags.NoSecondRsp)}

            , {"read_uaid",         new OperData(ECtrlSymbols.DC4,"U",OperData.EFlags.None)}
        };

        #endregion

        #region consts

        /// <summary>
        /// Upper bound of each GetCmd poll, so a waiting step notices TerminateReq, link loss or
        /// the expired WaitContinue timer within about this delay.
        /// </summary>
        private const int Timeout_IdleWaitCmd = 200;
        private const int Timeout_ActiveWaitCmd = 10;

        #endregion

        /// <summary>
        /// The numeric values are the cmd argument of Exec; an int outside 0..4 is rejected as
        /// UnknownCmd.
        /// </summary>
        public enum ECmd
        {
            Open = 0
            , Start = 1
            , Continue = 2
            , Cancel = 3
            , Close = 4
        };

        /// <summary>
        /// Reset when the result phase starts; at EOT, zero means EotReceived and a positive count
        /// means success.
        /// </summary>
        private int ResultPktCnt; // result packets counter
        /// <summary>
        /// Concatenates the BinDATA value of each accepted result packet in arrival order; at EOT
        /// the joined string is written back into RspPkt as one BinDATA value.
        /// </summary>
        private string BinDataStr; // BINDATA pieces accumulator
        /// <summary>
        /// With any handler attached, Exec returns at once and the result comes here with the
        /// public state as an int and the caller's argument; with none, Exec blocks until the
        /// command ends. Raised on the worker thread.
        /// </summary>
        public event Action<int, int, object> onExecEnd;
        /// <summary>
        /// Raised on the worker thread with the new EPublicState as an int after every
        /// SetPublicState.
        /// </summary>
        public event Action<int> onStateChanged;
        /// <summary>
        /// Raised with the PosState and PosStateMsg fields of each intermediate status packet.
        /// </summary>
        public event Action<string, string> onPosStateChanged;

        /// <summary>
        /// Worker thread running MainLoop from construction until Dispose signals TerminateReq and
        /// joins it.
        /// </summary>
        private Thread MainTh;
        /// <summary>
        /// Default timeouts. SetValue can replace each one with any int that int.TryParse accepts,
        /// negative values included, and the value goes straight to Comm or ExpTimer.
        /// </summary>
        private int RxTimeout_WaitAck = 10 * 1000;
        private int RxTimeout_InitOperation_DC4 = 10 * 1000;
        private int RxTimeout_InitOperation_DC2 = 60 * 1000;
        private int Timeout_WaitContinue = 15 * 1000;
        private int RxTimeout_MakeOperation = 120 * 1000;

        /// <summary>
        /// Created on the worker thread in MainLoop, so it exists only after that thread starts;
        /// SetValue and GetValue reach it only when WaitNewCmd has been set, which MainLoop does
        /// after creating it.
        /// </summary>
        private Comm Io;
        /// <summary>
        /// Holds version, name, operation and session_data_path as strings.
        /// </summary>
        private StrValuePool VarPool;
        /// <summary>
        /// Shared by Comm and every Packet, and configurable through the 'log' pool.
        /// </summary>
        private Loger LogObject;
        /// <summary>
        /// Replaced in the constructor by a wrapper bound to LogObject under the name 'main'.
        /// </summary>
        private LogWrap Log = new LogWrap();
        /// <summary>
        /// Request fields filled by the caller through the 'req' pool; the start step adds tags 00,
        /// 62 and 63 before Make, and the init step sets tag 03.
        /// </summary>
        private Packet ReqPkt;
        /// <summary>
        /// Receives the init and result packets and is readable through the 'rsp' pool; a
        /// successful forced cancel copies its result here.
        /// </summary>
        private Packet RspPkt;
        /// <summary>
        /// Forced cancel uses its own pair of packets, so the caller's ReqPkt fields are left as
        /// they were.
        /// </summary>
        private Packet FcReqPkt;
        private Packet FcRspPkt;

        /// <summary>
        /// True while the link was reached through Ready and no Close or terminate has been taken;
        /// Proc_Close then reopens the link instead of going Idle.
        /// </summary>
        private bool AutoReconnect = false;

        // communication variables
        private EventWaitHandle CancelReq = new ManualResetEvent(false);
        /// <summary>
        /// Set only by Dispose; Idle ends the loop on it, and the Ready steps close the link first.
        /// </summary>
        private EventWaitHandle TerminateReq = new ManualResetEvent(false);
        /// <summary>
        /// Manual-reset command gate: set while the worker can take a command, reset by Exec when
        /// it hands one over, and set again by ExecuteEnd. SetValue and GetValue test it too, so
        /// they return Busy while a command runs.
        /// </summary>
        private EventWaitHandle WaitNewCmd = new ManualResetEvent(false);
        /// <summary>
        /// Auto-reset signal from Exec to GetCmd that NewCmd holds a fresh command; each Set
        /// releases one wait.
        /// </summary>
        private EventWaitHandle NewCmdExist = new AutoResetEvent(false);
        /// <summary>
        /// Written by Exec before NewCmdExist is set and read by GetCmd on the worker.
        /// </summary>
        private volatile ECmd NewCmd;
        /// <summary>
        /// Last command the worker took; the closing steps complete a command only when this is
        /// Close.
        /// </summary>
        private volatile ECmd LastCmd;
        /// <summary>
        /// Written by ExecuteEnd before the gate opens, and read by a synchronous Exec once
        /// WaitNewCmd is set again.
        /// </summary>
        private volatile int CmdResult = 0;
        /// <summary>
        /// Caller's argument from Exec, handed back through onExecEnd and then cleared by
        /// ExecuteEnd.
        /// </summary>
        private Object CmdUserArg = null;

        /// <summary>
        /// Declaration order fixes the ints sent through onStateChanged and onExecEnd: Idle is 0,
        /// Opening 1, and so on through Closing at 8.
        /// </summary>
        private enum EPublicState
        {
            Idle
            , Opening
            , Ready
            , WaitContinue
            , OperationInit
            , OperationStart
            , ForcedCancel
            , SendEot
            , Closing
        };
        /// <summary>
        /// Written by the worker through SetPublicState; Exec reads it under PublicStateLock to
        /// decide which commands are allowed.
        /// </summary>
        private EPublicState PublicState = EPublicState.Idle;
        private object PublicStateLock = new Object();

        /// <summary>
        /// Times the WaitContinue window and is restarted each time that window opens.
        /// </summary>
        private ExpTimer Tmr;
        /// <summary>
        /// Current step of the worker's state machine: each MainLoop pass calls it once, it assigns
        /// the next step, and null ends the loop.
        /// </summary>
        private Action<bool> Processor;
        /// <summary>
        /// Tag 00 of the init response. It is sent back in the start packet, required in each
        /// result packet, and stored in the session file for operations that need forced cancel.
        /// </summary>
        private string CurrentSessionNumber;

        #region public interface

        /// <summary>
        /// Starts the worker and waits up to one second for it to open the command gate; if the
        /// thread is slower the object is still returned, and early calls get Busy.
        /// </summary>
        public Ecr()
        {
            this.LogObject = new Loger();
            this.Log = new LogWrap();
            this.Log.Init(this.LogObject, "main");
            this.VarPool = new StrValuePool();
            // Reported by GetValue('version') from the executing assembly's version.
            this.VarPool.Add(VarName_Version, Assembly.GetExecutingAssembly().GetName().Version.ToString());
            this.VarPool.Add(VarName_Name, string.Empty);
            this.VarPool.Add(VarName_Operation, string.Empty);
            this.VarPool.Add(VarName_SessionDataPath, string.Empty);
            this.Tmr = new ExpTimer();
            this.MainTh = new Thread(MainLoop);
            this.MainTh.Start();
            this.WaitNewCmd.WaitOne(1000);
        }

        /// <summary>
        /// Wraps a local code with PObj.Main so that Ret can format and classify it.
        /// </summary>
        private int MakeErr(Ecr.Err err)
        {
            return Ret.MakeErr(PObj.Main, (uint)err);
        }

        /// <summary>
        /// Works only while no command holds the gate. Names without a pool prefix set this
        /// object's own variables or timeouts; prefixed names go to the log, comm or req pool.
        /// </summary>
        public int SetValue(string name, string value)
        {
            // A 1 ms wait serves as a near-immediate test of whether the gate is open.
            if (!WaitNewCmd.WaitOne(1))
                return MakeErr(Err.Busy);

            string pool_name, val_name;
            pool_name = SVPFuncs.GetPoolName(name, out val_name);
            if (pool_name == null)
            {
                switch (val_name)
                {
                    case VarName_SessionDataPath:
                    case VarName_Name:
                        return SVPFuncs.SetValue(this.VarPool, name, value);
                    case VarName_Operation:
                        // Example: 'sale' selects DC4 with tag 03 'S'; 'Sale' or an empty string
                        // is not a key, so CurrentOperation is cleared and InvalidOpType returned.
                        if (this.ValidOperations.ContainsKey(value))
                        {
                            this.CurrentOperation = this.ValidOperations[value];
                            return SVPFuncs.SetValue(this.VarPool, name, value);
                        }

                        this.CurrentOperation = null;
                        SVPFuncs.SetValue(this.VarPool, name, string.Empty);
                        return MakeErr(Err.InvalidOpType);
                    case VarName_InitTimeout:
                        if (int.TryParse(value, out this.RxTimeout_InitOperation_DC4))
                            return Ret.Ok;
                        return MakeErr(Err.InvalidValue);
                    case VarName_InitTimeout_Crb:
                        if (int.TryParse(value, out this.RxTimeout_InitOperation_DC2))
                            return Ret.Ok;
                        return MakeErr(Err.InvalidValue);
                    case VarName_WaitContinue:
                        if (int.TryParse(value, out this.Timeout_WaitContinue))
                            return Ret.Ok;
                        return MakeErr(Err.InvalidValue);
                    case VarName_MakeTimeout:
                        if (int.TryParse(value, out this.RxTimeout_MakeOperation))
                            return Ret.Ok;
                        return MakeErr(Err.InvalidValue);
                    case VarName_WaitAck:
                        if (int.TryParse(value, out this.RxTimeout_WaitAck))
                            return Ret.Ok;
                        return MakeErr(Err.InvalidValue);
                    // The bare name 'req' clears the request packet, whatever value is passed.
                    case PoolName_Req:
                        this.ReqPkt.Clear(true, true);
                        return Ret.Ok;
                    default:
                        return MakeErr(Err.UnknownVar);
                }
            }
            else
                switch (pool_name)
                {
                    // The rest of a prefixed name is passed on unchanged, and that pool's own
                    // return code is returned.
                    case PoolName_Log:
                        return this.LogObject.SetValue(val_name, value);
                    case PoolName_Comm:
                        return this.Io.SetValue(val_name, value);
                    case PoolName_Req:
                        return this.ReqPkt.SetByName(val_name, value);
                    default:
                        return MakeErr(Err.UnknownPool);
                }
        }

        /// <summary>
        /// value stays empty on Busy. For local timeouts the return is the length of the text; for
        /// example t_make at its default gives '120000' and returns 6. Otherwise the return comes
        /// from VarPool, the log, the link or the packets.
        /// </summary>
        public int GetValue(string name, out string value)
        {
            value = string.Empty;
            if (!WaitNewCmd.WaitOne(1))
                return MakeErr(Err.Busy);

            string pool_name, val_name;
            pool_name = SVPFuncs.GetPoolName(name, out val_name);
            if (pool_name == null)
            {
                switch (val_name)
                {
                    case VarName_InitTimeout:
                        value = this.RxTimeout_InitOperation_DC4.ToString();
                        return value.Length;
                    case VarName_InitTimeout_Crb:
                        value = this.RxTimeout_InitOperation_DC2.ToString();
                        return value.Length;
                    case VarName_WaitContinue:
                        value = this.Timeout_WaitContinue.ToString();
                        return value.Length;
                    case VarName_MakeTimeout:
                        value = this.RxTimeout_MakeOperation.ToString();
                        return value.Length;
                    case VarName_WaitAck:
                        value = this.RxTimeout_WaitAck.ToString();
                        return value.Length;
                    default:
                        // All other unprefixed names, including version, name and operation, are
                        // looked up in VarPool by the full name.
                        return SVPFuncs.GetValue(this.VarPool, name, out value);
                }
            }
            else
                switch (pool_name)
                {
                    case PoolName_Log:
                        return this.LogObject.GetValue(val_name, out value);
                    case PoolName_Comm:
                        return this.Io.GetValue(val_name, out value);
                    case PoolName_Req:
                        return this.ReqPkt.GetByName(val_name, out value);
                    // Reads the latest response or forced-cancel result that RspPkt holds.
                    case PoolName_Rsp:
                        return this.RspPkt.GetByName(val_name, out value);
                    default:
                        return MakeErr(Err.UnknownPool);
                }
        }

        private EPublicState GetPublicState()
        {
            EPublicState state;
            lock (this.PublicStateLock)
                state = this.PublicState;
            return state;
        }

        /// <summary>
        /// The state is written under the lock, and onStateChanged is raised after the lock is
        /// released, with the state read again through GetPublicState.
        /// </summary>
        private void SetPublicState(EPublicState state)
        {
            lock (this.PublicStateLock)
                this.PublicState = state;
            this.Log.Debug("new state: " + state.ToString());
            if (this.onStateChanged != null)
                this.onStateChanged((int)GetPublicState());
        }

        /// <summary>
        /// Logs and forwards one status report; nothing is stored.
        /// </summary>
        private void SetPosPublicState(string state, string state_msg)
        {
            this.Log.Debug("new pos state:'" + state + "', msg:'" + state_msg + "'");
            if (this.onPosStateChanged != null)
                this.onPosStateChanged(state, state_msg);
        }

        /// <summary>
        /// Checks cmd against the current public state, then hands it to the worker through the
        /// gate. Cancel only sets CancelReq and returns None without using the gate. An accepted
        /// command returns None when onExecEnd is attached; otherwise Exec returns the final
        /// result.
        /// </summary>
        public int Exec(int cmd, Object user_arg)
        {
            int ret;

            try
            {
                // Casting any int to ECmd succeeds, so the value is checked against the defined
                // members; 7, for example, is not found and yields UnknownCmd.
                if (Array.IndexOf(Enum.GetValues(typeof(ECmd)), (ECmd)cmd) < 0)
                {
                    ret = MakeErr(Err.UnknownCmd);
                    goto lbl_ret;
                }
                else if (cmd == (int)ECmd.Cancel)
                {
                    // The worker passes CancelReq to each step; Proc_Open_Init and the Start
                    // branch of Proc_Ready reset it.
                    this.CancelReq.Set();
                    ret = Ret.None;
                    goto lbl_ret;
                }

                EPublicState public_state = GetPublicState();

                switch (public_state)
                {
                    case EPublicState.Idle:
                        switch ((ECmd)cmd)
                        {
                            case ECmd.Open:
                                break;
                            case ECmd.Close: // for already closed Io
                                ret = Ret.Ok;
                                goto lbl_ret;
                            default:
                                ret = MakeErr(Err.UnexpectedCmd);
                                goto lbl_ret;
                        }
                        break;
                    // A repeated Open while opening returns None without queueing anything; Close
                    // falls through to the Ready rules, which accept it.
                    case EPublicState.Opening:
                        switch ((ECmd)cmd)
                        {
                            case ECmd.Close:
                                break;
                            case ECmd.Open:
                                ret = Ret.None;
                                goto lbl_ret;
                            default:
                                ret = MakeErr(Err.UnexpectedCmd);
                                goto lbl_ret;
                        }
                        goto case EPublicState.Ready;
                    case EPublicState.Ready:
                        switch ((ECmd)cmd)
                        {
                            case ECmd.Start:
                            case ECmd.Close:
                                break;
                            default:
                                ret = MakeErr(Err.UnexpectedCmd);
                                goto lbl_ret;
                        }
                        break;
                    // While the init response is held, only Continue or Close is taken.
                    case EPublicState.WaitContinue:
                        if (cmd != (int)ECmd.Continue && cmd != (int)ECmd.Close)
                        {
                            ret = MakeErr(Err.UnexpectedCmd);
                            goto lbl_ret;
                        }
                        break;
                    // During an operation, Cancel (handled above) is the only way to act.
                    case EPublicState.OperationInit:
                    case EPublicState.OperationStart:
                        ret = MakeErr(Err.UnexpectedCmd);
                        goto lbl_ret;
                    // Forced cancel rejects everything but Close with Busy.
                    case EPublicState.ForcedCancel:
                        if (cmd != (int)ECmd.Close)
                        {
                            ret = MakeErr(Err.Busy);
                            goto lbl_ret;
                        }
                        break;
                    // SendEot and Closing reach this branch and report InternalError.
                    default:
                        ret = MakeErr(Err.InternalError);
                        goto lbl_ret;
                }

                // The lock makes testing and resetting the gate one step between concurrent Exec
                // calls, so only one of them claims it.
                lock (this.WaitNewCmd)
                {
                    if (!WaitNewCmd.WaitOne(1))
                    {
                        ret = MakeErr(Err.Busy);
                        goto lbl_ret;
                    }

                    this.WaitNewCmd.Reset();
                }
                // The argument and command are stored before NewCmdExist is set, so the worker
                // finds them when it wakes.
                this.CmdUserArg = user_arg;
                this.NewCmd = (ECmd)cmd;
                this.NewCmdExist.Set();

                ret = Ret.None;
                if (this.onExecEnd == null)
                {
                    // synchronous execute
                    this.WaitNewCmd.WaitOne();
                    // ExecuteEnd writes CmdResult before it sets WaitNewCmd, so this read gets the
                    // final result.
                    ret = this.CmdResult;
                }
            }
            catch (Exception ex)
            {
                // Any exception during checking or handover is logged and reported as
                // InternalException.
                this.Log.Error("internal exception: " + ex.ToString());
                ret = MakeErr(Err.InternalException);
            }

            return ret;
        // The early exits jump here with ret already set.
        lbl_ret:
            return ret;
        }

        /// <summary>
        /// Cancel is set together with terminate so that a running step is told to stop. Join then
        /// waits until the worker reaches Idle and ends the loop; from Ready it closes the link on
        /// the way. The timer and logs are released only after the thread has finished.
        /// </summary>
        public void Dispose()
        {
            this.CancelReq.Set();
            this.TerminateReq.Set();
            this.MainTh.Join();
            this.Tmr.Dispose();
            this.Log.Dispose();
            this.LogObject.Dispose();
        }

        /// <summary>
        /// Order matters: the result is stored and the caller's argument taken before the gate
        /// opens, so a synchronous Exec woken here reads the right CmdResult, and a new Exec cannot
        /// replace CmdUserArg before it is captured. The handler then runs on the worker thread.
        /// </summary>
        private void ExecuteEnd(int result)
        {
            this.Log.Debug("ExecEnd r: " + Ret.ToString(result));
            this.CmdResult = result;
            Object user_obj = this.CmdUserArg;
            this.CmdUserArg = null;
            this.EnableNewCmd();
            if (this.onExecEnd != null)
                this.onExecEnd(result, (int)this.PublicState, user_obj);
        }

        /// <summary>
        /// Waits up to timeout for a handed-over command and records it in LastCmd. On timeout cmd
        /// is Cancel and false is returned; callers return at once on false.
        /// </summary>
        private bool GetCmd(int timeout, out ECmd cmd)
        {
            cmd = ECmd.Cancel;
            if (!this.NewCmdExist.WaitOne(timeout))
                return false;

            this.LastCmd = this.NewCmd;
            cmd = this.NewCmd;
            return true;
        }

        private void EnableNewCmd()
        {
            this.WaitNewCmd.Set();
        }

        /// <summary>
        /// session_data_path is used when SVPFuncs.GetValue returns a positive count. Otherwise the
        /// file is name + '_s_data.dat' beside the executing assembly, with 'ecr' as the fallback
        /// name; for example, name 'pos1' gives '&lt;assembly dir&gt;\pos1_s_data.dat'.
        /// </summary>
        protected string GetSessionDataPath()
        {
            string path = string.Empty;
            string name = string.Empty;

            if (SVPFuncs.GetValue(this.VarPool, VarName_Name, out name) <= 0)
                name = "ecr";

            if (SVPFuncs.GetValue(this.VarPool, VarName_SessionDataPath, out path) <= 0)
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + name + "_s_data.dat";
            return path;
        }

        /// <summary>
        /// Returns the first line of the session file, or empty when the file is missing, empty or
        /// unreadable; a non-empty result makes Proc_Ready_Init start forced cancel.
        /// </summary>
        protected string ReadSessionNumber()
        {
            string ret = string.Empty;
            try
            {
                if (File.Exists(GetSessionDataPath()))
                {
                    using (FileStream fs = new FileStream(GetSessionDataPath(), FileMode.Open))
                    {
                        // The file is read as ASCII, matching WriteSessionNumber.
                        using (StreamReader sw = new StreamReader(fs, System.Text.Encoding.ASCII))
                            ret = sw.ReadLine();
                    }
                }
                else
                    this.Log.Warning("no 'session id' file");
            }
            catch (Exception ex)
            {
                this.Log.Error("read 'session id' exception");
                this.Log.Error(ex.ToString());
            }

            // ReadLine returns null on an empty file, and that is mapped to an empty string.
            if (ret != null)
                return ret;

            return string.Empty;
        }

        /// <summary>
        /// FileMode.Create truncates the file and writes the number with no line ending; writing
        /// string.Empty marks the operation as finished, because ReadSessionNumber then returns
        /// empty. Errors are only logged, never returned.
        /// </summary>
        protected void WriteSessionNumber(string session_number)
        {
            try
            {
                using (FileStream fs = new FileStream(GetSessionDataPath(), FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.ASCII))
                    {
                        sw.Write(session_number);
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log.Error("write 'session id' exception");
                this.Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Creates the Comm and packet objects on this thread, opens the command gate, then runs
        /// steps until one sets Processor to null. The objects are disposed on exit, whatever the
        /// cause.
        /// </summary>
        private void MainLoop()
        {
            this.Io = new Comm(this.LogObject);
            this.ReqPkt = new Packet(this.LogObject);
            this.RspPkt = new Packet(this.LogObject);
            this.FcReqPkt = new Packet(this.LogObject);
            this.FcRspPkt = new Packet(this.LogObject);

            try
            {
                EnableNewCmd();
                this.Processor = (cancel => this.Proc_Idle_Init(cancel));
                while (this.Processor != null)
                    this.Processor(this.CancelReq.WaitOne(0));
            }
            catch (ThreadInterruptedException)
            {
                this.Log.Error("interrupt exception");
            }
            catch (Exception ex)
            {
                this.Log.Error("main loop exception: " + ex.ToString());
            }
            finally
            {
                this.Io.Dispose();
                this.ReqPkt.Dispose();
                this.RspPkt.Dispose();
                this.FcReqPkt.Dispose();
                this.FcRspPkt.Dispose();
            }
            this.Log.Info("main loop ended");

        } // MainLoop

        /// <summary>
        /// Handles an intermediate status packet: reports its two fields, clears the packet and
        /// restarts reception, so the calling receive step keeps waiting for the real response.
        /// </summary>
        private void PosStatePktProcessor(Packet pkt)
        {
            string pos_state, pos_state_msg;
            pkt.GetByTag("PosState", out pos_state);
            pkt.GetByTag("PosStateMsg", out pos_state_msg);
            this.SetPosPublicState(pos_state, pos_state_msg);
            pkt.Clear(true, true);
            this.Io.Receive_Restart();
        }

        /// <summary>
        /// Reports Idle once, then moves to the polling step.
        /// </summary>
        private void Proc_Idle_Init(bool unused)
        {
            this.SetPublicState(EPublicState.Idle);
            this.Processor = (cancel => Proc_Idle(cancel));
        }

        /// <summary>
        /// Ends the loop on terminate. Otherwise only Open moves on, and any other command that
        /// reaches the worker is completed with UnexpectedCmd.
        /// </summary>
        private void Proc_Idle(bool unused)
        {
            if (this.TerminateReq.WaitOne(0))
            {
                this.Processor = null;
                return;
            }

            ECmd cmd;
            if (!GetCmd(Timeout_IdleWaitCmd, out cmd))
                return;

            switch (cmd)
            {
                case ECmd.Open:
                    this.Processor = (cancel => Proc_Open_Init(cancel));
                    break;
                default:
                    ExecuteEnd(MakeErr(Err.UnexpectedCmd));
                    break;
            }
        } // Proc_Idle

        /// <summary>
        /// AutoReconnect is cleared so that a failed open ends in Idle instead of retrying, and a
        /// stale Cancel is cleared before the link starts opening.
        /// </summary>
        private void Proc_Open_Init(bool unused)
        {
            this.AutoReconnect = false;
            this.SetPublicState(EPublicState.Opening);
            this.CancelReq.Reset();
            int ret = this.Io.Open_Init();
            if (ret < 0)
            {
                this.Log.Debug("Io.Open_Init r: " + Ret.ToString(ret));
                ExecuteEnd(ret);
                this.Processor = (cancel => Proc_Idle_Init(cancel));
            }
            else
                this.Processor = (cancel => Proc_Open(cancel));
        }

        /// <summary>
        /// Completes the Open command with the link's result. A failure still passes through the
        /// close steps, where LastCmd is Open, so no second result is reported.
        /// </summary>
        private void Proc_Open(bool cancel)
        {
            int ret = this.Io.Processor(cancel);
            if (ret != Ret.None)
            {
                this.Log.Debug("Io.Open r: " + Ret.ToString(ret));
                ExecuteEnd(ret);
                if (ret < 0)
                    this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                else
                    this.Processor = (cancel_param => Proc_Ready_Init(cancel_param));
                return;
            }
        } // Proc_Open

        /// <summary>
        /// Entered after Open and after every operation ends. AutoReconnect is set so that link
        /// loss from here reopens the link; a recorded session number then diverts to forced cancel
        /// instead of Ready.
        /// </summary>
        void Proc_Ready_Init(bool cancel)
        {
            this.AutoReconnect = true;

            if (this.TerminateReq.WaitOne(0)) // terminate
            {
                this.AutoReconnect = false;
                this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                return;
            }

            // check io
            if (this.Io.GetState() != ECommState.Opened)
            {
                this.Log.Debug("link down, closing...");
                this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                return;
            }

            // check session file
            string sess_num = ReadSessionNumber();
            // Empty means no operation was left unfinished.
            if (sess_num == string.Empty)
            { // normal operation
                SetPublicState(EPublicState.Ready);
                this.Processor = (cancel_param => Proc_Ready(cancel_param));
            }
            else
            { // exception: unfinished operation in last session
                this.Processor = (cancel_param => Proc_ForcedCancel_Init(cancel_param));
            }
        }
        /// <summary>
        /// Takes Close or Start, checking for terminate and link loss before each poll.
        /// </summary>
        void Proc_Ready(bool cancel)
        {
            if (this.TerminateReq.WaitOne(0)) // terminate
            {
                this.AutoReconnect = false;
                this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                return;
            }

            // check io
            if (this.Io.GetState() != ECommState.Opened)
            {
                this.Log.Debug("link down, closing...");
                this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                return;
            }

            // wait new cmd
            ECmd cmd;
            if (!GetCmd(Timeout_IdleWaitCmd, out cmd))
                return;

            switch (cmd)
            {
                case ECmd.Close:
                    this.Log.Debug("close cmd received");
                    this.AutoReconnect = false;
                    this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                    break;
                case ECmd.Start:
                    this.Log.Debug("start cmd received");
                    // Clears any Cancel issued while Ready, so it does not abort the new operation
                    // at once.
                    this.CancelReq.Reset();
                    this.Processor = (cancel_param => Proc_InitOperation_TxInitReq_Init(cancel_param));
                    break;
                default:
                    ExecuteEnd(MakeErr(Err.UnexpectedCmd));
                    break;
            }
        }

        /// <summary>
        /// Puts the operation's tag 03 into the request and starts sending its control symbol, with
        /// replies read into RspPkt. OnlyCtrl operations pass 0 as the ack timeout.
        /// </summary>
        void Proc_InitOperation_TxInitReq_Init(bool cancel)
        {
            this.SetPublicState(EPublicState.OperationInit);

            int ret;
            if (this.CurrentOperation == null)
            {
                this.Log.Debug("TxInitReq, invalid operation type");
                ret = MakeErr(Err.InvalidOpType);
            }
            else
            {
                this.Log.Debug("TxInitReq, ctrl char:'{0}', Tag03:'{1}'", this.CurrentOperation.CtrlSym.ToString(), this.CurrentOperation.Tag03);
                this.ReqPkt.SetByTag("03", this.CurrentOperation.Tag03);
                this.Io.ReadDrop();
                ret = this.Io.TransmitSimple_Init(CurrentOperation.CtrlSym, this.RspPkt.GetStream(), CurrentOperation.CheckFlags(OperData.EFlags.OnlyCtrl) ? 0 : this.RxTimeout_WaitAck);
                this.Log.Debug("TxInitReq, Io.TransmitSimple_Init r: " + Ret.ToString(ret));
            }

            // A failure to start sending returns straight to Ready setup, skipping the EOT step
            // that later failures use.
            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_Ready_Init(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_InitOperation_TxInitReq(cancel_param));
        }

        /// <summary>
        /// Once the control symbol has gone out, OnlyCtrl operations complete with Ok. The rest
        /// start receiving the init response, using the DC2 timeout for DC2 operations and the DC4
        /// timeout for all others, SYN included.
        /// </summary>
        void Proc_InitOperation_TxInitReq(bool cancel)
        {
            int ret = this.Io.Processor(cancel);
            if (ret == Ret.None)
                return;
            this.Log.Debug("TxInitReq, Io.Processor r: " + Ret.ToString(ret));

            if (ret > 0)
            {
                if (CurrentOperation.CheckFlags(OperData.EFlags.OnlyCtrl))
                {
                    ExecuteEnd(Ret.Ok);
                    this.Processor = (cancel_param => Proc_Ready_Init(cancel_param));
                    return;
                }

                ret = this.Io.Receive_Init(RspPkt.GetStream(), (CurrentOperation.CtrlSym == ECtrlSymbols.DC2)? RxTimeout_InitOperation_DC2: RxTimeout_InitOperation_DC4);
                this.Log.Debug("WaitInitRsp, Io.Receive_Init r: " + Ret.ToString(ret));
            }

            // From here on, failures send EOT before returning to Ready setup.
            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_InitOperation_WaitInitRsp(cancel_param));
        }

        /// <summary>
        /// Accepts only a Resp packet with a non-empty tag 00 and tag 03 equal to '?'. A PosState
        /// packet is reported and reception continues. Success moves to WaitContinue, which
        /// completes the Start command.
        /// </summary>
        void Proc_InitOperation_WaitInitRsp(bool cancel)
        {
            int ret = this.Io.Processor(cancel);
            if (ret == Ret.None)
                return;
            this.Log.Debug("Io.Processor r: " + Ret.ToString(ret));

            if (ret >= 0)
            {
                ret = this.RspPkt.Parse(true);
                this.Log.Debug("RspPkt.Parse r: " + Ret.ToString(ret));
                if (ret >= 0)
                {
                    if (ret == (int)Packet.EPktCode.PosState)
                    {
                        PosStatePktProcessor(this.RspPkt);
                        ret = Ret.None;
                    }
                    else if (ret != (int)Packet.EPktCode.Resp)
                        ret = MakeErr(Err.InvalidRsp);
                    else
                    {
                        // The terminal's session number for this operation is kept for the start
                        // packet and for checking results.
                        this.RspPkt.GetByTag("00", out CurrentSessionNumber);
                        if (CurrentSessionNumber == string.Empty)
                        {
                            this.Log.Debug("invalid rsp tag 00:''");
                            ret = MakeErr(Err.InvalidRsp);
                        }
                        else
                        {
                            string tag03;
                            this.RspPkt.GetByTag("03", out tag03);
                            if (tag03 != "?") // csp-driver
                            {
                                this.Log.Debug("invalid rsp tag 03:'{0}'", tag03);
                                // A wrong tag 03 still stores the session number, so the next
                                // Ready entry runs forced cancel for it.
                                WriteSessionNumber(CurrentSessionNumber);
                                ret = MakeErr(Err.InvalidRsp);
                            }
                            else
                            {
                                this.Processor = (cancel_param => Proc_WaitContinue_Init(cancel_param));
                                ret = Ret.Ok;
                            }
                        }
                    }
                }
            }

            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }
        }

        /// <summary>
        /// Completes Start with Ok and opens a window of Timeout_WaitContinue for Continue or
        /// Close. The gate is open meanwhile, so the caller can read the init response through the
        /// 'rsp' pool.
        /// </summary>
        void Proc_WaitContinue_Init(bool cancel)
        {
            this.SetPublicState(EPublicState.WaitContinue);
            ExecuteEnd(Ret.Ok);
            this.Tmr.Restart(this.Timeout_WaitContinue);
            this.Processor = (cancel_param => Proc_WaitContinue(cancel_param));
        }

        /// <summary>
        /// The timer is checked before each command poll. An expiry is reported through ExecuteEnd
        /// even though no command is outstanding, so only onExecEnd sees it.
        /// </summary>
        void Proc_WaitContinue(bool cancel)
        {
            if (this.Tmr.IsExpired())
            {
                ExecuteEnd(MakeErr(Err.WaitContinueTimeout));
                this.Log.Debug("WaitContinue timeout");
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }

            ECmd cmd;
            if (!GetCmd(Timeout_IdleWaitCmd, out cmd))
                return;

            switch (cmd)
            {
                case ECmd.Close:
                    this.Log.Debug("close cmd received");
                    // Close sends EOT before closing; LastCmd is Close, so the close completes
                    // this command.
                    this.AutoReconnect = false;
                    this.Processor = (cancel_param => Proc_SendEotAndClose_Init(cancel_param));
                    break;
                case ECmd.Continue:
                    this.Log.Debug("continue cmd received");
                    // Continue stays open until the result phase ends.
                    this.Processor = (cancel_param => Proc_OperationStart_Init(cancel_param));
                    break;
                default:
                    ExecuteEnd(MakeErr(Err.UnexpectedCmd));
                    break;
            }
        }

        private void Proc_OperationStart_Init(bool cancel)
        {
            this.SetPublicState(EPublicState.OperationStart);

            this.Processor = (cancel_param => Proc_OperationStart(cancel_param));
        } // Proc_OperationStart_Init

        /// <summary>
        /// Adds the session number and the fixed 62 and 63 values to the caller's request fields,
        /// builds the packet and starts sending it with the ack timeout.
        /// </summary>
        private void Proc_OperationStart(bool cancel)
        {
            this.ReqPkt.SetByTag("00", this.CurrentSessionNumber);
            this.ReqPkt.SetByTag("62", KkmVer);
            this.ReqPkt.SetByTag("63", KkmInfo);

            this.ReqPkt.Make(true);
            int ret = this.Io.Transmit_Init(this.ReqPkt.GetStream(), this.RxTimeout_WaitAck);
            this.Log.Debug("init tx 'StartOperPkt' r: " + Ret.ToString(ret));
            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_Tx_StartOperPkt(cancel_param));
        } // Proc_OperationStart

        private void Proc_Tx_StartOperPkt(bool cancel)
        {
            int ret = this.Io.Processor(cancel);
            if (ret == Ret.None)
                return;
            this.Log.Debug("tx 'StartOperPkt' r: " + Ret.ToString(ret));
            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }

            if (CurrentOperation.CheckFlags(OperData.EFlags.NoSecondRsp))
            {
                ExecuteEnd(Ret.Ok);
                this.Processor = (cancel_param => Proc_Ready_Init(cancel_param));
                return;
            }

            if (CurrentOperation.CheckFlags(OperData.EFlags.NeedForcedCancel))
                WriteSessionNumber(CurrentSessionNumber);
            ret = this.Io.Receive_Init(this.RspPkt.GetStream(), this.RxTimeout_MakeOperation);
            this.Log.Debug("init rx 'ResultOperPkt' r: " + Ret.ToString(ret));
            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_Rx_ResultOperPkt(cancel_param));
            // Counters reset for this operation's result phase.
            this.ResultPktCnt = 0;
            this.BinDataStr = string.Empty;
        } // Proc_Tx_StartOperPkt

        /// <summary>
        /// Collects result packets until EOT. Each Resp must carry the current session number and,
        /// when the operation has one, its tag 03. Each accepted packet raises ResultPktCnt,
        /// appends its BinDATA and restarts reception.
        /// </summary>
        private void Proc_Rx_ResultOperPkt(bool cancel)
        {
            int ret = this.Io.Processor(cancel);
            if (ret == Ret.None)
                return;
            this.Log.Debug("rx 'ResultOperPkt' r: " + Ret.ToString(ret));

            // The link reports EOT as its own RxEot error code, compared here before the generic
            // sign checks.
            if (ret == this.Io.MakeErr(Comm.Err.RxEot))
            {
                this.Log.Debug("EOT received");
                // Any EOT clears the session file, even one that arrives before any result packet.
                WriteSessionNumber(string.Empty);
                // Example: two result packets with BinDATA 'AB' and 'CD' followed by EOT leave
                // 'ABCD' in RspPkt and end with Ok; EOT with no accepted packet ends with
                // EotReceived.
                if (this.ResultPktCnt > 0)
                {
                    if (this.BinDataStr != string.Empty)
                        this.RspPkt.SetByName("BinDATA", this.BinDataStr);
                    ret = Ret.Ok;
                }
                else
                    ret = MakeErr(Err.EotReceived);
            }
            else if (ret >= 0)
            {
                ret = this.RspPkt.Parse(true);
                this.Log.Debug("RspPkt.Parse r: " + Ret.ToString(ret));

                if (ret >= 0)
                {
                    if (ret == (int)Packet.EPktCode.PosState)
                    {
                        PosStatePktProcessor(this.RspPkt);
                        ret = Ret.None;
                    }
                    else if (ret != (int)Packet.EPktCode.Resp)
                        ret = MakeErr(Err.InvalidRsp);
                    else
                    {
                        string value;
                        this.RspPkt.GetByTag("00", out value);
                        // A packet for another session fails the operation.
                        if (value != this.CurrentSessionNumber)
                        {
                            this.Log.Debug("invalid rsp tag 00:'{0}'", value);
                            ret = MakeErr(Err.InvalidRsp);
                        }
                        else
                        {
                            if (this.CurrentOperation.Tag03 != string.Empty)
                            {
                                this.RspPkt.GetByTag("03", out value);
                                if (value != this.CurrentOperation.Tag03)
                                {
                                    this.Log.Debug("invalid rsp tag 03:'{0}'", value);
                                    // A mismatched tag 03 keeps the session recorded for forced
                                    // cancel.
                                    WriteSessionNumber(CurrentSessionNumber);
                                    ret = MakeErr(Err.InvalidRsp);
                                    goto lbl_result;
                                }
                            }

                            if (this.RspPkt.GetByName("BinDATA", out value) > 0)
                                this.BinDataStr += value;

                            this.ResultPktCnt++;
                            // Reception restarts for a further result packet, each with the full
                            // make timeout.
                            ret = this.Io.Receive_Init(this.RspPkt.GetStream(), this.RxTimeout_MakeOperation);
                            this.Log.Debug("init next rx 'ResultOperPkt' r: " + Ret.ToString(ret));
                        }
                    }
                }
            }

        // A negative code fails the operation. A positive one completes it with Ok, clears the
        // session file and sends EOT. Any other value, such as None after a status packet, keeps
        // this step polling.
        lbl_result:
            if (ret < 0)
            {
                ExecuteEnd(ret);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }
            else if (ret > 0)
            {
                ExecuteEnd(Ret.Ok);
                WriteSessionNumber(string.Empty);
                this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
                return;
            }
        } // Proc_Rx_ResultOperPkt

        /// <summary>
        /// Runs on entry: reports ForcedCancel and gives a Close command one poll in which to abort
        /// recovery. It then starts sending DC4, with replies read into RspPkt.
        /// </summary>
        private void Proc_ForcedCancel_Init(bool cancel)
        {
            SetPublicState(EPublicState.ForcedCancel);

            // Wait close command
            ECmd cmd;
            if (GetCmd(Timeout_IdleWaitCmd, out cmd))
            {
                if (cmd == ECmd.Close)
                {
                    this.Log.Debug("close cmd received");
                    this.AutoReconnect = false;
                    this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                    return;
                }
                else
                {
                    // Any other command is rejected, and recovery continues.
                    ExecuteEnd(MakeErr(Err.UnexpectedCmd));
                }
            }

            // Send 'DC4' for forced cancel
            int ret = this.Io.TransmitSimple_Init(ECtrlSymbols.DC4, RspPkt.GetStream(), this.RxTimeout_WaitAck);
            this.Log.Debug("fc, init tx 'DC4' r: " + Ret.ToString(ret));
            // Forced-cancel failures are not reported to the caller. They pass through EOT back to
            // Ready setup, which starts forced cancel again while the session file is non-empty.
            if (ret < 0)
            {
                this.Processor = (cancel_param => Proc_ForcedCancel_End(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_ForcedCancel_Tx_DC4(cancel_param));
        }

        /// <summary>
        /// Passes false instead of the cancel flag, so a Cancel command does not stop recovery; the
        /// other forced-cancel steps do the same.
        /// </summary>
        private void Proc_ForcedCancel_Tx_DC4(bool cancel)
        {
            int ret = this.Io.Processor(false);
            if (ret == Ret.None)
                return;
            this.Log.Debug("fc, tx 'DC4' r: " + Ret.ToString(ret));

            if (ret >= 0)
            {
                ret = this.Io.Receive_Init(FcRspPkt.GetStream(), this.RxTimeout_InitOperation_DC4);
                this.Log.Debug("fc, init rx 'InitPkt' r: " + Ret.ToString(ret));
            }
            if (ret < 0)
            {
                this.Processor = (cancel_param => Proc_ForcedCancel_End(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_ForcedCancel_Rx_InitPkt(cancel_param));
        }

        /// <summary>
        /// Builds the cancel request: the terminal's new session number in tag 00, 'r' in tag 03
        /// (the same value as the 'reversal' operation), and the recorded unfinished session number
        /// from the file in tag 18.
        /// </summary>
        private void Proc_ForcedCancel_Rx_InitPkt(bool cancel)
        {
            int ret = this.Io.Processor(false);
            if (ret == Ret.None)
                return;
            this.Log.Debug("fc, rx 'InitPkt' r: " + Ret.ToString(ret));

            if (ret >= 0)
            {
                ret = FcRspPkt.Parse(true);
                this.Log.Debug("fc, FcRspPkt.Parse r: " + Ret.ToString(ret));

                if (ret >= 0)
                {
                    if (ret == (int)Packet.EPktCode.PosState)
                    {
                        PosStatePktProcessor(this.FcRspPkt);
                        ret = Ret.None;
                    }
                    else if (ret != (int)Packet.EPktCode.Resp)
                        ret = MakeErr(Err.InvalidRsp);
                    else
                    {
                        this.FcReqPkt.Clear(true, true);
                        // extract SesNo and read TrnType
                        this.FcRspPkt.GetByTag("00", out this.CurrentSessionNumber);
                        this.FcReqPkt.SetByTag("00", this.CurrentSessionNumber);
                        string tag03;
                        this.FcRspPkt.GetByTag("03", out tag03);
                        if (tag03 != "?")
                        {
                            this.Log.Debug("fc, invalid tag '03': '{0}'", tag03);
                            ret = MakeErr(Err.InvalidRsp);
                        }
                        else
                        {
                            this.FcReqPkt.SetByTag("03", "r");
                            // The file still holds the interrupted session's number, because it is
                            // cleared only when recovery succeeds.
                            this.FcReqPkt.SetByTag("18", ReadSessionNumber());
                            this.FcReqPkt.Make(true);
                            ret = this.Io.Transmit_Init(this.FcReqPkt.GetStream(), this.RxTimeout_WaitAck);
                            this.Log.Debug("fc, init tx 'StartOperPkt' r: " + Ret.ToString(ret));
                            if (ret >= 0)
                                this.Processor = (cancel_param => Proc_ForcedCancel_Tx_StartOperPkt(cancel_param));
                        }
                    }
                }
            }

            if (ret < 0)
            {
                this.Processor = (cancel_param => Proc_ForcedCancel_End(cancel_param));
                return;
            }
        }

        /// <summary>
        /// After the request is sent, one result packet is awaited with the make timeout.
        /// </summary>
        private void Proc_ForcedCancel_Tx_StartOperPkt(bool cancel)
        {
            int ret = this.Io.Processor(false);
            if (ret == Ret.None)
                return;
            this.Log.Debug("fc, tx 'StartOperPkt' r: " + Ret.ToString(ret));

            if (ret >= 0)
            {
                ret = this.Io.Receive_Init(FcRspPkt.GetStream(), this.RxTimeout_MakeOperation);
                this.Log.Debug("fc, init rx 'ResultOperPkt' r: " + Ret.ToString(ret));
                if (ret >= 0)
                    this.Processor = (cancel_param => Proc_ForcedCancel_Rx_ResultOperPkt(cancel_param));
            }
            if (ret < 0)
            {
                this.Processor = (cancel_param => Proc_ForcedCancel_End(cancel_param));
                return;
            }
        }

        /// <summary>
        /// One Resp is examined. Recovery succeeds only if tag 00 matches and tag 06 is 'OK'; then
        /// the result is copied into RspPkt, the session file is cleared and onExecEnd gets Ok with
        /// a null argument. Any other outcome keeps the file, so recovery runs again on the next
        /// Ready entry.
        /// </summary>
        private void Proc_ForcedCancel_Rx_ResultOperPkt(bool cancel)
        {
            int ret = this.Io.Processor(false);
            if (ret == Ret.None)
                return;
            this.Log.Debug("fc, rx 'ResultOperPkt' r: " + Ret.ToString(ret));

            if (ret >= 0)
            {
                ret = FcRspPkt.Parse(true);
                this.Log.Debug("fc, FcRspPkt.Parse r: " + Ret.ToString(ret));

                if (ret >= 0)
                {
                    if (ret == (int)Packet.EPktCode.PosState)
                    {
                        PosStatePktProcessor(this.FcRspPkt);
                        return; // the result packet follows
                    }
                    else if (ret == (int)Packet.EPktCode.Resp)
                    {
                        string value;
                        this.FcRspPkt.GetByTag("00", out value);
                        if (value != this.CurrentSessionNumber)
                            this.Log.Debug("fc, invalid SesNo, curr:'" + this.CurrentSessionNumber + "', rx:'" + value + "'");
                        else
                        {
                            this.FcRspPkt.GetByTag("06", out value);
                            if (value != "OK")
                                this.Log.Debug("fc, invalid RCODE:'" + value + "'");
                            else
                            {
                                this.FcRspPkt.CopyTo(this.RspPkt);
                                this.WriteSessionNumber(string.Empty);
                                this.Log.Debug("fc, done");
                                // Unlike ExecuteEnd, this leaves CmdResult and the command gate
                                // untouched, because no caller command started the recovery.
                                if (this.onExecEnd != null)
                                    this.onExecEnd(Ret.Ok, (int)this.PublicState, null);
                            }
                        }
                    }
                }
            }

            this.Processor = (cancel_param => Proc_ForcedCancel_End(cancel_param));
        }

        /// <summary>
        /// Every forced-cancel exit, success or failure, ends with EOT.
        /// </summary>
        private void Proc_ForcedCancel_End(bool cancel)
        {
            this.Processor = (cancel_param => Proc_SendEot_Init(cancel_param));
        }

        /// <summary>
        /// Common exit for operations: sends EOT with no response stream and no ack wait, then
        /// returns to Ready setup whether or not the send worked.
        /// </summary>
        private void Proc_SendEot_Init(bool cancel)
        {
            this.SetPublicState(EPublicState.SendEot);

            int ret = this.Io.TransmitSimple_Init(ECtrlSymbols.EOT, null, 0);
            this.Log.Debug("init tx 'EOT' r: " + Ret.ToString(ret));
            if (ret < 0)
            {
                this.Processor = (cancel_param => Proc_Ready_Init(cancel_param));
                return;
            }

            this.Processor = (cancel_param => Proc_SendEot(cancel_param));
        }

        /// <summary>
        /// The result is only logged.
        /// </summary>
        private void Proc_SendEot(bool cancel)
        {
            int ret = this.Io.Processor(false);
            if (ret == Ret.None)
                return;
            this.Log.Debug("tx 'EOT' r: " + Ret.ToString(ret));

            this.Processor = (cancel_param => Proc_Ready_Init(cancel_param));
        }

        /// <summary>
        /// Used when Close arrives during WaitContinue: sends EOT, then closes, going to close
        /// directly if EOT cannot be started.
        /// </summary>
        private void Proc_SendEotAndClose_Init(bool cancel)
        {
            SetPublicState(EPublicState.Closing);
            int ret = this.Io.TransmitSimple_Init(ECtrlSymbols.EOT, null, 0);
            this.Log.Debug("init send EOT r: " + Ret.ToString(ret));
            if (ret < 0)
            {
                this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
                return;
            }
            this.Processor = (cancel_param => Proc_SendEotAndClose(cancel_param));
        }
        /// <summary>
        /// Any result other than None, success or failure, moves on to closing.
        /// </summary>
        private void Proc_SendEotAndClose(bool cancel)
        {
            if (this.Io.Processor(false) != Ret.None)
                this.Processor = (cancel_param => Proc_Close_Init(cancel_param));
        }

        /// <summary>
        /// Completes the command only when LastCmd is Close, so closes after link loss or a failed
        /// open report nothing.
        /// </summary>
        void Proc_Close_Init(bool unused)
        {
            SetPublicState(EPublicState.Closing);

            int ret = this.Io.Close_Init();
            if (ret < 0)
            {
                this.Log.Debug("Io.Close_Init r: " + Ret.ToString(ret));
                if (LastCmd == ECmd.Close)
                    ExecuteEnd(ret);
                // If the close cannot start, the worker goes straight to Idle, whatever
                // AutoReconnect holds.
                this.Processor = (cancel => Proc_Idle_Init(cancel));
                return;
            }

            this.Processor = (cancel => Proc_Close(cancel));
        }

        /// <summary>
        /// AutoReconnect decides what follows: if true, after link loss from Ready, the link is
        /// reopened; otherwise the worker goes Idle.
        /// </summary>
        void Proc_Close(bool unused)
        {
            int ret = this.Io.Processor(false);
            if (ret != Ret.None)
            {
                this.Log.Debug("Io.Close r: " + Ret.ToString(ret));
                if (LastCmd == ECmd.Close)
                    ExecuteEnd(ret);
                if (this.AutoReconnect)
                    this.Processor = (cancel_param => Proc_Open_Init(cancel_param));
                else
                    this.Processor = (cancel => Proc_Idle_Init(cancel));
                return; // Transmiter.Ok or Err. not Ret.None
            }
        }

        #endregion
    } // class Ecr
} // namespace SelneTec
