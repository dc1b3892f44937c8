/*
 * Covariant read-only view pairing a quoteboard value with its request state.
 */
using QUAREVIA.Market.Domain.Data;


namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
	internal interface IFxQuoteboardOutput<out TValue>
	{
		TValue GetValue();

		ValueRequestState State { get; }
	}
}
