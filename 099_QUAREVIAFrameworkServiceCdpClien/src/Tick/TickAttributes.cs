using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.Tick
{
	/// <summary>
	/// AllAvailable combines Time, Price, Volume, CumVolume and Bate; All is another name of it.
	/// </summary>
	[Flags]
	public enum TickAttributes
	{
		None = 0,
		Time = 1 << 0,
		Price = 1 << 1,
		Volume = 1 << 2,
		CumVolume = 1 << 3,
		Bate = 1 << 4,
		AllAvailable = Time | Price | Volume | CumVolume | Bate,
		All = AllAvailable,
	}
}
