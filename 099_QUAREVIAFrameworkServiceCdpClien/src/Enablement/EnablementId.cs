namespace QUAREVIA.Framework.Service.CdpClientContract.Enablement
{
	/// <summary>
	/// Represents enablement ID
	/// </summary>
	public struct EnablementId
	{
		/// <summary>Constructor</summary>
		/// <param name="group">Group ID</param>
		/// <param name="bit">Bit within groups</param>
		public EnablementId(int group, int bit)
			: this()
		{
			// The this() call zero-initialises the struct, which lets its auto-properties be
			// assigned in a struct constructor. A default EnablementId has Group 0 and Bit 0.
			Group = group;
			Bit = bit;
		}

		/// <summary>Group ID</summary>
		public int Group { get; private set; }

		/// <summary>Bit within groups</summary>
		public int Bit { get; private set; }
	}
}
