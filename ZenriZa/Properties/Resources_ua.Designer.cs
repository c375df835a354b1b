namespace ZenriZa.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources_ua {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources_ua() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenriZa.Properties.Resources.ua", typeof(Resources_ua).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Відміна.
        /// </summary>
        public static string btnCancel {
            get {
                return ResourceManager.GetString("btnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очистити.
        /// </summary>
        public static string btnClr {
            get {
                return ResourceManager.GetString("btnClr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Відключитись.
        /// </summary>
        public static string btnComm_Disconnect {
            get {
                return ResourceManager.GetString("btnComm_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to З&apos;єднатись.
        /// </summary>
        public static string btnComm_Connect {
            get {
                return ResourceManager.GetString("btnComm_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Початок.
        /// </summary>
        public static string btnGo {
            get {
                return ResourceManager.GetString("btnGo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Готово.
        /// </summary>
        public static string btnOk {
            get {
                return ResourceManager.GetString("btnOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EUR.
        /// </summary>
        public static string Currency_EUR {
            get {
                return ResourceManager.GetString("Currency_EUR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RUB.
        /// </summary>
        public static string Currency_RUB {
            get {
                return ResourceManager.GetString("Currency_RUB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UAH.
        /// </summary>
        public static string Currency_UAH {
            get {
                return ResourceManager.GetString("Currency_UAH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USD.
        /// </summary>
        public static string Currency_USD {
            get {
                return ResourceManager.GetString("Currency_USD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Примусове скасування завершено!.
        /// </summary>
        public static string ForcedCancelDone {
            get {
                return ResourceManager.GetString("ForcedCancelDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметри передачі відповіді.
        /// </summary>
        public static string frmParams {
            get {
                return ResourceManager.GetString("frmParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вихідні дані операції.
        /// </summary>
        public static string frmUaid {
            get {
                return ResourceManager.GetString("frmUaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Код авторизації:.
        /// </summary>
        public static string lAcode {
            get {
                return ResourceManager.GetString("lAcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сума:.
        /// </summary>
        public static string lAmount {
            get {
                return ResourceManager.GetString("lAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Додаток:.
        /// </summary>
        public static string lAppName {
            get {
                return ResourceManager.GetString("lAppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Комісія:.
        /// </summary>
        public static string lCommission {
            get {
                return ResourceManager.GetString("lCommission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Валюта:.
        /// </summary>
        public static string lCurrency {
            get {
                return ResourceManager.GetString("lCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Назва торгової точки:.
        /// </summary>
        public static string lMerchName {
            get {
                return ResourceManager.GetString("lMerchName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нова сума:.
        /// </summary>
        public static string lNewAmount {
            get {
                return ResourceManager.GetString("lNewAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операція:.
        /// </summary>
        public static string lOperation {
            get {
                return ResourceManager.GetString("lOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Код операції:.
        /// </summary>
        public static string lOpType {
            get {
                return ResourceManager.GetString("lOpType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер квитанції:.
        /// </summary>
        public static string lRcptNo {
            get {
                return ResourceManager.GetString("lRcptNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Референс:.
        /// </summary>
        public static string lRrn {
            get {
                return ResourceManager.GetString("lRrn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Швидкість:.
        /// </summary>
        public static string lSerialBaud {
            get {
                return ResourceManager.GetString("lSerialBaud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт:.
        /// </summary>
        public static string lSerialPort {
            get {
                return ResourceManager.GetString("lSerialPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сигнали:.
        /// </summary>
        public static string lSerialSignal {
            get {
                return ResourceManager.GetString("lSerialSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер сесії:.
        /// </summary>
        public static string lSesNo {
            get {
                return ResourceManager.GetString("lSesNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ip адреса:.
        /// </summary>
        public static string lTcpInAdr {
            get {
                return ResourceManager.GetString("lTcpInAdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт:.
        /// </summary>
        public static string lTcpInPort {
            get {
                return ResourceManager.GetString("lTcpInPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торгова точка:.
        /// </summary>
        public static string lTermId {
            get {
                return ResourceManager.GetString("lTermId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UAID для відміни:.
        /// </summary>
        public static string lUaidCan {
            get {
                return ResourceManager.GetString("lUaidCan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Відкл. ДС.
        /// </summary>
        public static string OpAdd_Acd {
            get {
                return ResourceManager.GetString("OpAdd_Acd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Доплата.
        /// </summary>
        public static string OpAdjust {
            get {
                return ResourceManager.GetString("OpAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Баланс.
        /// </summary>
        public static string OpBalance {
            get {
                return ResourceManager.GetString("OpBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Відміна.
        /// </summary>
        public static string OpCancel {
            get {
                return ResourceManager.GetString("OpCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Видача готівки.
        /// </summary>
        public static string OpCash {
            get {
                return ResourceManager.GetString("OpCash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ідентифікація.
        /// </summary>
        public static string OpClientIdentify {
            get {
                return ResourceManager.GetString("OpClientIdentify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закриття дня.
        /// </summary>
        public static string OpCloseDay {
            get {
                return ResourceManager.GetString("OpCloseDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершення.
        /// </summary>
        public static string OpCompletion {
            get {
                return ResourceManager.GetString("OpCompletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перевірка зв&apos;язку.
        /// </summary>
        public static string OpConnectionCheck {
            get {
                return ResourceManager.GetString("OpConnectionCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внесення.
        /// </summary>
        public static string OpDeposit {
            get {
                return ResourceManager.GetString("OpDeposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отримати список терміналів.
        /// </summary>
        public static string OpGetTermIds {
            get {
                return ResourceManager.GetString("OpGetTermIds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завантаження ключів.
        /// </summary>
        public static string OpKeyDl {
            get {
                return ResourceManager.GetString("OpKeyDl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зміна PIN.
        /// </summary>
        public static string OpPinChange {
            get {
                return ResourceManager.GetString("OpPinChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Встановлення PIN.
        /// </summary>
        public static string OpPinSet {
            get {
                return ResourceManager.GetString("OpPinSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Преавторизація.
        /// </summary>
        public static string OpPreauth {
            get {
                return ResourceManager.GetString("OpPreauth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отримати UAID.
        /// </summary>
        public static string OpReadUaid {
            get {
                return ResourceManager.GetString("OpReadUaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Копія транзакції.
        /// </summary>
        public static string OpReceiptCopy {
            get {
                return ResourceManager.GetString("OpReceiptCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зарахування.
        /// </summary>
        public static string OpRefund {
            get {
                return ResourceManager.GetString("OpRefund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Звіт.
        /// </summary>
        public static string OpReportCopy {
            get {
                return ResourceManager.GetString("OpReportCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Повернення готівки.
        /// </summary>
        public static string OpReturnToAmm {
            get {
                return ResourceManager.GetString("OpReturnToAmm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Розворот.
        /// </summary>
        public static string OpReversal {
            get {
                return ResourceManager.GetString("OpReversal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск додатку.
        /// </summary>
        public static string OpRunApp {
            get {
                return ResourceManager.GetString("OpRunApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Продаж.
        /// </summary>
        public static string OpSale {
            get {
                return ResourceManager.GetString("OpSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Коротка квитанція.
        /// </summary>
        public static string OpShortReport {
            get {
                return ResourceManager.GetString("OpShortReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Блокування терміналу.
        /// </summary>
        public static string OpTermBlock {
            get {
                return ResourceManager.GetString("OpTermBlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адміністративна транзакція.
        /// </summary>
        public static string OpType_Adm {
            get {
                return ResourceManager.GetString("OpType_Adm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Транзакція з введенням даних.
        /// </summary>
        public static string OpType_DC2 {
            get {
                return ResourceManager.GetString("OpType_DC2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запит даних.
        /// </summary>
        public static string OpType_DC4 {
            get {
                return ResourceManager.GetString("OpType_DC4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перевірка.
        /// </summary>
        public static string OpVerify {
            get {
                return ResourceManager.GetString("OpVerify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завантаження робочих ключів.
        /// </summary>
        public static string OpWdDl {
            get {
                return ResourceManager.GetString("OpWdDl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Послідовний порт.
        /// </summary>
        public static string rbSerial {
            get {
                return ResourceManager.GetString("rbSerial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Як TCP-сервер.
        /// </summary>
        public static string rbTcpIn {
            get {
                return ResourceManager.GetString("rbTcpIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершення.
        /// </summary>
        public static string State_Closing {
            get {
                return ResourceManager.GetString("State_Closing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Примусове скасування.
        /// </summary>
        public static string State_ForcedCancel {
            get {
                return ResourceManager.GetString("State_ForcedCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Простій.
        /// </summary>
        public static string State_Idle {
            get {
                return ResourceManager.GetString("State_Idle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Встановлення зв&apos;язку.
        /// </summary>
        public static string State_Opening {
            get {
                return ResourceManager.GetString("State_Opening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ініціалізація операції.
        /// </summary>
        public static string State_OperationInit {
            get {
                return ResourceManager.GetString("State_OperationInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очікування завершення.
        /// </summary>
        public static string State_OperationStart {
            get {
                return ResourceManager.GetString("State_OperationStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Готовність.
        /// </summary>
        public static string State_Ready {
            get {
                return ResourceManager.GetString("State_Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Відправка EOT.
        /// </summary>
        public static string State_SendEot {
            get {
                return ResourceManager.GetString("State_SendEot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очікування продовження.
        /// </summary>
        public static string State_WaitContinue {
            get {
                return ResourceManager.GetString("State_WaitContinue", resourceCulture);
            }
        }
    }
}
