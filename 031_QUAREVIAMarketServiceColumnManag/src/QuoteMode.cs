/*
 * Mode passed to GetLabelData; Quote is 0 and Trade is 1.
 */
namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	 #region QuoteMode

	 public enum QuoteMode
	 {
		 Quote = 0,
		 Trade = 1
	 }

	#endregion
 }
