using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SelneTec;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenriZa.Tests
{
	// The library's Ecr object with its events, listening on tcp_in at 127.0.0.1 and a free port, as the
	// program joins them; the terminal stand-in connects to it unless the test plays the peer itself.
	internal sealed class Link : IDisposable
	{
		public const int Idle = 0, Opening = 1, Ready = 2, ForcedCancel = 6, Closing = 8;

		public readonly Ecr Ecr = new Ecr();
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "zenriza-tests", Guid.NewGuid().ToString());
		public readonly BlockingCollection<int[]> Ends = new BlockingCollection<int[]>();	// onExecEnd: result, state
		public readonly BlockingCollection<int> States = new BlockingCollection<int>();
		public readonly BlockingCollection<string> PosStates = new BlockingCollection<string>();
		public readonly int Port;
		private static readonly HashSet<int> UsedPorts = new HashSet<int>();	// stand-ins of ended tests still call theirs
		public volatile int State;

		public Link(int delay = 0, byte[] card = null, bool terminal = true)
		{
			do
			{
				var l = new TcpListener(IPAddress.Loopback, 0);
				l.Start();
				Port = ((IPEndPoint)l.LocalEndpoint).Port;
				l.Stop();
			}
			while (!UsedPorts.Add(Port));

			Directory.CreateDirectory(Dir);
			Ecr.onExecEnd += (r, s, arg) => Ends.Add(new[] { r, s });
			Ecr.onStateChanged += s => { State = s; States.Add(s); };
			Ecr.onPosStateChanged += (s, m) => PosStates.Add(s + "|" + m);
			Ecr.SetValue("session_data_path", SessionFile);
			Ecr.SetValue("comm.type", "tcp_in");
			Ecr.SetValue("comm.ip", "127.0.0.1");
			Ecr.SetValue("comm.port", Port.ToString());

			if (terminal)
				new Thread(new Terminal("127.0.0.1", Port, card, delay).Run) { IsBackground = true }.Start();
		}

		public string SessionFile { get { return Path.Combine(Dir, "ecr.sn"); } }

		// sends the command and waits for its onExecEnd
		public int Exec(Ecr.ECmd cmd)
		{
			// Ret.None means the command was accepted; its result arrives only through onExecEnd.
			Assert.Equal(Ret.None, Ecr.Exec((int)cmd, null));
			return End()[0];
		}

		public int[] End()
		{
			int[] end;
			Assert.True(Ends.TryTake(out end, 20000), "no onExecEnd");
			return end;
		}

		public void Open()
		{
			Assert.Equal(Ret.Ok, Exec(Ecr.ECmd.Open));
			Until(() => State == Ready);
		}

		// init phase, then the request's fields (name, value, ...) and Continue, as MainForm.StdOperation_*
		public int Start(string operation)
		{
			// The previous operation's end can come before the return to Ready, and Start is
			// refused in any other state.
			Until(() => State == Ready);
			Ecr.SetValue("req", "");
			Ecr.SetValue("operation", operation);
			return Exec(Ecr.ECmd.Start);
		}

		public int Operation(string operation, params string[] req)
		{
			int r = Start(operation);
			// A refused init phase sets no fields and sends no Continue.
			if (r < 0)
				return r;
			for (int i = 0; i + 1 < req.Length; i += 2)
				Ecr.SetValue("req." + req[i], req[i + 1]);
			return Exec(Ecr.ECmd.Continue);
		}

		public string Get(string name)
		{
			string value;
			Ecr.GetValue(name, out value);
			return value;
		}

		public static void Until(Func<bool> done)
		{
			var sw = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(sw.ElapsedMilliseconds < 20000, "timeout");
				Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			Ecr.Dispose();
		}
	}
}
