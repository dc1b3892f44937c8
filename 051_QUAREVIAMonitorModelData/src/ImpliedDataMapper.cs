/*
 * Turns a three-column data row into an ImpliedVolumeData. Column 0 gives the price, and the
 * implied flag comes from comparing columns 1 and 2. The public label arrays list three names per
 * side, but Create does not read them.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;


namespace QUAREVIA.Monitor.Model.Data
{
    public sealed class ImpliedVolumeData
    {
        public ImpliedVolumeData(double? price, bool isVolumeImplied)
        {
            Price = price;
            IsVolumeImplied = isVolumeImplied;
        }

        public double? Price { get; private set; }

        public bool IsVolumeImplied { get; private set; }
    }

    public sealed class ImpliedDataMapper : IDataMapper<ImpliedVolumeData>
    {
        public static readonly string[] ImpliedAskLabels = new string[]
                {
                    "ask", "mt_lastaskvolume", "VolumeImpliedBestAsk"
                };

        public static readonly string[] ImpliedBidLabels = new string[]
                {
                    "bid", "mt_lastbidvolume", "VolumeImpliedBestBid"
                };

        #region IDataMapper<ImpliedVolumeData> Members

        public ImpliedVolumeData Create(IDataRow dataRow)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

            // Each column may be null; a null price is kept as null rather than rejected.
            var priceAsDouble = dataRow.AsNullableDouble(0);
            var firstNatural = dataRow.AsNullableDecimal(1);
            var secondNatural = dataRow.AsNullableDecimal(2);
            
            // Nullable equality: 5 and 5 give true, and null and null also give true, but 5 and
            // null give false.
            return new ImpliedVolumeData(priceAsDouble, firstNatural == secondNatural);
        }

        public ImpliedVolumeData Empty
        {
            // Empty is null, so callers receive null, not an instance, as the mapper's empty
            // value.
            get { return null; }
        }
        #endregion
    }
}
