// Stand-in for the card payment terminal (POS): a plain replacement of the device, not the device.
// It connects to the program's TCP server (tcp_in) and plays the terminal's side of the protocol as
// the library speaks it: ACK, the '?' packet with a new session number, the request, one status packet,
// the result computed from the request (fields echoed, receipt, BINDATA of the card file), EOT.
//
// Terminal.exe [--host 127.0.0.1] [--port 5555] [--card FILE] [--delay MS]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
	public class Terminal
	{
		private const byte STX = 0x02, EOT = 0x04, ACK = 0x06, DC2 = 0x12, DC4 = 0x14, ETB = 0x17, SYN = 0x16, FS = 0x1C;
		private const int BinPieceSize = 4096;
		private static readonly Encoding Enc = Encoding.GetEncoding(1251);

		// receipt lines: tag, label
		private static readonly string[,] RcptFields =
		{
			{ "00", "СЕССИЯ" }, { "18", "ИСХ. СЕССИЯ" }, { "50", "ТЕРМИНАЛ" }, { "17", "ЧЕК" }, { "05", "СУММА" },
			{ "15", "НОВАЯ СУММА" }, { "52", "ВАЛЮТА" }, { "43", "RRN" }, { "07", "КОД АВТ." }
		};

		private readonly string Host;
		private readonly int Port;
		private readonly byte[] Card;	// card chip data groups (BER-TLV) or null
		private readonly int Delay;		// ms before the result

		private readonly Dictionary<string, Dictionary<string, string>> Journal = new Dictionary<string, Dictionary<string, string>>();
		private int SessionNo;
		private Socket Sock;

		public Terminal(string host, int port, byte[] card, int delay)
		{
			Host = host;
			Port = port;
			Card = card;
			Delay = delay;
		}

		public static void Main(string[] args)
		{
			string host = "127.0.0.1", card = null;
			int port = 5555, delay = 0;

			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--host": host = args[i + 1]; break;
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--card": card = args[i + 1]; break;
					case "--delay": delay = int.Parse(args[i + 1]); break;
					default:
						Console.Error.WriteLine("usage: Terminal.exe [--host ADR] [--port N] [--card FILE] [--delay MS]");
						return;
				}
			}

			new Terminal(host, port, card == null ? null : File.ReadAllBytes(card), delay).Run();
		}

		// connects to the program (again and again, while it does not listen) and answers it
		public void Run()
		{
			while (true)
			{
				try
				{
					using (var client = new TcpClient())
					{
						client.Connect(Host, Port);
						Sock = client.Client;
						Console.WriteLine("connected to {0}:{1}", Host, Port);
						while (true)
							Dialogue(ReadFrame());
					}
				}
				catch (Exception ex)
				{
					if (Sock != null)
						Console.WriteLine("link closed: " + ex.Message);
					Sock = null;
				}
				Thread.Sleep(500);
			}
		}

		private void Dialogue(byte[] frame)
		{
			// DC4, DC2 and SYN start an operation; CAN, EOT and the rest get no answer
			if (frame.Length != 1)
				return;
			byte sym = frame[0];
			if (sym != DC4 && sym != DC2 && sym != SYN)
				return;

			Send(ACK);
			string ses = (++SessionNo).ToString();
			Send(MakePacket(STX, new Dictionary<string, string> { { "00", ses }, { "03", "?" } }, null));
			if (!ReadFrame().SequenceEqual(new[] { ACK }))
				return;

			frame = ReadFrame();
			if (frame.Length < 2 || frame[0] != STX)
				return;
			Send(ACK);

			var req = ParseFields(frame);
			string op;
			req.TryGetValue("03", out op);
			Console.WriteLine("session {0}: request '{1}'", ses, op);
			if (sym == SYN || op == "O")	// run_app, terminal_block: no result
				return;
			Journal[ses] = req;

			Send(MakePacket(ETB, new Dictionary<string, string> { { "PosState", "WaitCard" }, { "PosStateMsg", "Ожидание карты" } }, null));

			// an EOT from the program while waiting: the operation is cancelled
			if (Delay > 0 && Sock.Poll(Delay * 1000, SelectMode.SelectRead) && ReadFrame().SequenceEqual(new[] { EOT }))
			{
				Console.WriteLine("session {0}: cancelled", ses);
				return;
			}

			foreach (var pkt in Result(ses, op, req))
			{
				Send(pkt);
				if (!ReadFrame().SequenceEqual(new[] { ACK }))
					return;
			}
			Send(EOT);
		}

		private IEnumerable<byte[]> Result(string ses, string op, Dictionary<string, string> req)
		{
			var rsp = new Dictionary<string, string>(req);	// the request's own fields echoed
			rsp["00"] = ses;
			rsp["06"] = "OK";

			string title = "ОПЕРАЦИЯ '" + op + "'";
			Dictionary<string, string> orig = null;
			if (op == "r")
			{
				string orig_ses;
				req.TryGetValue("18", out orig_ses);
				if (orig_ses != ses && orig_ses != null && Journal.TryGetValue(orig_ses, out orig) && orig.ContainsKey("05"))
					rsp["05"] = orig["05"];
				title = "ОТМЕНА (РЕВЕРС)";
			}
			if ((op == "r" && orig == null) || (op == "U" && Card == null))
				rsp["06"] = "ERR";

			if (!rsp.ContainsKey("43"))
				rsp["43"] = DateTime.Now.ToString("yyMMdd") + ses.PadLeft(6, '0');
			if (!rsp.ContainsKey("07"))
				rsp["07"] = (int.Parse(ses) * 7919 % 1000000).ToString("D6");

			if (rsp["06"] == "OK")
			{
				var lines = new List<string> { "*** POS STAND-IN ***", title };
				for (int i = 0; i < RcptFields.GetLength(0); i++)
					if (rsp.ContainsKey(RcptFields[i, 0]))
						lines.Add(RcptFields[i, 1] + ": " + rsp[RcptFields[i, 0]]);
				lines.Add("ОДОБРЕНО");
				rsp["RCPT"] = string.Join("\n\r", lines);
			}

			if (op != "U" || Card == null)
			{
				yield return MakePacket(STX, rsp, null);
				yield break;
			}

			// card data: in pieces, each in its own result packet
			for (int pos = 0; pos < Card.Length; pos += BinPieceSize)
				yield return MakePacket(STX, rsp, Card.Skip(pos).Take(BinPieceSize).ToArray());
		}

		private static byte[] MakePacket(byte code, Dictionary<string, string> fields, byte[] bin)
		{
			var m = new MemoryStream();
			m.WriteByte(0);
			m.WriteByte(0);
			m.WriteByte(code);
			foreach (var f in fields)
			{
				byte[] v = Enc.GetBytes(f.Value);
				Write(m, (m.Length > 3 ? "\x1C" : "") + f.Key + (f.Key == "RCPT" ? ":" + v.Length : "") + "=");
				m.Write(v, 0, v.Length);
			}
			if (bin != null)
			{
				Write(m, "\x1C" + "BINDATA:" + bin.Length + "=");
				m.Write(bin, 0, bin.Length);
			}

			byte[] pkt = m.ToArray();
			pkt[0] = (byte)((pkt.Length - 2) >> 8);
			pkt[1] = (byte)(pkt.Length - 2);
			return pkt;
		}

		private static void Write(MemoryStream m, string s)
		{
			byte[] b = Enc.GetBytes(s);
			m.Write(b, 0, b.Length);
		}

		// TAG=VALUE fields separated by FS; TAG:SIZE=BYTES for binary ones
		private static Dictionary<string, string> ParseFields(byte[] frame)
		{
			var fields = new Dictionary<string, string>();
			for (int pos = 1; pos < frame.Length; )
			{
				int eq = Array.IndexOf(frame, (byte)'=', pos);
				if (eq < 0)
					break;
				string tag = Enc.GetString(frame, pos, eq - pos);
				int colon = tag.IndexOf(':');
				int end = (colon < 0) ? Array.IndexOf(frame, FS, eq) : eq + 1 + int.Parse(tag.Substring(colon + 1));
				if (end < 0)
					end = frame.Length;
				fields[(colon < 0) ? tag : tag.Substring(0, colon)] = Enc.GetString(frame, eq + 1, end - eq - 1);
				pos = end + 1;
			}
			return fields;
		}

		private byte[] ReadFrame()
		{
			byte[] len = ReadExact(2);
			return ReadExact((len[0] << 8) | len[1]);
		}

		private byte[] ReadExact(int n)
		{
			var buf = new byte[n];
			for (int i = 0; i < n; )
			{
				int r = Sock.Receive(buf, i, n - i, SocketFlags.None);
				if (r <= 0)
					throw new IOException("closed by the program");
				i += r;
			}
			return buf;
		}

		private void Send(byte sym)
		{
			Send(new byte[] { 0, 1, sym });
		}

		private void Send(byte[] frame)
		{
			Sock.Send(frame);
		}
	}
}
