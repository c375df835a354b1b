using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriZa.Properties;

namespace ZenriZa
{
public partial class MainForm : Form
    {
        #region Fields
        /// <summary>
        /// Created by reflection from a type name and used only through dynamic, so every member
        /// call on it is late-bound.
        /// </summary>
        private object EcrCom;          // COM-объект ECR
        private EEcrState EcrState;     // текущее состояние ECR-объекта
        private bool IsAppExit;         // приложение завершается
        private ComParams Params;       // параметры соединения
        #endregion

        #region State_strings
        /// <summary>
        /// States missing from this table are shown in the status bar as their numeric value.
        /// </summary>
        private Dictionary<EEcrState, string> StateStrings = new Dictionary<EEcrState, string>() {
            {EEcrState.Idle,			Resources.State_Idle},
            {EEcrState.Opening,			Resources.State_Opening},
            {EEcrState.Ready,			Resources.State_Ready},
            {EEcrState.WaitContinue,	Resources.State_WaitContinue},
            {EEcrState.OperationInit,	Resources.State_OperationInit},
            {EEcrState.OperationStart,	Resources.State_OperationStart},
            {EEcrState.ForcedCancel,	Resources.State_ForcedCancel},
            {EEcrState.SendEot,			Resources.State_SendEot},
            {EEcrState.Closing,			Resources.State_Closing},
           };
        #endregion

        #region Constructor
        public MainForm()
        {
            InitializeComponent();

            Application.ApplicationExit += new EventHandler(OnApplicationExit);

            // выводим строки интерфейса в соответствии с выбранным языком
            lOpType.Text			= Resources.lOpType;
            lOperation.Text			= Resources.lOperation;
            lAmount.Text			= Resources.lAmount;
            lNewAmount.Text			= Resources.lNewAmount;
            lCurrency.Text			= Resources.lCurrency;
            lSesNo.Text				= Resources.lSesNo;
            lTermId.Text            = Resources.lTermId;
            lRcptNo.Text			= Resources.lRcptNo;
            lRrn.Text				= Resources.lRrn;
            lAcode.Text				= Resources.lAcode;
            lUaidCan.Text			= Resources.lUaidCan;
            btnGo.Text				= Resources.btnGo;
            btnClr.Text				= Resources.btnClr;

            // очищаем поле вывода результата
            tbResult.Clear();

            // поле типа операции
            cbOperation.Enabled = false;
            cbOperation.Items.Clear();
            // No operation is selected yet, so the handler falls back to an empty field set and
            // hides every data panel.
            cbOperation_SelectedIndexChanged(null, null);   // отображаем поля данных

            // поле операции
            cbOpType.Items.Clear();
            cbOpType.Items.Add(new OpType(Resources.OpType_DC4,		 OpType.ETypes.DC4));
            cbOpType.Items.Add(new OpType(Resources.OpType_DC2,		 OpType.ETypes.DC2));
            cbOpType.Items.Add(new OpType(Resources.OpType_Adm,		 OpType.ETypes.ADM));
            cbOpType.SelectedIndex = 0;

            // поле валюты
            cbCurrency.Items.Clear();
            // Code 0 is the blank entry; StdOperation_AddCurrency skips it, so req.Currency stays
            // unset.
            cbCurrency.Items.Add(new CurrencyData(string.Empty, 0));
            cbCurrency.Items.Add(new CurrencyData(Resources.Currency_UAH, 980));
            cbCurrency.Items.Add(new CurrencyData(Resources.Currency_RUB, 643));
            cbCurrency.Items.Add(new CurrencyData(Resources.Currency_USD, 840));
            cbCurrency.Items.Add(new CurrencyData(Resources.Currency_EUR, 978));
            cbCurrency.SelectedIndex = 0;
    
            // формируем и настраиваем экранные элементы. Задаем начальное состояние
            StateControlsAdjust(EEcrState.Idle);

            // The config file sits next to the executable; Load falls back to defaults on any
            // failure.
            Params = new ComParams(Application.StartupPath + "\\" + "ecr1.cfg");
            Params.Load();      // читаем конфигурацию

            // create ECR object
            EcrCom = Activator.CreateInstance(Type.GetType("SelneTec.Ecr, SelneTec"));

            // add events handlers
            // ВНИМАНИЕ, здесь мы связываем события объекта с методами нашего приложения.
            // Внимание !!! В ваших программах это связывание должно быть сделано в обработчике события Form.Load()
            dynamic ecr = EcrCom;
            // These events can arrive on a non-GUI thread; each handler checks InvokeRequired and
            // marshals to the form's thread.
            ecr.onExecEnd   += new Action<int, int, object>(OnEcrExecEnd);  // здесь: вызывается при каждом переходе COM-объекта (только этим объектом) в безопасное состояние
            ecr.onStateChanged += new Action<int>(OnEcrStateChanged);       // здесь: вызывается при каждом изменении состояния COM-объекта
            ecr.onPosStateChanged += new Action<string, string>(OnPosStateChanged); // здесь: вызывается при каждом действии терминала

            // set ECR connection objects params
            ecr.SetValue("name", "ecr1");
            ecr.SetValue("log.path", Application.StartupPath + "\\" + "ecr1.txt");
            ecr.SetValue("log.level", "debug");
            ecr.SetValue("session_data_path", Application.StartupPath + "\\" + "ecr1.sn");

            // print vars
            Result_AppendVar("version");
        }
        #endregion // constructor

