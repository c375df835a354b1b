namespace ZenriZa
{
public partial class MainForm
    {
        #region Data

        // структуры отражают элементы выбора группы операций, операции и валюты
        // переопределенный ToString определяет строку в выпадающем списке выбора
        private class OpType    // группа операций
        {
            public readonly string Name;
            public readonly ETypes Type;
            public OpType(string name, ETypes type)
            {
                Name = name;
                Type = type;
            }
            public override string ToString()
            {
                return Name;
            }
            public enum ETypes
            {
                DC2 = 0,
                DC4 = 1,
                ADM = 2,
            }
        }

        // структура операции
        private class OperationData
        {
            public readonly string Name;    // название операции
            public readonly string EcrName; // команда, передаваемая в ECR-объект
            public readonly EOpFields Fields;// используемые, видимые поля ввода
            public readonly ExecInitDelegate fInit;  // инициализация
            public readonly ExecEndDelegate fStart; // запуск выполнения операции

            public OperationData(string name, string ecr_name, EOpFields fields, ExecInitDelegate f_init, ExecEndDelegate f_start)
            {
                Name = name;
                EcrName = ecr_name;
                Fields = fields;
                fInit = f_init;
                fStart = f_start;
            }
            public override string ToString()
            {
                return Name;
            }
            public bool CheckField(EOpFields field)
            {
                // Returns true only when every bit of field is set. With a combined mask, all of
                // its bits must be present, and EOpFields.None always yields true.
                return (Fields & field) == field;
            }
        }


        // запись о выборе валюты в списке валют
        private class CurrencyData
        {
            public readonly string Name;    // название в выпадающем списке
            public readonly int    Code;    // ISO-код валюты
            public CurrencyData(string name, int code)
            {
                Name = name;
                Code = code;
            }
            public override string ToString()
            {
                return Name;
            }
        }
        #endregion

        #region Helpers
        // Вывод на экран кодированной ошибки
        private static class Ret
        {
            /// <summary>
            /// These are static readonly fields rather than constants, so they cannot serve as case
            /// labels in a switch.
            /// </summary>
            public static readonly int Ok   =  1;
            public static readonly int None =  0;
            public static string ToString(int r)
            {
                // Ok and None are tested first, so codes 1 and 0 never reach the hex form.
                if (r == Ok ) return "ok";
                if (r == None) return "none";
                // The sign bit is dropped. Bits 16–30 form the first group and bits 0–15 the
                // second, each shown as four hex digits. For example, 0x80120034 prints as
                // "E:0012:0034".
                return string.Format("E:{0,4:X4}:{1,4:X4}", (uint)(r >> 16 & 0x7FFF), r & 0xFFFF);
            }
        }
        #endregion

        #region States_strings
        // состояния ECR-объекта
        private enum EEcrState
        {
            Idle            = 0,    // не осуществляет операцию
            Opening         = 1,    // открытие соединения
            Ready           = 2,    // готовность
            WaitContinue    = 3,    // Ожидание решения о продолжении. В частности, ожидание решения об отмене операции.
            OperationInit   = 4,    // инициализация операции
            OperationStart  = 5,    // Старт выполнения операции
            ForcedCancel    = 6,    // Обработка принудительной отмены операции
            SendEot         = 7,    // отправка EOT
            Closing         = 8,    // закрытие соединения
        }
        #endregion

        #region Operation_commands
        // команды ECR-объекта
        public enum ECmd
        {
            Open     = 0,   // запрос открытия
            Start    = 1,   // запуск операции
            Continue = 2,   // разрешить продолжение выполнения команды
            Cancel   = 3,   // запрос принудительной отмены
            Close    = 4,   // запрос завершения
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Takes a result code and returns a code. OperationData keeps one as the start step of an
        /// operation.
        /// </summary>
        private delegate int ExecEndDelegate(int result);
        /// <summary>
        /// The init step receives the operation name and is passed the start step.
        /// </summary>
        private delegate int ExecInitDelegate(string name, ExecEndDelegate f_start);

        #endregion

        #region Tables
        // перечень полей, возможных в одной операции. При выборе операции, вызывает функция cbOperation_SelectedIndexChanged, которая
        // в соответствии с данными из этого перечня управляет видимостью нужных полей ввода и очищает содержимое полей ввода
        [System.Flags]
        public enum EOpFields
        {
            /// <summary>
            /// Each value is a single bit, so fields can be combined with | and tested by
            /// CheckField. A new field needs the next unused bit.
            /// </summary>
            None        = 0x0000,
            Amount      = 0x0001,
            NewAmount   = 0x0002,
            Currency    = 0x0004,
            SesNo       = 0x0008,
            RcptNo      = 0x0010,
            MerchName   = 0x0020,
            Rrn         = 0x0040,
            Acode       = 0x0080,
            AppName     = 0x0100,
            TermId      = 0x0200,
            UaidCan     = 0x0400,
        }
        #endregion
    }
}
