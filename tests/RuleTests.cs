/*
 * The tests check the library parts below the jobs one at a time: Packet making and parsing, Ecr's
 * refusal of bad names, values and commands, the Comm wait for an ACK, and Ret's text form. The
 * Packet tests use no socket: Received writes a whole frame into a fresh Packet's stream for Parse
 * to read. Only the ACK test connects, and it plays the terminal itself against a Link started
 * without one.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using SelneTec;
using Xunit;

namespace ZenriZa.Tests
{
	// The rules, branches and error paths that the jobs rest on
	public class RuleTests
	{
		private static readonly Encoding Enc = Encoding.GetEncoding(1251);

		/// <summary>
		/// The frame includes its two length bytes, as it would arrive from the line.
		/// </summary>
		private static Packet Received(byte[] frame)
		{
			var pkt = new Packet(new Loger());
			pkt.GetStream().Write(frame, 0, frame.Length);
			return pkt;
		}

		[Fact]
		public void Packet_MakeThenParse_KeepsTextPbinAndBinFields()
		{
			var made = new Packet(new Loger());
			made.SetByName("SessionNo", "42");
			made.SetByName("AMOUNT", "100");
			made.SetByName("Receipt", "ЧЕК=1\n\rИТОГ");
			made.SetByName("BinDATA", "3d1c00ff");		// '=' and FS inside the data
			int size = made.Make(true);

			// The received frame is exactly the bytes that Make produced.
			var rx = Received(made.GetStream().ToArray());
			Assert.Equal(size, rx.GetStream().Length);
			Assert.Equal((int)Packet.EPktCode.Resp, rx.Parse(true));
			foreach (var name in new[] { "SessionNo", "AMOUNT", "Receipt", "BinDATA" })
			{
				string a, b;
				made.GetByName(name, out a);
				rx.GetByName(name, out b);
				Assert.Equal(a, b);
			}

			// A one-byte frame parses to its control symbol rather than to a packet code.
			Assert.Equal((int)ECtrlSymbols.EOT, Received(new byte[] { 0, 1, 4 }).Parse(true));
		}

		/// <summary>
		/// Traces of the cases. Length 10 with nine bytes after it is short. In "RCPT:1=ab" the
		/// declared 1 byte is "a", and then "b" stands where FS must be. "BINDATA:9=ab" declares
		/// nine bytes but has two.
		/// </summary>
		[Theory]
		[InlineData("\u0000\u0001", "InvalidLen")]							// frame too short
		[InlineData("\u0000\u000A\u0002AMOUNT=1", "InvalidLen")]			// shorter than its length
		[InlineData("\u0000\u000A\u0002RCPT:1=ab", "NoFS")]
		[InlineData("\u0000\u000B\u0002BINDATA=ab", "NoBinSize")]
		[InlineData("\u0000\u000D\u0002BINDATA:9=ab", "InvalidBinSize")]
		public void Packet_Parse_RefusesBadFrames(string frame, string err)
		{
			// Enum.Parse turns the error's name into its code.
			Assert.Equal(Ret.MakeErr(PObj.Packet, (uint)Enum.Parse(typeof(Packet.Err), err)), Received(Enc.GetBytes(frame)).Parse(true));
		}

		[Theory]
		[InlineData(false, "foo", "1", 1, 0)]				// Main, UnknownVar
		[InlineData(false, "foo.bar", "1", 1, 1)]			// Main, UnknownPool
		[InlineData(true, "foo.bar", "", 1, 1)]
		[InlineData(false, "operation", "fly", 1, 8)]		// Main, InvalidOpType
		[InlineData(false, "t_make", "soon", 1, 7)]			// Main, InvalidValue
		[InlineData(false, "log.level", "debug", 3, 3)]		// Log, PathNotSet
		[InlineData(true, "rsp.NoSuch", "", 4, 0)]			// Packet, UnknownName
		public void Ecr_SetOrGetValue_Refused(bool get, string name, string value, int obj, uint err)
		{
			// For the get cases, value is only an output, and the test checks just the returned
			// code.
			using (var ecr = new Ecr())
				Assert.Equal(Ret.MakeErr((PObj)obj, err), get ? ecr.GetValue(name, out value) : ecr.SetValue(name, value));
		}

		[Theory]
		[InlineData(Ecr.ECmd.Start, 3)]		// UnexpectedCmd while idle
		[InlineData((Ecr.ECmd)7, 2)]			// UnknownCmd
		public void Ecr_Exec_RefusedByState(Ecr.ECmd cmd, uint err)
		{
			using (var ecr = new Ecr())
				Assert.Equal(Ret.MakeErr(PObj.Main, err), ecr.Exec((int)cmd, null));
		}

		// the test plays a terminal that stays silent, or answers the operation's DC4 with EOT
		[Theory]
		[InlineData(null, Comm.Err.RxTimeout)]
		[InlineData(new byte[] { 0, 1, 4 }, Comm.Err.RxEot)]
		public void Comm_WaitingAck_EndsOnTimeoutOrEot(byte[] answer, object err)
		{
			TcpClient peer = null;
			using (var link = new Link(terminal: false))
			{
				// A 300 ms ACK wait keeps the timeout case short.
				Assert.Equal(Ret.Ok, link.Ecr.SetValue("t_ack", "300"));
				Assert.Equal(Ret.None, link.Ecr.Exec((int)Ecr.ECmd.Open, null));
				// Open listens in the background, so connecting is retried until it succeeds. Only
				// then does Open's onExecEnd come.
				Link.Until(() => { try { peer = new TcpClient("127.0.0.1", link.Port); return true; } catch (SocketException) { return false; } });
				Assert.Equal(Ret.Ok, link.End()[0]);
				Link.Until(() => link.State == Link.Ready);

				link.Ecr.SetValue("operation", "sale");
				Assert.Equal(Ret.None, link.Ecr.Exec((int)Ecr.ECmd.Start, null));
				peer.ReceiveTimeout = 20000;
				var dc4 = new byte[3];
				// The operation starts with a three-byte frame: length 0, 1 and then DC4.
				peer.GetStream().Read(dc4, 0, 3);
				Assert.Equal(new byte[] { 0, 1, (byte)ECtrlSymbols.DC4 }, dc4);
				if (answer != null)
					peer.GetStream().Write(answer, 0, answer.Length);
				Assert.Equal(Ret.MakeErr(PObj.Comm, (uint)(Comm.Err)err), link.End()[0]);
			}
			peer.Close();	// after the Ecr object: a link lost before would make it listen again
		}

		[Theory]
		[InlineData(1, "ok (1)")]
		[InlineData(0, "none")]
		[InlineData(unchecked((int)0x80050005), "E:0005:0005")]
		public void Ret_ToString(int r, string text)
		{
			Assert.Equal(text, Ret.ToString(r));
		}
	}
}