        #region Common_to_gui
        // добавить строку к полю вывода результата
        public void Result_AppendText(string msg, params object[] args)
        {
            // Once exit has started, output is suppressed so nothing writes to a closing form.
            if (IsAppExit)
                return;
            // With no args the message is used verbatim, so receipt text containing braces does
            // not reach string.Format and cannot throw FormatException.
            tbResult.AppendText((args.Length == 0 ? msg : string.Format(msg, args)) + "\r\n");
        }

        // добавить строку-разделитель с символом с в поле вывода результата
        public void Result_AppendDelimeter(char c)
        {
            if (IsAppExit)
                return;
            // The separator is always 42 copies of c.
            tbResult.AppendText(new string(c, 42) + "\r\n");
        }

        // добавить строку-значение переменной var в поле вывода результата
        // строка формируется в формате: var_name':'var_val
        // если значение переменной не определено или является пустым, то:
        // - при add_empty=true создается строка вида: var_name':'
        // - при иных значениях add_empty - ничего не делается
        public void Result_AppendVar(string var, bool add_empty = false)
        {
            if (IsAppExit)
                return;
            string val;
            dynamic ecr = EcrCom;
            // A negative result is an error code, 0 means the value is undefined or empty, and a
            // positive result means a value is present.
            int r = ecr.GetValue(var, out val);
            if (r < 0)
            {
                Result_AppendText("'{0}' GET ERR: {1}", var, Ret.ToString(r));
                return;
            }
            if ((r > 0) || add_empty)
                Result_AppendText("'{0}':'{1}'", var, val);
        }

        // выводит в поле вывода результата распечатку чека
        public void Result_AppendReceipt(string s)
        {
            if (IsAppExit)
                return;
            int i = 0;
            Result_AppendDelimeter('-');
            while (true)
            {
                // Receipt lines are separated by LF followed by CR, not CR LF. For example,
                // "A\n\rB" prints "A" and "B", and "A\n\r" prints "A" and an empty line.
                int pos = s.IndexOf("\n\r", i);
                if (pos < 0)
                {
                    Result_AppendText(s.Substring(i));
                    break;
                }
                Result_AppendText(s.Substring(i, pos - i));
                // Skips both separator characters.
                i = pos + 2;
            }
            Result_AppendDelimeter('-');
        }

        // добавляет к результату выполнения операции поля, полученные в ответном пакете
        public void Result_AppendRspPkt()
        {
            Result_AppendVar("rsp.SessionNo");
            Result_AppendVar("rsp.PAN");
            Result_AppendVar("rsp.CardHolder");
            Result_AppendVar("rsp.CARD_NAME");
            Result_AppendVar("rsp.EXP_DATE");
            Result_AppendVar("rsp.CHEQUE_NO");
            Result_AppendVar("rsp.AMOUNT");
            Result_AppendVar("rsp.NEW_AMOUNT");
            Result_AppendVar("rsp.RCODE");
            Result_AppendVar("rsp.ACODE");
            Result_AppendVar("rsp.FLAG");
            Result_AppendVar("rsp.ACCNO");
            Result_AppendVar("rsp.Currency");
            Result_AppendVar("rsp.Currency_Name");
            Result_AppendVar("rsp.Sursh_Amt");
            Result_AppendVar("rsp.CountDown_AMT");
            Result_AppendVar("rsp.Bonus_AMT");
            Result_AppendVar("rsp.AUTH_AMT");
            Result_AppendVar("rsp.TERM_SERIAL_NO");
            Result_AppendVar("rsp.KKM_TermName");
            Result_AppendVar("rsp.Term_Id");
            Result_AppendVar("rsp.Merch_Id");
            Result_AppendVar("rsp.RRN");
            Result_AppendVar("rsp.RRN_2");
            Result_AppendVar("rsp.DATE_TIME_TRANS");
            Result_AppendVar("rsp.TERM_TOTALS");
            Result_AppendVar("rsp.TERM_TOTALS_OW");
            Result_AppendVar("rsp.PIN_ENTRY");
            Result_AppendVar("rsp.USED_CARD");
            Result_AppendVar("rsp.SIG_CHECK");
            Result_AppendVar("rsp.TID_LIST");
            Result_AppendVar("rsp.CHID");
            Result_AppendVar("rsp.CHPC");
            Result_AppendVar("rsp.DGS");
            Result_AppendVar("rsp.IDAuthRes");

            Result_AppendText("----------");
        }

