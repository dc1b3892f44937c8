namespace QUAREVIA.Trading.FxQuoteboard.Domain
{
	/// <summary>
	/// Progress of a lookup, running from NotStarted through InProgress to either Resolved or
	/// Unresolved.
	/// </summary>
	public enum ResolutionState
	{
		NotStarted,
		InProgress,
		Resolved,
		Unresolved,
		/// <summary>Same as <see cref="NotStarted"/> (no lookup yet); the name SymbolField's colouring uses.</summary>
		Empty = NotStarted,
		/// <summary>Same as <see cref="Unresolved"/>: the symbol does not resolve (134 FxQuoteboardAx.onSymbolResolved).</summary>
		None = Unresolved
	}
}
