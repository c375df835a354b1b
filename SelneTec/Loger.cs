/*
 * Writes timestamped, level-filtered lines to a file configured through two string variables:
 * setting "path" opens the file, and setting "level" chooses how much is written. A level is
 * accepted only after a path has been stored; until then the level stays None and nothing is
 * written. One lock object is taken around changes to the writer and level and around each write,
 * and every line is flushed as soon as it is written.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace SelneTec
{
	internal class Loger : IDisposable
	{
		private const string DateTimeFormat = "dd/MM/yyyy HH:mm:ss.fff, ";

		private const string VarName_Path	= "path";
		private const string VarName_Level	= "level";

		private string Path;

		private enum LevelEnum { None = 0, Error = 1, Warning = 2, Info = 3, Debug = 4 }
		/// <summary>
		/// Lookup is case-sensitive, so "Info" is rejected with InvalidLevel while "info" is
		/// accepted.
		/// </summary>
		private Dictionary<string, LevelEnum> Levels = new Dictionary<string, LevelEnum>
		{
			{ "none",		LevelEnum.None },
			{ "error",		LevelEnum.Error },
			{ "warning",	LevelEnum.Warning },
			{ "info",		LevelEnum.Info },
			{ "debug",		LevelEnum.Debug }
		};
		private LevelEnum Level;
		private string LevelStr = "none";

		protected FileStream	fStream;
		protected StreamWriter	streamWr;

		private object locker = new object();

		private enum Err
		{
			UnknownVar,
			LogCreate,
			InvalidLevel,
			PathNotSet,
		}

		private int MakeErr(Err err)
		{
			return Ret.MakeErr(PObj.Log, (uint)err);
		}

		public int SetValue(string name, string value)
		{
			switch(name)
			{
				case VarName_Path:
					return Open(value);

				case VarName_Level:
				{
					// Path is stored only after a file has opened, so a level is refused until
					// some Open has succeeded.
					if (string.IsNullOrEmpty(this.Path))
						return MakeErr(Err.PathNotSet);

					if (Levels.ContainsKey(value))
					{
						lock(locker)
						{
							this.Level = Levels[value];
						}
						this.LevelStr = value;

						return Ret.Ok;
					}
					else
						return MakeErr(Err.InvalidLevel);
				}

				default:
					return MakeErr(Err.UnknownVar);
			}
		}

		public int GetValue(string name, out string value)
		{
			value = string.Empty;
			switch(name)
			{
				case VarName_Path:
					value = this.Path;
					return Ret.Ok;

				case VarName_Level:
					value = this.LevelStr;
					return Ret.Ok;

				default:
					return MakeErr(Err.UnknownVar);
			}
		}

		private int Open(string log_path)
		{
            int ret = Ret.Ok;

			Close();

			lock(this.locker)
			{
				try
				{
					// FileMode.Create truncates an existing file, so each "path" setting starts an
					// empty log; text is written as Windows-1251.
					this.fStream = new FileStream(log_path, FileMode.Create);
					this.streamWr = new StreamWriter(this.fStream, Encoding.GetEncoding(1251));
					this.Path = log_path;
				}
				catch (Exception)
				{
					ret = MakeErr(Err.LogCreate);
				}
			}

			return ret;
		}

		private void Close()
		{
			lock(locker)
			{
				if (this.streamWr != null)
				{
					try
					{
						this.streamWr.Flush();
						this.streamWr.Close();
					}
					catch
					{
					}

					this.streamWr = null;
				}

				if (fStream != null)
				{
					try
					{
						this.fStream.Flush();
						this.fStream.Close();
					}
					catch
					{
					}

					this.fStream = null;
				}
			}
		}

		private void Write(string level, string msg)
		{
			if (this.streamWr == null)	// the last path could not be opened
				return;

			// Each line holds the local time as day/month/year hour:minute:second.millisecond, the
			// one-letter level, a colon and the message; callers already hold the lock.
			this.streamWr.WriteLine(DateTime.Now.ToString(DateTimeFormat) + level + ": " + msg);
			this.streamWr.Flush();
		}

		public void Information(string msg)
		{
			lock(this.locker)
			{
				if (this.Level >= LevelEnum.Info)
					Write("I", msg);
			}
		}

		public void Info(string msg)
		{
			Information(msg);
		}

		public void Warning(string msg)
		{
			lock(this.locker)
			{
				if (this.Level >= LevelEnum.Warning)
					Write("W", msg);
			}
		}

		public void Error(string msg)
		{
			lock(this.locker)
			{
				if (this.Level >= LevelEnum.Error)
					Write("E", msg);
			}
		}

		public void Debug(string msg)
		{
			lock(this.locker)
			{
				if (this.Level >= LevelEnum.Debug)
					Write("D", msg);
			}
		}

		public void Dispose()
		{
			Close();
		}
	}
}