        // обработка выхода из приложения
        private void OnApplicationExit(Object sender, EventArgs e)
        {
            if (EcrCom != null)
            {
                // Set before Cancel and Dispose so that callbacks raised while shutting down are
                // ignored by the IsAppExit guards.
                IsAppExit = true;
                dynamic ecr = EcrCom;
                // The running operation is cancelled before the object is disposed; the result of
                // Cancel is ignored.
                ecr.Exec((int)ECmd.Cancel, null);
                ecr.Dispose();
            }
        }
        #endregion

        #region Cmd_handlers
        // Обработка операции верхнего уровня 'btnComm'. Открытие и закрытие соединения с ККМ
        private void btnComm_Click(object sender, EventArgs e)
        {
            dynamic ecr = EcrCom;
            int r;

            // операция открытия
            if ((int)btnComm.Tag == 0)
            {
                // set ECR connection objects params
                ecr.SetValue("comm.type", Params.ConnType);
                // A ConnType that matches neither constant sets only comm.type and no address
                // parameters.
                if (Params.ConnType == ComParams.ConnType_Serial)
                {
                    ecr.SetValue("comm.port", Params.SerialPort);
                    ecr.SetValue("comm.baud", Params.SerialBaud);
                    ecr.SetValue("comm.check", Params.SerialSignal);
                }
                if (Params.ConnType == ComParams.ConnType_TcpIn)
                {
                    ecr.SetValue("comm.ip", Params.TcpInAdr);
                    ecr.SetValue("comm.port", Params.TcpInPort);
                }

                // команда открытия
                r = ecr.Exec((int)ECmd.Open, null);

                // результат команды открытия выводим при ошибке
                if (r < 0)
                    Result_AppendText("CMD 'OPEN' {0}", Ret.ToString(r));
            }
            else
            {
                // операция закрытия: отменяем выполняемую операцию и закрываем соединение
                ecr.Exec((int)ECmd.Cancel, null);
                // Cancel comes first so that an operation in progress does not hold the
                // connection; only the result of Close is reported.
                r = ecr.Exec((int)ECmd.Close, null);
                // результат команды закрытия выводим при ошибке
                if (r < 0)
                    Result_AppendText("CMD 'CLOSE' {0}", Ret.ToString(r));
            }
        }
        #endregion  // Обработка операций
   
        #region OpType_operation_fields_events
        // manage param fields on select OperationType
        private void cbOpType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // очищаем элементы выпадающего списка Operation
            OpType optype = (OpType)cbOpType.SelectedItem;
            // The list is disabled and emptied before the null check, so a null selection leaves
            // it empty and disabled.
            cbOperation.Enabled = false;
            cbOperation.Items.Clear();
            if (optype == null)
                return;

