/*
 * Holds connection settings for either a serial port or an incoming TCP endpoint and keeps them as
 * XML at the path given to the constructor. Load reads the file, copies each field from the
 * deserialized instance into this one, and falls back to the defaults on any failure. Save writes
 * the current public fields back and reports any error in a message box.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace ZenriZa
{
	[System.Serializable()]
	public class ComParams
	{
		public static readonly string ConnType_Serial = "serial";
		public static readonly string ConnType_TcpIn = "tcp_in";

		/// <summary>
		/// Being private, Path is not written by XmlSerializer, so the file never records its own
		/// location.
		/// </summary>
		private string Path;

		public string ConnType;
		public string SerialPort;
		public string SerialBaud;
		public string SerialSignal;
		public string TcpInAdr;
		public string TcpInPort;

		/// <summary>
		/// XmlSerializer uses this parameterless constructor to build the instance it deserializes,
		/// and that instance has no Path.
		/// </summary>
		public ComParams()
		{
			SetDefault();
		}

		public ComParams(string path)
		{
			Path = path;
			SetDefault();
		}

		void SetDefault()
		{
			ConnType = ConnType_Serial;
			SerialPort = "com1";
			SerialBaud = "115200";
			SerialSignal = "";
			TcpInAdr = "0.0.0.0";
			TcpInPort = "5555";
		}

		private void Set(ComParams p)
		{
			ConnType = p.ConnType;
			SerialPort = p.SerialPort;
			SerialBaud = p.SerialBaud;
			SerialSignal = p.SerialSignal;
			TcpInAdr = p.TcpInAdr;
			TcpInPort = p.TcpInPort;
		}

		public void Save()
		{
			try
			{
				XmlSerializer s = new XmlSerializer(typeof(ComParams));
				using (TextWriter w = new StreamWriter(Path))
					s.Serialize(w, this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Properties.Resources.frmParams);
			}
		}

		public void Load()
		{
			try
			{
				XmlSerializer s = new XmlSerializer(typeof(ComParams));
				using (FileStream w = new FileStream(Path, FileMode.Open))
				{
					XmlReaderSettings rs = new XmlReaderSettings();
					// DTDs are rejected and no resolver is set, so the reader fetches no external
					// entities or documents while parsing.
					rs.DtdProcessing = DtdProcessing.Prohibit;
					rs.XmlResolver = null;
					using (XmlReader r = XmlReader.Create(w, rs))
					{
						ComParams p = (ComParams)s.Deserialize(r);
						Set(p);
					}
				}
			}
			catch (Exception)
			{
				SetDefault();
			}
		}
	}
}
