/*
 * Holds one message as a fixed table of named, tagged fields and converts it to and from a
 * tag=value byte stream kept in a single MemoryStream. Callers set fields, call Make and take the
 * bytes from GetStream; for input they write bytes into GetStream, call Parse and read the fields
 * back. Fields are separated by FS; BIN and PBIN fields carry a decimal length after ':' so their
 * content may hold any byte, while other fields end at the next FS. Text is Windows-1251 and BIN
 * values are held as hex strings.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace SelneTec
{
	internal class Packet : IDisposable
	{
		private const int EncodingTableId = 1251;

		/// <summary>
		/// Initial capacity only; the stream grows when a packet is longer.
		/// </summary>
		private const int DefBufSize = 65535;

		/// <summary>
		/// N and AN are sent as plain text, PBIN as text with a length prefix, and BIN as raw bytes
		/// with a length prefix while held as hex; None is returned only for tags missing from the
		/// table.
		/// </summary>
		public enum FieldType { N, AN, PBIN, BIN, None }

		// Управляющий символ принятого пакета (результат Parse)
		public enum EPktCode
		{
			Resp		= ECtrlSymbols.STX,		// Пакет ответа
			PosState	= ECtrlSymbols.ETB,		// Пакет состояния терминала
		}

		public class FieldData
		{
			public readonly string		Name;
			public readonly string		Tag;
			public readonly int			MaxLen;
			public readonly FieldType	Type;

			/// <summary>
			/// Never null after construction; Make sends a field only when this differs from
			/// string.Empty.
			/// </summary>
			public string Value;

			public FieldData(string name, string tag, int max_len, FieldType type)
			{
				this.Name	= name;
				this.Tag	= tag;
				this.MaxLen	= max_len;
				this.Type	= type;
				this.Value	= String.Empty;
			}
		}

		/// <summary>
		/// List order is wire order: Make emits non-empty fields in this sequence, and lookups stop
		/// at the first matching name or tag. A MaxLen of -1 marks the two length-prefixed fields.
		/// </summary>
		private List<FieldData> Fields = new List<FieldData>
		{
			new FieldData("SessionNo",				"00",	6,		FieldType.N),
			new FieldData("PAN",					"01",	20,		FieldType.N),
			new FieldData("CardHolder",				"02",	30,		FieldType.AN),
			new FieldData("OPER",					"03",	1,		FieldType.AN),
			new FieldData("CARD_NAME",				"04",	30,		FieldType.AN),
			new FieldData("AMOUNT",					"05",	12,		FieldType.N),
			new FieldData("RCODE",					"06",	3,		FieldType.AN),
			new FieldData("ACODE",					"07",	9,		FieldType.N),
			new FieldData("FLAG",					"10",	1,		FieldType.N),

			new FieldData("NEW_AMOUNT",				"15",	15,		FieldType.N),
			new FieldData("CHEQUE_NO",				"17",	6,		FieldType.N),
			new FieldData("SessionNo_Orig",			"18",	6,		FieldType.N),
			new FieldData("RRN",					"43",	12,		FieldType.AN),
			new FieldData("ACCNO",					"44",	2,		FieldType.AN),

			new FieldData("KKM_TermName",			"49",	8,		FieldType.AN),
			new FieldData("Term_Id",				"50",	8,		FieldType.AN),
			new FieldData("Merch_Id",				"51",	15,		FieldType.AN),
			new FieldData("Currency",				"52",	3,		FieldType.N),

			new FieldData("Currency_Name",			"53",	23,		FieldType.AN),
			new FieldData("Sursh_Amt",				"54",	12,		FieldType.N),
			new FieldData("CountDown_AMT",			"55",	12,		FieldType.N),
			new FieldData("Bonus_AMT",				"56",	12,		FieldType.N),
			new FieldData("AUTH_AMT",				"57",	12,		FieldType.N),

			new FieldData("RRN_2",					"58",	12,		FieldType.AN),
			new FieldData("DATE_TIME_TRANS",		"59",	14,		FieldType.N),
			new FieldData("EXP_DATE",				"60",	4,		FieldType.N),
			new FieldData("CHEQUE_CNT",				"61",	1,		FieldType.N),

			new FieldData("KKM_VER",				"62",	20,		FieldType.AN),
			new FieldData("KKM_INFO",				"63",	80,		FieldType.AN),

			new FieldData("TIME_WAIT_RESULT_OPER",	"64",	5,		FieldType.N),
			new FieldData("TERM_SERIAL_NO",			"65",	20,		FieldType.AN),
			new FieldData("TID_LIST",				"66",	150,	FieldType.AN),

			new FieldData("PIN_ENTRY",				"BLV01",1,		FieldType.AN),
			new FieldData("USED_CARD",				"BLV02",1,		FieldType.AN),
			new FieldData("SIG_CHECK",				"BLV03",1,		FieldType.AN),
			new FieldData("TERM_TOTALS",			"BLV04",600,	FieldType.AN),
			new FieldData("TERM_TOTALS_OW",			"EXT04",600,	FieldType.AN),
			new FieldData("APP_ID",					"BLV05",20,		FieldType.AN),
			new FieldData("APP_LABEL",				"BLV06",20,		FieldType.AN),
			new FieldData("APP_CRYPTOGRAM",			"BLV07",20,		FieldType.AN),

			new FieldData("PRN1",					"PRN1",	150, 	FieldType.AN),
			new FieldData("PRN2",					"PRN2",	150, 	FieldType.AN),
			new FieldData("PRN3",					"PRN3",	150, 	FieldType.AN),
			new FieldData("PRN4",					"PRN4",	150, 	FieldType.AN),
			new FieldData("PRN5",					"PRN5",	150, 	FieldType.AN),

			new FieldData("SRVS",					"SRVS",	150, 	FieldType.AN),
			new FieldData("SRVSRSP",				"SRVSRSP",150, 	FieldType.AN),

			new FieldData("MS3",					"MS3",	80, 	FieldType.AN),
			new FieldData("CHID",					"CHID",	30, 	FieldType.AN),
			new FieldData("CHPC",					"CHPC",	30, 	FieldType.AN),
			new FieldData("DISCONT",				"DISCONT",80, 	FieldType.AN),

			new FieldData("Receipt",				"RCPT",	-1,		FieldType.PBIN),
			new FieldData("AMM_APP",				"AMM_APP",8,	FieldType.AN),
			new FieldData("DGS",					"DGS",	10,		FieldType.N),

			new FieldData("BinDATA",				"BINDATA",-1,	FieldType.BIN),

			new FieldData("IDAuthRes",				"IDAUTHRES",1,	FieldType.N),
			new FieldData("AUTHDATA",				"AUTHDATA",7,	FieldType.N),

			new FieldData("PosState",				"PosState",150,	FieldType.AN),
			new FieldData("PosStateMsg",			"PosStateMsg",150,	FieldType.AN),

			new FieldData("ipayDocId",				"ipayDocId",20,	FieldType.AN),
			new FieldData("ipayStatus",				"ipayStatus",10,	FieldType.AN),
			new FieldData("ipayResAuthCode",		"ipayResAuthCode",5,	FieldType.AN),
			new FieldData("ipayAmount",				"ipayAmount",12,	FieldType.N),
			new FieldData("ipayInvoice",			"ipayInvoice",12,	FieldType.N),
			new FieldData("ipayPmtId",				"ipayPmtId",5,	FieldType.AN)
		};

		private MemoryStream Strm = new MemoryStream(DefBufSize);
		private LogWrap Log = new LogWrap();

		internal enum Err : uint
		{
			UnknownName,			// Неизвестное имя
			UnknownTag,				// Неизвестный тэг
			NoBinSize,				// Нет размера бинарных данных
			NoFS,					// Нет FieldSeparator после поля
			InvalidBinSize,			// Неверный размер бинарных данных
			InternalException,		// Внутренняя ошибка
			InvalidLen,				// Неверная длина
		}

		public Packet(Loger log)
		{
			this.Log.Init(log, "pkt");
		}

		private int MakeErr(Err err)
		{
			return Ret.MakeErr(PObj.Packet, (uint)err);
		}

		public void Dispose()
		{
			Log.Dispose();
			Strm.Dispose();
		}

		public MemoryStream GetStream()
		{
			return Strm;
		}

		/// <summary>
		/// Parse calls Clear(true, false) so received bytes stay in the stream while old field
		/// values are wiped.
		/// </summary>
		public void Clear(bool fields = true, bool strm = true)
		{
			if (fields)
			{
				for(int i = 0; i < Fields.Count; i++)
					Fields[i].Value = string.Empty;
			}

			if (strm)
				Strm.SetLength(0);
		}

		/// <summary>
		/// Copies by tag, so dst ends with exactly this packet's values, and its stream is emptied
		/// too.
		/// </summary>
		public void CopyTo(Packet dst)
		{
			dst.Clear();

			for (int i = 0; i < Fields.Count; i++)
				dst.SetByTag(Fields[i].Tag, Fields[i].Value);
		}

		/// <summary>
		/// Returns the value's length on success, so an empty field yields 0; an unknown name
		/// yields UnknownName with an empty value.
		/// </summary>
		public int GetByName(string name, out string value)
		{
			var ret = MakeErr(Err.UnknownName);
			value = string.Empty;

			for (int i = 0; i < Fields.Count; i++)
			{
				if (Fields[i].Name == name)
				{
					value = Fields[i].Value;
					ret = value.Length;
					break;
				}
			}

			return ret;
		}

		public int GetByTag(string tag, out string value)
		{
			var ret = MakeErr(Err.UnknownTag);
			value = string.Empty;

			for (int i = 0; i < Fields.Count; i++)
			{
				if (Fields[i].Tag == tag)
				{
					value = Fields[i].Value;
					ret = value.Length;
					break;
				}
			}

			return ret;
		}

		public int SetByName(string name, string value)
		{
			var ret = MakeErr(Err.UnknownName);

			for (int i = 0; i < Fields.Count; i++)
			{
				if (Fields[i].Name == name)
				{
					Fields[i].Value = value;
					ret = Ret.Ok;
					break;
				}
			}

			return ret;
		}

		public int SetByTag(string tag, string value)
		{
			var ret = MakeErr(Err.UnknownTag);

			for (int i = 0; i < Fields.Count; i++)
			{
				if (Fields[i].Tag == tag)
				{
					Fields[i].Value = value;
					ret = Ret.Ok;
					break;
				}
			}

			return ret;
		}

		private FieldType GetFieldTypeByTag(string tag)
		{
			var type = FieldType.None;

			for (int i = 0; i < Fields.Count; i++)
			{
				if (Fields[i].Tag == tag)
				{
					type = Fields[i].Type;
					break;
				}
			}

			return type;
		}

		/// <summary>
		/// Writes two lowercase hex digits per byte, high nibble first: bytes 0x3A, 0xF0 become
		/// "3af0".
		/// </summary>
		private string BinToHexString(byte[] bytes, int start, int cnt)
		{
			char[] res = new char[cnt * 2];
			byte b;

			for (int i = start, n = 0; cnt > 0; --cnt)
			{
				b = (byte)(bytes[i] >> 4);

				res[n] = (char)(b > 9 ? b - 10 + 'a' : b + '0');

				b = (byte)(bytes[i] & 0xF);

				res[++n] = (char)(b > 9 ? b - 10 + 'a' : b + '0');

				i++;
				n++;
			}

			return (new string(res));
		}

		/// <summary>
		/// Accepts upper or lower case digits: "3AF0" gives 0x3A, 0xF0. An empty or odd-length
		/// string yields an empty array, so Make then sends that BIN field as ":0=" with no data.
		/// </summary>
		private byte[] HexStringToBin(string str)
		{
			if (str.Length == 0 || (str.Length % 2) != 0)
				return (new byte[0]);

			var res = new byte[str.Length / 2];
			char c;

			for (int i = 0, n = 0; i < res.Length; i++)
			{
				c = str[n];
                
				// Characters above '9' are letters, above 'Z' lowercase a-f and otherwise
				// uppercase A-F; the result fills the high nibble.
				res[i] = (byte)((c > '9' ? c > 'Z' ? c - 'a' + 10 : c - 'A' + 10 : c - '0') << 4);

				c = str[++n];

				res[i] |= (byte)(c > '9' ? c > 'Z' ? c - 'a' + 10 : c - 'A' + 10 : c - '0');

				n++;
			}

			return res;
		}

		/// <summary>
		/// Rebuilds the stream from scratch and returns its total length with Position left at 0;
		/// with add_hdr the first two bytes hold the big-endian count of everything after them, STX
		/// included.
		/// </summary>
		public int Make(bool add_hdr = true)
		{
			try
			{
				Strm.SetLength(0);

				if (add_hdr)
				{
					Strm.WriteByte(0x00);						// длина
					Strm.WriteByte(0x00);
					Strm.WriteByte((byte)ECtrlSymbols.STX);
				}

				bool find = false;

				for (int i = 0; i < Fields.Count; i++)
				{
					if (Fields[i].Value != string.Empty)
					{
						if (find)
							Strm.WriteByte((byte)ECtrlSymbols.FS);

						Strm.Write(Encoding.GetEncoding(EncodingTableId).GetBytes(Fields[i].Tag), 0, Fields[i].Tag.Length);

						if (Fields[i].Type == FieldType.BIN)
						{
							var bin = HexStringToBin(Fields[i].Value);
							var sz = bin.Length.ToString();

							Strm.WriteByte((byte)':');
							Strm.Write(Encoding.GetEncoding(EncodingTableId).GetBytes(sz), 0, sz.Length);

							Log.Debug($"'{Fields[i].Tag}', BIN size:{sz}");

							Strm.WriteByte((byte)'=');
							Strm.Write(bin, 0, bin.Length);
						}
						else if (Fields[i].Type == FieldType.PBIN)
						{
							// The PBIN length is the character count, which in this single-byte
							// encoding equals the byte count Parse reads back.
							var sz = Fields[i].Value.Length.ToString();

							Strm.WriteByte((byte)':');
							Strm.Write(Encoding.GetEncoding(EncodingTableId).GetBytes(sz), 0, sz.Length);

							Log.Debug($"'{Fields[i].Tag}', PBIN size:{sz}");

							Strm.WriteByte((byte)'=');
							Strm.Write(Encoding.GetEncoding(EncodingTableId).GetBytes(Fields[i].Value), 0, Fields[i].Value.Length);
						}
						else
						{
							Log.Debug($"'{Fields[i].Tag}' = '{Fields[i].Value}'");

							Strm.WriteByte((byte)'=');
							Strm.Write(Encoding.GetEncoding(EncodingTableId).GetBytes(Fields[i].Value), 0, Fields[i].Value.Length);
						}

						find = true;
					}
				}

				if (add_hdr)
				{
					// Example: OPER "S" and AMOUNT "100" give STX, "03=S", FS, "05=100", 12 bytes
					// after the length, so the header is 0x00 0x0C and Make returns 14.
					long len = Strm.Length - 2;

					Strm.Position = 0;
					Strm.WriteByte((byte)((len >> 8) & 0xFF));
					Strm.WriteByte((byte)((len >> 0) & 0xFF));
				}

				Strm.Position = 0;

				return (int)Strm.Length;
			}
			catch (Exception)
			{
				return MakeErr(Err.InternalException);
			}
		}

		/// <summary>
		/// Decodes the stream up to Length whatever its Position. With hdr_present it returns the
		/// control byte at offset 2, comparable with EPktCode; without a header it returns 0 on
		/// success.
		/// </summary>
		public int Parse(bool hdr_present = true)
		{
			int ret = 0;

			try
			{
				Clear(true, false);

				int size, rpos, epos, lf;

				// GetBuffer returns the underlying array, which may be longer than Length, so
				// every search below is bounded by size.
				byte[] buff = Strm.GetBuffer();

				if (hdr_present)
				{
					if (Strm.Length < 3)
						return MakeErr(Err.InvalidLen);

					size = buff[0];
					size <<= 8;
					size |= buff[1];

					ret = buff[2];

					// A length of 1 covers only the control byte, so there are no fields to read.
					if (size == 1)
						return ret;

					if (size > (Strm.Length - 2))
						return MakeErr(Err.InvalidLen);

					// size becomes the end index: for header 0x00 0x0C, size is 14, bytes 3 to 13
					// are parsed, and Length must be at least 14.
					size += 2;

					rpos = 3;
				}
				else
				{
					size = (int)Strm.Length;
					rpos = 0;
				}

				while (rpos < size)
				{
					epos = Array.IndexOf<byte>(buff, (byte)'=', rpos, size - rpos);
					if (epos < 0)
						break;

					// A ':' before the '=' splits the tag from a decimal length, as in
					// "BINDATA:4=" followed by 4 raw bytes.
					lf = Array.IndexOf<byte>(buff, (byte)':', rpos, epos - rpos);

					int tsize = (lf < 0) ? (epos - rpos) : (lf - rpos);

					string tag = Encoding.GetEncoding(EncodingTableId).GetString(buff, rpos, tsize);
					string value;

					if (GetFieldTypeByTag(tag) == FieldType.BIN)
					{
						if (lf < 0)
							return MakeErr(Err.NoBinSize);

						lf++;

						if (!Int32.TryParse(Encoding.GetEncoding(EncodingTableId).GetString(buff, lf, epos - lf), out tsize))
							return MakeErr(Err.InvalidBinSize);

						rpos = epos + 1;

						// The declared length must fit in what remains of the packet, so a count
						// past the end is rejected before any read.
						if (tsize < 0 || tsize > size - rpos)
							return MakeErr(Err.InvalidBinSize);

						value = BinToHexString(buff, rpos, tsize);
						SetByTag(tag, value);

						Log.Debug($"'{tag}', BIN size:{tsize}");
					}
					else if (GetFieldTypeByTag(tag) == FieldType.PBIN)
					{
						if (lf < 0)
							return MakeErr(Err.NoBinSize);

						lf++;

						if (!Int32.TryParse(Encoding.GetEncoding(EncodingTableId).GetString(buff, lf, epos - lf), out tsize))
							return MakeErr(Err.InvalidBinSize);

						rpos = epos + 1;

						if (tsize < 0 || tsize > size - rpos)
							return MakeErr(Err.InvalidBinSize);

						value = Encoding.GetEncoding(EncodingTableId).GetString(buff, rpos, tsize);
						SetByTag(tag, value);

						Log.Debug($"'{tag}', PBIN size:{tsize}");
					}
					else
					{
						rpos = epos + 1;

						// A plain value runs to the next FS or the end, so it cannot contain FS;
						// length-prefixed fields can.
						epos = Array.IndexOf<byte>(buff, (byte)ECtrlSymbols.FS, rpos, size - rpos);

						tsize = (epos < 0) ? (size - rpos) : (epos - rpos);

						value = Encoding.GetEncoding(EncodingTableId).GetString(buff, rpos, tsize);
						// For an unknown tag SetByTag finds no field, so the value is dropped and
						// parsing continues.
						SetByTag(tag, value);

						Log.Debug($"'{tag}' = '{value}'");
					}

					// rpos now points past the value; any byte there other than FS ends parsing
					// with NoFS.
					rpos += tsize;

					if (rpos < size)
					{
						if (buff[rpos] != (byte)ECtrlSymbols.FS)
							return MakeErr(Err.NoFS);
						else
							rpos++;
					}
				}
			}
			catch (Exception)
			{
				ret = MakeErr(Err.InternalException);
			}

			return ret;
		}
	}
}