            // если был выбран тип операции DC2
            if (optype.Type == OpType.ETypes.DC2)
            {
                // последовательно добавляем названия операций к выпадающему списку Operation
                // В третьем аргументе указываем содержащиеся в данных операциях поля. (см. EOpFields)
                // В четвертом аргументе указывает на метод, производящий инициализацию запроса данной операции
                // В пятом аргументе указывает на метод, запускающий выполнение операции
                cbOperation.Items.Add(new OperationData(Resources.OpCash,
                                                               "cash_crb",
                                                                EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpDeposit,
                                                               "deposit_crb",
                                                                EOpFields.Amount | EOpFields.Currency| EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpSale,
                                                               "sale_crb",
                                                                EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpRefund,
                                                               "refund_crb",
                                                                EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCancel + Resources.OpAdd_Acd,
                                                               "cancel_acd_crb",
                                                                EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpPreauth,
                                                               "preauth_crb",
                                                                EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCompletion,
                                                               "completion_crb",
                                                                EOpFields.Amount | EOpFields.NewAmount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn | EOpFields.Acode,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCompletion + Resources.OpAdd_Acd,
                                                               "completion_acd_crb",
                                                                EOpFields.Amount | EOpFields.NewAmount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn | EOpFields.Acode,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpBalance,
                                                               "balance_crb",
                                                                EOpFields.Currency | EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpVerify,
                                                               "verify_crb",
                                                                EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpPinChange,
                                                               "pin_change_crb",
                                                                EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpPinSet,
                                                               "set_pin_crb",
                                                                EOpFields.MerchName,
                                                                this.StdOperation_Init, this.StdOperation_Start));
            }
            // если был выбран тип операции DC4
            // Добавляем операции, соответствующие протоколу DC4
            else if (optype.Type == OpType.ETypes.DC4)
            {
                cbOperation.Items.Add(new OperationData(Resources.OpCash,
                                                                "cash",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpDeposit,
                                                                "deposit",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpSale,
                                                                "sale",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpRefund,
                                                                "refund",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCancel,
                                                                "cancel",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.RcptNo | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCancel + Resources.OpAdd_Acd,
                                                                "cancel_acd",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpPreauth,
                                                                "preauth",
                                                                 EOpFields.Amount | EOpFields.Currency | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCompletion,
                                                                "completion",
                                                                 EOpFields.Amount | EOpFields.NewAmount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn | EOpFields.Acode,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpCompletion + Resources.OpAdd_Acd,
                                                                "completion_acd",
                                                                 EOpFields.Amount | EOpFields.NewAmount | EOpFields.Currency | EOpFields.MerchName | EOpFields.Rrn | EOpFields.Acode,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpAdjust,
                                                                "adjust",
                                                                 EOpFields.Amount | EOpFields.NewAmount | EOpFields.Currency | EOpFields.RcptNo | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpBalance,
                                                                "balance",
                                                                 EOpFields.Currency | EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpVerify,
                                                                "verify",
                                                                 EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpPinChange,
                                                                "pin_change",
                                                                 EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpPinSet,
                                                                "set_pin",
                                                                 EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpClientIdentify,
                                                                "client_identify",
                                                                 EOpFields.MerchName,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
            }
            // если был выбран тип операции ADM
            // Добавляем операции, соответствующие группе операций ADM
            else if (optype.Type == OpType.ETypes.ADM)
            {
                cbOperation.Items.Add(new OperationData(Resources.OpCloseDay,
                                                                "close_day",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpReceiptCopy,
                                                                "receipt_copy",
                                                                 EOpFields.RcptNo,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpReportCopy,
                                                                "report_copy",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpConnectionCheck,
                                                                "connection_check",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpKeyDl,
                                                                "key_dl",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpWdDl,
                                                                "sw_dl",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpShortReport,
                                                                "short_report",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpGetTermIds,
                                                                "get_term_ids",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                cbOperation.Items.Add(new OperationData(Resources.OpReversal,
                                                                "reversal",
                                                                 EOpFields.SesNo,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                // run_app sends the application name from the shared text box in its own
                // continuation.
                cbOperation.Items.Add(new OperationData(Resources.OpRunApp,
                                                                "run_app",
                                                                 EOpFields.AppName,
                                                                 this.StdOperation_Init, this.Operation_RunApp_Start));
                // Uses StdOperation_End as the continuation after init, so no request fields are
                // set, Continue is never issued, and the result is reported straight after the
                // init phase.
                cbOperation.Items.Add(new OperationData(Resources.OpReturnToAmm,
                                                                "return_to_amm",
                                                                 EOpFields.None,
                                                                 this.StdOperation_Init, this.StdOperation_End));
                cbOperation.Items.Add(new OperationData(Resources.OpTermBlock,
                                                                "terminal_block",
                                                                 EOpFields.SesNo | EOpFields.TermId,
                                                                 this.StdOperation_Init, this.StdOperation_Start));
                // read_uaid has its own continuation and end steps, which show the read data in a
                // dialog.
                cbOperation.Items.Add(new OperationData(Resources.OpReadUaid,
                                                                "read_uaid",
                                                                 EOpFields.UaidCan,
                                                                 this.StdOperation_Init, this.Operation_ReadUaid_Start));
            }

            // если был произведен выбор какой либо операции, активируем выпадающее поле и выбираем первую операцию
            if (cbOperation.Items.Count > 0)
            {
                cbOperation.Enabled = true;
                cbOperation.SelectedIndex = 0;
            }
        }

        // manage param fields on select operation
        private void cbOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // выбираем данные, соответствующие выбранной операции из выпадающего списка Operation. 
            OperationData opdata = (OperationData)cbOperation.SelectedItem;
            // A placeholder with EOpFields.None hides every data panel when nothing is selected.
            if (opdata == null)
                opdata = new OperationData(string.Empty, string.Empty, EOpFields.None, null, null);

            // начиная с CmnText, управляем видимостью (в соответствии с имеющимися в данных операциии полями(opdata.Fields)) и отображением начальных
            // значений соответствующих экранных элементов.

            pCmnText.Visible = opdata.CheckField(EOpFields.MerchName);
            // MerchName and AppName share one text box. MerchName takes precedence, with a limit
            // of 23 characters against 8 for AppName.
            if (pCmnText.Visible)
            {
                lCmnText.Text = Resources.lMerchName;
                eCmnText.Text = string.Empty;
                eCmnText.MaxLength = 23;
            }
            else
            {
                // With neither flag set the panel is hidden, and the text box keeps its previous
                // text.
                pCmnText.Visible = opdata.CheckField(EOpFields.AppName);
                if (pCmnText.Visible)
                {
                    lCmnText.Text = Resources.lAppName;
                    eCmnText.Text = string.Empty;
                    eCmnText.MaxLength = 8;
                }
            }

            pAmount.Visible = opdata.CheckField(EOpFields.Amount);
            // Inputs are cleared whether or not their panel is visible. StdOperation_Start reads a
            // field only when the operation's flags include it.
            eAmount.Text = string.Empty;
            eAmount.MaxLength = 12;

            pNewAmount.Visible = opdata.CheckField(EOpFields.NewAmount);
            eNewAmount.Text = string.Empty;
            eNewAmount.MaxLength = 12;

            pCurrency.Visible = opdata.CheckField(EOpFields.Currency);

            pSesNo.Visible = opdata.CheckField(EOpFields.SesNo);
            eSesNo.Text = string.Empty;
            eSesNo.MaxLength = 6;

            pRcptNo.Visible = opdata.CheckField(EOpFields.RcptNo);
            eRcptNo.Text = string.Empty;
            eRcptNo.MaxLength = 6;

            pRrn.Visible = opdata.CheckField(EOpFields.Rrn);
            eRrn.Text = string.Empty;
            eRrn.MaxLength = 12;

            pAcode.Visible = opdata.CheckField(EOpFields.Acode);
            eAcode.Text = string.Empty;
            eAcode.MaxLength = 9;

            pTermId.Visible = opdata.CheckField(EOpFields.TermId);
            eTermId.Text = string.Empty;
            eTermId.MaxLength = 15;

            pUaidCan.Visible = opdata.CheckField(EOpFields.UaidCan);
            eUaidCan.Text = string.Empty;
            eUaidCan.MaxLength = 6;
            
            // устанавливаем исходное состояние кнопки Go
            btnGo.Tag = 0;  // 0 - операция еще не запускалась, 1 - операция запущена
        }
        #endregion

        #region cmd_Go_handlers
        // Обработка события нажатия кнопки Go. 
        // При первом нажатии (btnGo.Tag == 0) вызывается метод инициализации выбранной операции (OperationData.fInit),
        // которому передается метод продолжения операции (OperationData.fStart), вызываемый по завершении фазы инициализации.
        // При последующем нажатии (btnGo.Tag == 1) выполняемая операция отменяется.

        private void btnGo_Click(object sender, EventArgs e)
        {
            // собираем данные из выпалающего списка Operation, из которого была выбрана операция
            OperationData opdata = (OperationData)cbOperation.SelectedItem;

            // выполняем начальную инициализацию выбранной операции
            if ((int)btnGo.Tag == 0)
            {
                // выводим для сведения данные о выполняемой операции
                Result_AppendDelimeter('*');
                Result_AppendText(opdata.Name);

                // вызываем метод инициализации, установленный для данной операции (например для операции 'sale_crb' - метод StdOperation_Init)
                int r = opdata.fInit(opdata.EcrName, opdata.fStart);
                if (r < 0)
                {
                    Result_AppendText(Ret.ToString(r));
                    return;
                }
    
                // операция запущена, следующее нажатие кнопки означает отмену
                btnGo.Tag = 1;
                return;
            }

            // отменяем выполняемую операцию
            dynamic ecr = EcrCom;
            // The result of Cancel is not checked; the outcome arrives through the state and
            // exec-end events.
            ecr.Exec((int)ECmd.Cancel, null);
        }
        #endregion  // Обработка операций
  
        #region State_handlers
        // Обработка событий изменения состояния ЕСР-объекта
        // На каждое событие вызывается метод OnEcrStateChanged, который в свою очередь вызывает метод StateControlsAdjust

        // устанавливает интерфейс в соответствии с состоянием объекта
        private void StateControlsAdjust(EEcrState state)
        {
            EcrState = state;
            // States missing from StateStrings are displayed as their integer value.
            tssStatus.Text = StateStrings.ContainsKey(state) ? StateStrings[state] : ((int)state).ToString();
            switch (state)
            {
                // Объект находится в состоянии 'Неактивен'. Отображаем только элементы, позволяющие запустить окрытие соединения
                case EEcrState.Idle:
                    btnComm.Text = Resources.btnComm_Connect;
                    // btnComm_Click reads this Tag to choose between open and close.
                    btnComm.Tag = 0;
                    gbOperation.Enabled = false;
                    btnParams.Enabled = true;
                    break;

                // Объект находится в состоянии 'Opening'. Отображаем элементы, позволяющие закрыть соединение
                case EEcrState.Opening:
                    btnComm.Text = Resources.btnComm_Disconnect;
                    btnComm.Tag = 1;
                    gbOperation.Enabled = false;
                    btnParams.Enabled = false;
                    break;

                // Закрытие соединения 'Close'. Все кнопки выбора команды не активны
                case EEcrState.Closing:
                    // btnComm is left as it is, so its text and Tag stay as set for the previous
                    // state.
                    gbOperation.Enabled = false;
                    break;

                // Объект находится в состоянии 'Ready'
                case EEcrState.Ready:
                    gbOperation.Enabled = true;
                    flpOperation.Enabled = true;
                    btnGo.Text = Resources.btnGo;
                    // Resetting Tag here returns Go to its start role after each completed or
                    // cancelled operation.
                    btnGo.Tag = 0;
                    break;

                // Выполняется операция
                case EEcrState.WaitContinue:
                case EEcrState.OperationInit:
                case EEcrState.OperationStart:

                    // Блокируем поля ввода, кнопка Go становится кнопкой отмены операции
                    flpOperation.Enabled = false;
                    btnGo.Text = Resources.btnCancel;
                    break;

                // Обработка принудительной отмены
                case EEcrState.ForcedCancel:
                case EEcrState.SendEot:
                    gbOperation.Enabled = false;
                    break;
            }

        }

        // обработчик события изменения состояния ККМ
        private void OnEcrStateChanged(int state)
        {
            if (IsAppExit)
                return;
            
            // BeginInvoke queues the call and returns without waiting, so the event source is
            // never blocked on the GUI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(delegate 
                {
                    StateControlsAdjust((EEcrState)state);
                }));
                return;
            }
            StateControlsAdjust((EEcrState)state);
        }

        // устанавливает интерфейс в соответствии с состоянием терминала
        private void PosStateControlsAdjust(string state, string msg)
        {
            Result_AppendText("POS state:'" + state + "'");
            Result_AppendText("POS msg:'" + msg + "'");
        }

        // обработчик извещений об изменении состояния терминала
        private void OnPosStateChanged(string state, string msg)
        {
            if (IsAppExit)
                return;

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(delegate 
                {
                    PosStateControlsAdjust(state, msg);
                }));
                return;
            }
            PosStateControlsAdjust(state, msg);
        }
        #endregion  // State_handlers

