namespace QUAREVIA.Options.Domain.Data
{
	using System;

	/// <summary>
	/// Represetns quote sources.
	/// </summary>
	[Flags]
	public enum QuoteSources
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Gets and/or sets quote source which contains implied quotes.
		/// </summary>
		Implied = 0x01,

		/// <summary>
		/// Gets and/or sets quote source which contains explicit quotes.
		/// </summary>
		Explicit = 0x02,

		/// <summary>
		/// Gets and/or sets quote sources which shall contain explicit and implied quotes.
		/// </summary>
		Both = Implied | Explicit
	}
}
