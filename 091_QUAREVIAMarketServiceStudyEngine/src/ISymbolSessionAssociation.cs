using System;

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// The session association with symbol.
	/// </summary>
	public interface ISymbolSessionAssociation
	{
		/// <summary>
		/// Gets an association id.
		/// </summary>
		Guid Id { get; }
		/// <summary>
		/// Gets flag indicating whether there're some actions on all the symbols.
		/// If <c>true</c> then current values of <see cref="Symbol"/> and <see cref="SessionName"/> shouldn't be checked.
		/// </summary>
		bool IsForAll { get; }
		/// <summary>
		/// Gets a commodity symbol.
		/// </summary>
		string Symbol { get; }
		/// <summary>
		/// Gets a name of the custom session associated with <see cref="Symbol"/>.
		/// </summary>
		string SessionName { get; }
	}
}