        #region EcrExecEnd_handlers
        /// <summary>
        /// user_arg is the continuation passed to Exec, or null when none was given; the direct
        /// cast fails on any other object type.
        /// </summary>
        private void ExecEnd(int result, int state, object user_arg)
        {
            // метод продолжения выполняемой операции
            ExecEndDelegate end_del = ((ExecEndDelegate)user_arg);

            // при завершении принудительной отмены операции выводим распечатку чека, если она есть
            if (state == (int)EEcrState.ForcedCancel)
            {
                dynamic ecr = EcrCom;
                string receipt;
                if (ecr.GetValue("rsp.Receipt", out receipt) > 0)
                {
                    Result_AppendDelimeter('*');
                    Result_AppendText(Resources.ForcedCancelDone);
                    Result_AppendReceipt(receipt);
                }
                return;
            }

            // Обработчик оповещения об изменении состояния объекта
            OnEcrStateChanged(state);

            // если метод продолжения операции не задан, больше ничего делать не нужно
            if (end_del == null)
                return;

            // иначе запускаем метод продолжения операции
            int r = end_del(result);
            if (r < 0)
                Result_AppendText(Ret.ToString(r));
        }


        // обработчик: выполнение обработчиков с проверкой возможности обращения из другого потока
        // В результате, вызов любых методов объекта DLL или любых функций обработчиков производится ТОЛЬКО из ЭТОГО ПОТОКА.
        private void OnEcrExecEnd(int result, int state, object user_arg)
        {
            // Если приложение завершается, ничего не делаем
            if (IsAppExit)
                return;

            // Приводим вызов обработчика к потоку GUI
            if (this.InvokeRequired)
            {
                // Every callback body then runs on the GUI thread, which is why ExecEnd and the
                // continuations can touch controls and call the object directly.
                this.BeginInvoke(new MethodInvoker(delegate 
                {
                    ExecEnd(result, state, user_arg);
                }));
                return;
            }
            ExecEnd(result, state, user_arg);
        }
        #endregion  // EcrExecEnd_handlers

