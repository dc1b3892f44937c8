using System;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{
/// <summary>
/// News Connection event args
/// </summary>
public sealed class NewsConnectionEventArgs : EventArgs
{
	/// <summary>
	/// Return the Rom number.
	/// </summary>
	public int RomNumber
	{
		// The private setter keeps the value fixed once the constructor has assigned it.
		get;
		private set;
	}

	/// <summary>
	/// Return the server addreses.
	/// </summary>
	public string ServerAddresses
	{
		get;
		private set;
	}
	/// <summary>
	/// Initializes object.
	/// </summary>
	public NewsConnectionEventArgs(int romNumber, string serverAddresses)
	{
		// Neither value is validated, so a zero or negative number and a null address string are
		// passed on unchanged.
		RomNumber = romNumber;
		ServerAddresses = serverAddresses;
	}
}


}
