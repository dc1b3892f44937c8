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
		Unresolved
	}
}
