namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// What a symbol model may offer for the tradable it trades; the spread and aggregation models
	/// each have their own enablements (<see cref="Spread.ModelEnablements"/>,
	/// <see cref="Aggregation.ModelEnablements"/>).
	/// </summary>
	public interface ISymbolModelEnablements
	{
	}
}