        #region Operation_handlers
        #region EcrCom.Exec(ECmd_Start)_handlers
        // Метод инициализации операции:
        // - очищает запрос и задает имя выполняемой операции
        // - запускает операцию, задавая метод f_start, вызываемый по завершении фазы инициализации
        private int StdOperation_Init(string name, ExecEndDelegate f_start)
        {
            dynamic ecr = EcrCom;

            // очищаем буфер запроса
            ecr.SetValue("req", "");

            // устанавливаем имя вызываемой операции
            ecr.SetValue("operation", name);

            // запускаем выполнение выбранной операции
            return ecr.Exec((int)ECmd.Start, f_start);
        }

        // метод продолжения выполнения операции. Вызывается по завершении фазы инициализации
        private int StdOperation_Start(int r)
        {
            // получаем данные о выполняемой операции
            OperationData opdata = (OperationData)cbOperation.SelectedItem;

            // проверяем успешность запроса
            if (r < 0) return r;

            dynamic ecr = EcrCom;

            // Инициализируем данные запроса значениями из экранных полей ввода в соответствии с полями запроса, 
            // поддерживаемыми операцией (в зависимости от вида операции значения заполняемых полей запроса могут быть пустыми)

            // выводим результаты прохождения фазы инициализации
            Result_AppendRspPkt();

            // если в операции есть поле наименования продавца и оно заполнено, записываем его в запрос
            if (opdata.CheckField(EOpFields.MerchName) && eCmnText.Text.Length > 0)
            {
                // Written only when the box is non-empty, so an empty box leaves the field unset.
                ecr.SetValue("req.Currency_Name", eCmnText.Text);
            }

            // если в данной операции присутствует поле транзакции AMOUNT, записываем его в запрос
            if (opdata.CheckField(EOpFields.Amount))
            {
                // Unlike CHEQUE_NO, this is written even when the box is empty, so the request
                // then carries an empty value.
                ecr.SetValue("req.AMOUNT", eAmount.Text);
            }

            // если в данной операции присутствует поле транзакции NEW_AMOUNT, записываем его в запрос
            if (opdata.CheckField(EOpFields.NewAmount))
            {
                ecr.SetValue("req.NEW_AMOUNT", eNewAmount.Text);
            }

            // если в данной операции присутствует поле транзакции Currency (валюта), записываем его в запрос
            if (opdata.CheckField(EOpFields.Currency))
            {
                StdOperation_AddCurrency();
            }

            // если в данной операции присутствует поле транзакции CHEQUE_NO, записываем его в запрос
            if (opdata.CheckField(EOpFields.RcptNo) && eRcptNo.Text.Length > 0)
            {
                ecr.SetValue("req.CHEQUE_NO", eRcptNo.Text);
            }

            // если в данной операции присутствует поле транзакции RRN, записываем его в запрос
            if (opdata.CheckField(EOpFields.Rrn))
            {
                ecr.SetValue("req.RRN", eRrn.Text);
            }

            // если в данной операции присутствует поле транзакции Acode, записываем его в запрос
            if (opdata.CheckField(EOpFields.Acode))
            {
                ecr.SetValue("req.ACODE", eAcode.Text);
            }

            // если в данной операции присутствует поле транзакции SessionNo, записываем его в запрос
            if (opdata.CheckField(EOpFields.SesNo))
            {
                ecr.SetValue("req.SessionNo_Orig", eSesNo.Text);
            }

            // если в данной операции присутствует поле транзакции TermId, записываем его в запрос
            if (opdata.CheckField(EOpFields.TermId))
            {
                ecr.SetValue("req.Term_Id", eTermId.Text);
            }

            // продолжаем выполнение операции; по ее завершении будет вызван StdOperation_End
            return ecr.Exec((int)ECmd.Continue, new ExecEndDelegate(StdOperation_End));
        }

