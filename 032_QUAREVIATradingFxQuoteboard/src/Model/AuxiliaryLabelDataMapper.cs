using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
	/// <summary>
	/// Maps a row of the labels <see cref="AuxiliaryPriceOutput"/> asks for (net change, last
	/// price, bid, ask, in that order).
	/// </summary>
	internal sealed class AuxiliaryLabelDataMapper : IDataMapper<AuxiliaryLabelData>
	{
		public AuxiliaryLabelData Create(IDataRow dataRow)
		{
			return new AuxiliaryLabelData(dataRow.AsNullableDouble(0), dataRow.AsNullableDouble(1), dataRow.AsNullableDouble(2),
				dataRow.AsNullableDouble(3));
		}

		public AuxiliaryLabelData Empty => AuxiliaryLabelData.Empty;
	}
}
