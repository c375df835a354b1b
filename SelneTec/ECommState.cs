namespace SelneTec
{
	/// <summary>
	/// Lifecycle states of a communication channel, as returned by IComm.GetState.
	/// </summary>
	internal enum ECommState
	{
		Closed,			// Закрыт. COM-порт закрыт
		Opening,		// В процессе открытия
		Opened,			//Открыт
		Closing,		// В процессе закрытия
		Error,			// Ошибка
	}
}