        // метод завершения обработки операции. Вызывается по завершении операции
        private int StdOperation_End(int r)
        {
            if (r < 0) return r;
            StdOperation_ReportStdRspFields();
            Result_AppendText("done");
            return Ret.Ok;
        }

        // при необходимости добавляет код валюты в запрос
        private void StdOperation_AddCurrency()
        {
            CurrencyData sel_cur = (CurrencyData)cbCurrency.SelectedItem;
            // The blank entry with code 0 means no currency is sent. The constructor selects index
            // 0, so a selection always exists.
            if (sel_cur.Code != 0)
            {
                dynamic ecr = EcrCom;
                ecr.SetValue("req.Currency", sel_cur.Code.ToString());
            }
        }

        // выводим в поле вывода результата вывод распечатки и комментариев
        private void StdOperation_ReportStdRspFields()
        {
            dynamic ecr = EcrCom;
            string receipt;
            if (ecr.GetValue("rsp.Receipt", out receipt) > 0)
                Result_AppendReceipt(receipt);	// выводим расспечатку чека

            Result_AppendRspPkt();  // выводим поля стандартного ответа
        }
        #endregion  // EcrCom.Exec(ECmd_Start)_handlers

        #region Extra_Operation_handlers

        // Запуск прикладного приложения терминала
        private int Operation_RunApp_Start(int r)
        {
            // продолжение только в случае успеха
            if (r < 0) return r;
            Result_AppendRspPkt();
            dynamic ecr = EcrCom;
            // The application name comes from the shared text box, which is limited to 8
            // characters for this field.
            ecr.SetValue("req.AMM_APP", eCmnText.Text);
            return ecr.Exec((int)ECmd.Continue, new ExecEndDelegate(StdOperation_End));
        }

