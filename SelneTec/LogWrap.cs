/*
 * Wraps a Loger so callers can log whether or not a logger is present. Each level method returns
 * silently when no Loger is held; otherwise it prefixes the configured name, formats any arguments
 * and forwards the text. Init must run first, and Dispose only drops the reference without closing
 * the Loger.
 */
using System;

namespace SelneTec
{
	internal class LogWrap : IDisposable
    {
		private Loger Log;
		private string Name;

		public void Init(Loger log, string name)
		{
			this.Log = log;
			this.Name = name;
		}

		public Loger GetLogObject()
		{
			return Log;
		}

		public void Dispose()
		{
			this.Log = null;
		}

		public void Info(string msg, params Object[] args)
		{
			if (Log == null)
				return;

			// With no arguments the message is passed through unformatted, so braces in it need no
			// escaping.
			Log.Info(args.Length == 0 ? AddName(msg) : String.Format(AddName(msg), args));
		}

		public void Warning(string msg, params Object[] args)
		{
			if (Log == null)
				return;

			Log.Warning(args.Length == 0 ? AddName(msg) : String.Format(AddName(msg), args));
		}

		public void Error(string msg, params Object[] args)
		{
			if (Log == null)
				return;

			Log.Error(args.Length == 0 ? AddName(msg) : String.Format(AddName(msg), args));
		}

		public void Debug(string msg, params Object[] args)
		{
			if (Log == null)
				return;

			Log.Debug(args.Length == 0 ? AddName(msg) : String.Format(AddName(msg), args));
		}

        private string AddName(string msg)
        {
            if (Name == String.Empty)
                return msg;

            return Name + ", " + msg;
        }
    }
}
