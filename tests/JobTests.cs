/*
 * The tests drive the library's Ecr object the way the program does, mostly through Link with a
 * Terminal thread on the far end of tcp_in, and check the rsp fields, receipts, states and session
 * file each job leaves. A few tests use MainForm, UaidForm, ComParams and Loger directly. Every
 * command run through Link waits at most 20 seconds for its onExecEnd, so a lost answer fails the
 * test instead of hanging it. Each Link gets its own port and temporary folder, so no test sees
 * another's files or connection.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelneTec;
using Xunit;

namespace ZenriZa.Tests
{
	// One test a job of the program (shared/jobs.md), through the library as the program joins it
	public class JobTests
	{
		[Fact]
		public void Start_ShowsVersionAndIdleState_AndClearEmptiesOutput()
		{
			var form = new MainForm();
			try
			{
				form.Show();
				// Show raises Load, and DoEvents then handles the queued messages, so the version
				// text and status are in place before they are read.
				Application.DoEvents();
				var result = (TextBox)form.Controls.Find("tbResult", true).Single();
				var status = (StatusStrip)form.Controls.Find("ssStatus", true).Single();
				Assert.StartsWith("'version':'", result.Text);
				Assert.Equal("Простой", status.Items[0].Text);

				((Button)form.Controls.Find("btnClr", true).Single()).PerformClick();
				Assert.Equal(string.Empty, result.Text);

				// Terminal joins receipt lines with "\n\r". The assertion expects Windows "\r\n"
				// breaks around each line, and the braces come back unchanged, not read as format
				// placeholders.
				form.Result_AppendReceipt("ЧЕК {1}\n\rИТОГ: 5}");	// the terminal's text, braces too
				Assert.Contains("\r\nЧЕК {1}\r\nИТОГ: 5}\r\n", result.Text);
			}
			finally
			{
				Application.Exit();	// MainForm disposes its Ecr object on ApplicationExit
				File.Delete(Application.StartupPath + "\\" + "ecr1.txt");	// the log, beside the test host
			}
		}

		[Fact]
		public void ComParams_SavedAndLoaded_DefaultsWhenAbsentOrBroken()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
			var p = new ComParams(path) { ConnType = ComParams.ConnType_TcpIn, TcpInAdr = "127.0.0.1", TcpInPort = "6000", SerialPort = "ttyS1" };
			p.Save();
			var q = new ComParams(path);
			q.Load();
			Assert.Equal(new[] { "tcp_in", "127.0.0.1", "6000", "ttyS1" }, new[] { q.ConnType, q.TcpInAdr, q.TcpInPort, q.SerialPort });

			// A cut-off XML file, so Load must fail part way through.
			File.WriteAllText(path, "<ComParams><ConnType>");
			q.Load();
			// After the failed Load the values are the defaults, not the ones just saved.
			Assert.Equal(new[] { "serial", "0.0.0.0", "5555" }, new[] { q.ConnType, q.TcpInAdr, q.TcpInPort });
			q.TcpInPort = "6001";
			q.Save();	// over the broken file, that Load has let go
			// p reads the same path again, which shows that q's Save wrote a readable file over
			// the broken one.
			p.Load();
			Assert.Equal("6001", p.TcpInPort);

			string shown = null;	// a file that cannot be written: the user is told
			// This is a Forms Timer, so it ticks on the UI thread while the modal message box runs
			// its own loop. That is how the handler can close the box; without it, Save would
			// block the test.
			using (var closer = new Timer { Interval = 100 })
			{
				closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms) if (f.Modal) { shown = f.Text; f.Close(); return; } };
				closer.Start();
				// The path runs through the .cfg file as if it were a folder, so the write cannot
				// succeed.
				new ComParams(Path.Combine(path, "ecr1.cfg")).Save();
			}
			Assert.Equal("Параметры передачи ответа", shown);

			File.Delete(path);
			p.Load();
			// With no file at all, Load again gives defaults, here for the serial settings.
			Assert.Equal(new[] { "serial", "com1", "115200" }, new[] { p.ConnType, p.SerialPort, p.SerialBaud });
		}

		[Fact]
		public void TcpIn_OpensWhenTerminalConnects_ClosesToIdle()
		{
			using (var link = new Link())
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Exec(Ecr.ECmd.Close));
				Link.Until(() => link.State == Link.Idle);
				// States records every onStateChanged. Once the leading Idle values are skipped,
				// the exact sequence is 1, 2, 8, 0.
				Assert.Equal(new[] { Link.Opening, Link.Ready, Link.Closing, Link.Idle }, link.States.SkipWhile(s => s == Link.Idle));

				link.Open();
				// Start runs only the init phase. No Continue follows, so the terminal never gets
				// the request before Close.
				Assert.Equal(Ret.Ok, link.Start("sale"));			// the operation waits for Continue
				Assert.Equal(Ret.Ok, link.Exec(Ecr.ECmd.Close));
				Link.Until(() => link.State == Link.Idle);			// and stays closed
			}
		}

		[Theory]
		[InlineData("tcp_in", "ip", "999.0.0.1", 7, 1)]			// CommSockIn, InvalidAdr
		[InlineData("tcp_in", "port", "x", 7, 3)]				// CommSockIn, InvalidPort
		[InlineData("serial", "port", "/dev/ttyNONE", 6, 5)]	// CommSerial, OpenError: no such serial line
		public void Open_WithBadParams_EndsInErrorAndIdle(string type, string name, string value, int obj, uint err)
		{
			// No terminal is started, because each case must fail in Open before any peer matters.
			using (var link = new Link(terminal: false))
			{
				// This overrides the tcp_in type that Link set. The valid baud leaves the named
				// field as the only bad value.
				link.Ecr.SetValue("comm.type", type);
				link.Ecr.SetValue("comm.baud", "9600");
				link.Ecr.SetValue("comm." + name, value);
				Assert.Equal(Ret.MakeErr((PObj)obj, err), link.Exec(Ecr.ECmd.Open));
				Link.Until(() => link.State == Link.Idle);
			}
		}

		[Fact]
		public void Sale_PrintsReceiptAndResponseFields()
		{
			using (var link = new Link())
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Operation("sale", "AMOUNT", "12500", "Currency", "980"));
				// Terminal echoes every request field and sets its result field to OK, so AMOUNT,
				// Currency and the operation code come back as the library sent them.
				Assert.Equal(new[] { "OK", "12500", "980", "S" }, new[] { link.Get("rsp.RCODE"), link.Get("rsp.AMOUNT"), link.Get("rsp.Currency"), link.Get("rsp.OPER") });
				// The terminal makes up the RRN from the date and session, so only its presence is
				// checked.
				Assert.NotEqual(string.Empty, link.Get("rsp.RRN"));
				// Unlike MainForm's display, rsp.Receipt keeps the terminal's "\n\r" breaks.
				Assert.Contains("\n\rСУММА: 12500\n\r", link.Get("rsp.Receipt"));
				Assert.Equal(string.Empty, File.ReadAllText(link.SessionFile));
			}
		}

		[Fact]
		public void DataEntrySale_ReportsTerminalState()
		{
			using (var link = new Link())
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Operation("sale_crb", "AMOUNT", "999", "Currency_Name", "Shop {1}"));
				string state;
				// Terminal sends exactly one ETB status packet per operation. Link joins its state
				// and message with '|'.
				Assert.True(link.PosStates.TryTake(out state));
				Assert.Equal("WaitCard|Ожидание карты", state);
				Assert.Equal(new[] { "OK", "999", "Shop {1}" }, new[] { link.Get("rsp.RCODE"), link.Get("rsp.AMOUNT"), link.Get("rsp.Currency_Name") });
			}
		}

		[Fact]
		public void CloseDay_AdministrativeOperation()
		{
			using (var link = new Link())
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Operation("close_day"));
				Assert.Equal(new[] { "OK", "L" }, new[] { link.Get("rsp.RCODE"), link.Get("rsp.OPER") });
				Assert.NotEqual(string.Empty, link.Get("rsp.Receipt"));
			}
		}

		[Fact]
		public void RunApp_And_ReturnToAmm_EndWithoutResult()
		{
			using (var link = new Link())
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Operation("run_app", "AMM_APP", "APP1"));
				// return_to_amm uses Start alone, with no Continue.
				Assert.Equal(Ret.Ok, link.Start("return_to_amm"));
				Assert.Equal(Ret.Ok, link.Operation("connection_check"));	// the link is still in step
			}
		}

		[Fact]
		public void ReadUaid_GathersBinDataOverPackets_AndUaidFormShowsIt()
		{
			// The two pictures differ in size, so they can be matched to their PictureBoxes later.
			byte[] face = Png(48, 48), sign = Png(30, 10);
			// Each data group wraps its value in a nested tag, as Tlv builds them. The
			// random-pixel portrait makes the whole file larger than one 4096-byte BINDATA piece.
			byte[] card = Tlv(0x61, Encoding.ASCII.GetBytes("P<UKRTEST<<CARD")).Concat(Tlv(0x65, Tlv(0x5F40, face))).Concat(Tlv(0x67, Tlv(0x5F43, sign))).ToArray();
			// Terminal therefore sends at least two result packets, each acknowledged, and the
			// library must join their BINDATA.
			Assert.True(card.Length > 4096);

			string hex;
			using (var link = new Link(card: card))
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Operation("read_uaid", "DGS", "65535", "AUTHDATA", "0123456"));
				hex = link.Get("rsp.BinDATA");
			}
			// The joined value is the whole card as lowercase hex, checked byte for byte.
			Assert.Equal(BitConverter.ToString(card).Replace("-", "").ToLowerInvariant(), hex);

			using (var form = new UaidForm(hex))
			{
				string text = form.Controls.OfType<TextBox>().Single().Text;
				Assert.Contains("DG1, MRZ\r\n50 3C 55 4B 52 54 45 53 54 3C 3C 43 41 52 44    | P<UKRTEST<<CARD\r\n", text);
				Assert.Contains("DG5, Displayed Portrait\r\n5F 40 ", text);
				Assert.Contains("DG7, Displayed Signature or Usual Mark", text);
				var images = form.Controls.OfType<PictureBox>().Select(pb => pb.Image.Size).ToArray();
				// The boxes are sorted by width because their order in Controls is not fixed by
				// the test.
				Assert.Equal(new[] { new Size(30, 10), new Size(48, 48) }, images.OrderBy(s => s.Width));
			}
			// a portrait that the platform cannot decode (JPEG 2000): no picture, the rest is still shown
			card = Tlv(0x65, Tlv(0x5F40, new byte[] { 0, 0, 0, 0x0C, 0x6A, 0x50, 0x20, 0x20 })).Concat(Tlv(0x67, Tlv(0x5F43, sign))).ToArray();
			// This hex is uppercase, while the first form got lowercase.
			using (var form = new UaidForm(BitConverter.ToString(card).Replace("-", "")))
			{
				// The length 82 00 08 is Tlv's three-byte form for the eight value bytes.
				Assert.Contains("DG5, Displayed Portrait\r\n5F 40 82 00 08 00 00 00 0C 6A 50 20 20 ", form.Controls.OfType<TextBox>().Single().Text);
				Assert.Equal(new[] { new Size(30, 10) }, form.Controls.OfType<PictureBox>().Where(pb => pb.Image != null).Select(pb => pb.Image.Size));
			}
		}

		[Fact]
		public void Cancel_ThenForcedCancelReversesTheUnfinishedSale()
		{
			// After its ETB status, Terminal polls up to 1000 ms for an EOT, which gives Cancel
			// time to land.
			using (var link = new Link(delay: 1000))
			{
				link.Open();
				Assert.Equal(Ret.Ok, link.Start("sale"));
				string session = link.Get("rsp.SessionNo");
				link.Ecr.SetValue("req.AMOUNT", "7700");
				// Continue is sent without Link.Exec, so its end stays queued while the test waits
				// for the card state.
				Assert.Equal(Ret.None, link.Ecr.Exec((int)Ecr.ECmd.Continue, null));
				string state;
				Assert.True(link.PosStates.TryTake(out state, 20000));	// the terminal waits for the card
				link.Ecr.Exec((int)Ecr.ECmd.Cancel, null);

				// The first onExecEnd belongs to Continue, cut short by the user.
				Assert.Equal(Ret.MakeErr(PObj.Comm, (uint)Comm.Err.UserCancel), link.End()[0]);
				// A second onExecEnd follows with state ForcedCancel. Terminal stored the sale in
				// its Journal before the ETB. The reversal's tag 18 names that session, so
				// Terminal copies its 7700 amount back.
				Assert.Equal(new[] { Ret.Ok, Link.ForcedCancel }, link.End());
				Assert.Equal(new[] { "OK", "7700", session }, new[] { link.Get("rsp.RCODE"), link.Get("rsp.AMOUNT"), link.Get("rsp.SessionNo_Orig") });
				Assert.Contains("ОТМЕНА", link.Get("rsp.Receipt"));
				Assert.Equal(string.Empty, File.ReadAllText(link.SessionFile));
			}
		}

		[Fact]
		public void LogFile_HoldsTheExchangeAtTheChosenLevel()
		{
			string log;
			DateTime start = DateTime.Now;
			using (var link = new Link())
			{
				log = Path.Combine(link.Dir, "ecr.txt");
				Assert.Equal(Ret.Ok, link.Ecr.SetValue("log.path", log));
				Assert.Equal(Ret.Ok, link.Ecr.SetValue("log.level", "info"));
				link.Open();
			}
			string text = File.ReadAllText(log);
			Assert.Contains(", I: tcp_in, link up", text);
			Assert.DoesNotContain(", D: ", text);
			// The first 23 characters are the timestamp. It must fall between one second before
			// the test started and now.
			Assert.InRange(DateTime.ParseExact(text.Substring(0, 23), "dd/MM/yyyy HH:mm:ss.fff", null), start.AddSeconds(-1), DateTime.Now);	// 24 hours

			using (var loger = new Loger())	// a new path that cannot be opened (a folder): the log stays closed
			{
				Assert.Equal(Ret.Ok, loger.SetValue("path", log));
				Assert.Equal(Ret.Ok, loger.SetValue("level", "debug"));
				// A folder cannot be opened as a log file, so SetValue returns a negative code.
				Assert.True(loger.SetValue("path", Path.GetDirectoryName(log)) < 0);
				// The test fails if this call throws.
				loger.Debug("not written");
			}
		}

		private static byte[] Png(int w, int h)
		{
			// Seeding with the width draws the same picture on every run.
			var rnd = new Random(w);
			using (var bmp = new Bitmap(w, h))
			using (var m = new MemoryStream())
			{
				for (int x = 0; x < w; x++)
					for (int y = 0; y < h; y++)
						bmp.SetPixel(x, y, Color.FromArgb(rnd.Next(0x1000000) | unchecked((int)0xFF000000)));
				bmp.Save(m, ImageFormat.Png);
				return m.ToArray();
			}
		}

		/// <summary>
		/// Tags above 0xFF take two bytes, high byte first. The length is always 0x82 plus two
		/// bytes, so values up to 65535 bytes fit. For example, Tlv(0x5F40, 8 bytes) gives 5F 40 82
		/// 00 08 followed by the value.
		/// </summary>
		private static byte[] Tlv(int tag, byte[] value)
		{
			var tlv = new MemoryStream();
			if (tag > 0xFF)
				tlv.WriteByte((byte)(tag >> 8));
			tlv.WriteByte((byte)tag);
			tlv.Write(new byte[] { 0x82, (byte)(value.Length >> 8), (byte)value.Length }, 0, 3);
			tlv.Write(value, 0, value.Length);
			return tlv.ToArray();
		}
	}
}
