using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

// ReSharper disable once CheckNamespace
namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    /// <summary>
    /// Data mapper which maps IDataRow to IDataRow.
    /// </summary>
    internal sealed class RowDataMapper : EquatableType, IDataMapper<IDataRow>
    {
        /// <inheritdoc />
        public IDataRow Create(IDataRow dataRow)
        {
            // Passes the row through unchanged. Empty is null, so an observer using this mapper
            // holds null until a row is set.
            return dataRow;
        }

        /// <inheritdoc />
        public IDataRow Empty => null;
    }
}
