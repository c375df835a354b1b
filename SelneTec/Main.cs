/*
 * Declares the shared vocabulary of the component: operation codes carried as single characters,
 * the PObj values passed to Ret.MakeErr to mark which object raised an error, the callbacks and
 * interface a communication channel implements, the string get/set contract, and the COM-visible
 * interface with its event interface for hosts that call Exec and receive onExecEnd, state and
 * terminal-state notifications.
 */
using System;
using System.Runtime.InteropServices;   // ComVisible ...

namespace SelneTec
{
	enum Operations
	{
		/// <summary>
		/// Each value is the character code of its letter, so (char)Operations.Sale gives 'S'.
		/// </summary>
		OpDataReq = '?',
		CashWithdrawal = 'H',
		BalanceReq = 'B',
		CardVerify = 'V',
		PinChange = 'p',
		PinSet = 's',
		Deposit = 'D',
		Sale = 'S',
		Refund = 'R',
		Preauthorisation = 'P',
		EndPreauthorisation = 'F',
		Cancel = 'C',
		CancelAfterClose = 'c',
		Correction = 'A',
		CheckConnection = 'v',
		DayClose = 'L',
		ReceiptCopy = 'Q',
		ReportCopy = 'q',
		KeyLoad = 'K',
		ParametersDownload = 'N',
		PrintReceiptCopy = 'X',
		ForcedCancel = 'r'
	}

	/// <summary>
	/// Main starts at 1, so the following members are numbered 2 to 7.
	/// </summary>
	enum PObj
	{
		Main = 1,
		StrValue,
		Log,
		Packet,
		Comm,
		CommSerial,
		CommSockIn
	}

	internal delegate void ICommState(int state);
	internal delegate void ICommRxData(byte[] data, int size);

	internal interface IComm : IDisposable
	{
		int Open(StrValuePool cfg);
		int Close();
		int Processor(bool cancel);
		ECommState GetState();
		void ReadDrop();

		int Write(byte[] buffer, int offset, int count);
		int Read(byte[] buffer, int offset, int count);
	}

	internal interface IStrValue
	{
		int SetValue(string name, string value);
		int GetValue(string name, out string value);
	}

	//
	// SelneTec COM INTERFACE
	//
	[ComVisibleAttribute(true)]
	[GuidAttribute("F768DFFE-130A-4140-BC26-D1753F6826AE")]
	public interface SelneTecInterface
	{
		[DispId(1)]
		int SetValue(string name, string value);

		[DispId(2)]
		int GetValue(string name, out string value);

		[DispId(3)]
		int Exec(int cmd, object user_arg);

		[DispId(4)]
		void Dispose();
	}

	/// <summary>
	/// InterfaceIsIDispatch makes these members reachable only through IDispatch, addressed by
	/// their DispId numbers.
	/// </summary>
	[ComVisibleAttribute(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("A2D1BAE8-3603-4d23-BC9D-232DC7CD0544")]
	public interface SelneTecEvents
	{
		[DispId(17)]
		void onExecEnd(int result, int state, object user_arg);

		[DispId(18)]
		void onStateChanged(int state);

		[DispId(19)]
		void onPosStateChanged(string state, string msg);
	}
}