        // Чтение UAID карты
        private int Operation_ReadUaid_Start(int r)
        {
            // продолжение только в случае успеха
            if (r < 0) return r;
            Result_AppendRspPkt();

            dynamic ecr = EcrCom;
            ecr.SetValue("req.DGS", "65535");
            // The card value gets a leading "0", so six digits "123456" are sent as "0123456".
            ecr.SetValue("req.AUTHDATA", "0" + eUaidCan.Text);
            return ecr.Exec((int)ECmd.Continue, new ExecEndDelegate(Operation_ReadUaid_End));
        }

        // Завершение операции чтения UAID карты
        private int Operation_ReadUaid_End(int r)
        {
            // отмена продолжения для операции, вернувшей ошибку
            if (r < 0) 
                return r;

            Result_AppendRspPkt();
            Result_AppendText("done");

            // вывод окна для просмотра прочитанных данных
            dynamic ecr = EcrCom;
            string s;

            // r is reused, so the method returns the GetValue result. A result of 0 (no data)
            // shows no dialog and reports no error, since it is not negative.
            r = ecr.GetValue("rsp.BinDATA", out s);
            if (r > 0)
            {
                UaidForm form = new UaidForm(s);
                // The dialog is modal, and a form shown with ShowDialog is not disposed on close,
                // hence the explicit Dispose.
                form.ShowDialog(this);
                form.Dispose();
            }
            return r;
        }
        #endregion

        #endregion	// Operation_handlers

        #region Extra_buttons_handlers
        // показать окно параметров
        private void btnParams_Click(object sender, EventArgs e)
        {
            // The dialog gets the same Params instance. btnComm_Click reads Params each time it
            // opens a connection, and btnParams is enabled only in the Idle state.
            ParamsForm form = new ParamsForm(Params);
            form.ShowDialog(this);
            form.Dispose();
        }


        // Очистка окна вывода результата, по кнопке 
        private void btnClr_Click(object sender, EventArgs e)
        {
            tbResult.Clear();
        }
        #endregion Extra_handlers
    }
}
