namespace ZenriZa.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenriZa.Properties.Resources", typeof(Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отмена.
        /// </summary>
        internal static string btnCancel {
            get {
                return ResourceManager.GetString("btnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очистить.
        /// </summary>
        internal static string btnClr {
            get {
                return ResourceManager.GetString("btnClr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отключиться.
        /// </summary>
        internal static string btnComm_Disconnect {
            get {
                return ResourceManager.GetString("btnComm_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Соединиться.
        /// </summary>
        internal static string btnComm_Connect {
            get {
                return ResourceManager.GetString("btnComm_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Начать.
        /// </summary>
        internal static string btnGo {
            get {
                return ResourceManager.GetString("btnGo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Готово.
        /// </summary>
        internal static string btnOk {
            get {
                return ResourceManager.GetString("btnOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EUR.
        /// </summary>
        internal static string Currency_EUR {
            get {
                return ResourceManager.GetString("Currency_EUR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RUB.
        /// </summary>
        internal static string Currency_RUB {
            get {
                return ResourceManager.GetString("Currency_RUB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UAH.
        /// </summary>
        internal static string Currency_UAH {
            get {
                return ResourceManager.GetString("Currency_UAH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USD.
        /// </summary>
        internal static string Currency_USD {
            get {
                return ResourceManager.GetString("Currency_USD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принудительная отмена завершена!.
        /// </summary>
        internal static string ForcedCancelDone {
            get {
                return ResourceManager.GetString("ForcedCancelDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметры передачи ответа.
        /// </summary>
        internal static string frmParams {
            get {
                return ResourceManager.GetString("frmParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Входные данные операции.
        /// </summary>
        internal static string frmUaid {
            get {
                return ResourceManager.GetString("frmUaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Код авторизации:.
        /// </summary>
        internal static string lAcode {
            get {
                return ResourceManager.GetString("lAcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма:.
        /// </summary>
        internal static string lAmount {
            get {
                return ResourceManager.GetString("lAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Приложение:.
        /// </summary>
        internal static string lAppName {
            get {
                return ResourceManager.GetString("lAppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Комиссия:.
        /// </summary>
        internal static string lCommission {
            get {
                return ResourceManager.GetString("lCommission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Валюта:.
        /// </summary>
        internal static string lCurrency {
            get {
                return ResourceManager.GetString("lCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Имя торговой точки:.
        /// </summary>
        internal static string lMerchName {
            get {
                return ResourceManager.GetString("lMerchName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новая сумма:.
        /// </summary>
        internal static string lNewAmount {
            get {
                return ResourceManager.GetString("lNewAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операция:.
        /// </summary>
        internal static string lOperation {
            get {
                return ResourceManager.GetString("lOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Код операции:.
        /// </summary>
        internal static string lOpType {
            get {
                return ResourceManager.GetString("lOpType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер чека:.
        /// </summary>
        internal static string lRcptNo {
            get {
                return ResourceManager.GetString("lRcptNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Референс:.
        /// </summary>
        internal static string lRrn {
            get {
                return ResourceManager.GetString("lRrn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скорость:.
        /// </summary>
        internal static string lSerialBaud {
            get {
                return ResourceManager.GetString("lSerialBaud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт:.
        /// </summary>
        internal static string lSerialPort {
            get {
                return ResourceManager.GetString("lSerialPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сигналы:.
        /// </summary>
        internal static string lSerialSignal {
            get {
                return ResourceManager.GetString("lSerialSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер сессии:.
        /// </summary>
        internal static string lSesNo {
            get {
                return ResourceManager.GetString("lSesNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ip адрес:.
        /// </summary>
        internal static string lTcpInAdr {
            get {
                return ResourceManager.GetString("lTcpInAdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт:.
        /// </summary>
        internal static string lTcpInPort {
            get {
                return ResourceManager.GetString("lTcpInPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торговая точка:.
        /// </summary>
        internal static string lTermId {
            get {
                return ResourceManager.GetString("lTermId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UAID для отмены:.
        /// </summary>
        internal static string lUaidCan {
            get {
                return ResourceManager.GetString("lUaidCan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Откл. ДС.
        /// </summary>
        internal static string OpAdd_Acd {
            get {
                return ResourceManager.GetString("OpAdd_Acd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Доплата.
        /// </summary>
        internal static string OpAdjust {
            get {
                return ResourceManager.GetString("OpAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Баланс.
        /// </summary>
        internal static string OpBalance {
            get {
                return ResourceManager.GetString("OpBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отмена.
        /// </summary>
        internal static string OpCancel {
            get {
                return ResourceManager.GetString("OpCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выдача наличных.
        /// </summary>
        internal static string OpCash {
            get {
                return ResourceManager.GetString("OpCash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Идентификация.
        /// </summary>
        internal static string OpClientIdentify {
            get {
                return ResourceManager.GetString("OpClientIdentify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие дня.
        /// </summary>
        internal static string OpCloseDay {
            get {
                return ResourceManager.GetString("OpCloseDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершение.
        /// </summary>
        internal static string OpCompletion {
            get {
                return ResourceManager.GetString("OpCompletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка связи.
        /// </summary>
        internal static string OpConnectionCheck {
            get {
                return ResourceManager.GetString("OpConnectionCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внесение.
        /// </summary>
        internal static string OpDeposit {
            get {
                return ResourceManager.GetString("OpDeposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Получить список терминалов.
        /// </summary>
        internal static string OpGetTermIds {
            get {
                return ResourceManager.GetString("OpGetTermIds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка ключей.
        /// </summary>
        internal static string OpKeyDl {
            get {
                return ResourceManager.GetString("OpKeyDl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изменить пароль.
        /// </summary>
        internal static string OpPinChange {
            get {
                return ResourceManager.GetString("OpPinChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Установка пароля.
        /// </summary>
        internal static string OpPinSet {
            get {
                return ResourceManager.GetString("OpPinSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Предавторизация.
        /// </summary>
        internal static string OpPreauth {
            get {
                return ResourceManager.GetString("OpPreauth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Получить UAID.
        /// </summary>
        internal static string OpReadUaid {
            get {
                return ResourceManager.GetString("OpReadUaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Копия транзакции.
        /// </summary>
        internal static string OpReceiptCopy {
            get {
                return ResourceManager.GetString("OpReceiptCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зачисление.
        /// </summary>
        internal static string OpRefund {
            get {
                return ResourceManager.GetString("OpRefund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отчет.
        /// </summary>
        internal static string OpReportCopy {
            get {
                return ResourceManager.GetString("OpReportCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Возврат наличных.
        /// </summary>
        internal static string OpReturnToAmm {
            get {
                return ResourceManager.GetString("OpReturnToAmm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Разворот.
        /// </summary>
        internal static string OpReversal {
            get {
                return ResourceManager.GetString("OpReversal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск приложения.
        /// </summary>
        internal static string OpRunApp {
            get {
                return ResourceManager.GetString("OpRunApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Продажа.
        /// </summary>
        internal static string OpSale {
            get {
                return ResourceManager.GetString("OpSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Краткий чек.
        /// </summary>
        internal static string OpShortReport {
            get {
                return ResourceManager.GetString("OpShortReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Блокировка терминала.
        /// </summary>
        internal static string OpTermBlock {
            get {
                return ResourceManager.GetString("OpTermBlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Административная транзакция.
        /// </summary>
        internal static string OpType_Adm {
            get {
                return ResourceManager.GetString("OpType_Adm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Транзакция с вводом данных.
        /// </summary>
        internal static string OpType_DC2 {
            get {
                return ResourceManager.GetString("OpType_DC2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запрос данных.
        /// </summary>
        internal static string OpType_DC4 {
            get {
                return ResourceManager.GetString("OpType_DC4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка.
        /// </summary>
        internal static string OpVerify {
            get {
                return ResourceManager.GetString("OpVerify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка рабочих ключей.
        /// </summary>
        internal static string OpWdDl {
            get {
                return ResourceManager.GetString("OpWdDl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Последовательный порт.
        /// </summary>
        internal static string rbSerial {
            get {
                return ResourceManager.GetString("rbSerial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Как TCP-сервер.
        /// </summary>
        internal static string rbTcpIn {
            get {
                return ResourceManager.GetString("rbTcpIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершение.
        /// </summary>
        internal static string State_Closing {
            get {
                return ResourceManager.GetString("State_Closing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принудительная отмена.
        /// </summary>
        internal static string State_ForcedCancel {
            get {
                return ResourceManager.GetString("State_ForcedCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Простой.
        /// </summary>
        internal static string State_Idle {
            get {
                return ResourceManager.GetString("State_Idle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Установление связи.
        /// </summary>
        internal static string State_Opening {
            get {
                return ResourceManager.GetString("State_Opening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Инициализация операции.
        /// </summary>
        internal static string State_OperationInit {
            get {
                return ResourceManager.GetString("State_OperationInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ожидание завершения.
        /// </summary>
        internal static string State_OperationStart {
            get {
                return ResourceManager.GetString("State_OperationStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Готовность.
        /// </summary>
        internal static string State_Ready {
            get {
                return ResourceManager.GetString("State_Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправка EOT.
        /// </summary>
        internal static string State_SendEot {
            get {
                return ResourceManager.GetString("State_SendEot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ожидание продолжения.
        /// </summary>
        internal static string State_WaitContinue {
            get {
                return ResourceManager.GetString("State_WaitContinue", resourceCulture);
            }
        }
    }
}
