/*
 * Maps one CDP recordset row into a TickSizeData by column position. Column 0 is the tick size
 * type byte. Columns 1 to 4 are the nullable minimum and maximum increments and their exponents.
 * Columns 5 and 6 are the thresholds. Empty returns TickSizeData.Empty rather than null.
 */
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

namespace QUAREVIA.Framework.Service.CdpClient.TickSizeInfo
{
    /// <summary>
    /// Provides mapper from CDP recordset data to <see cref="TickSizeData"/>.
    /// </summary>
    internal sealed class TickSizeDataMapper : EquatableType, IDataMapper<TickSizeData>
    {
        /// <summary>
        /// Creates CdpTickSizeData class instance from  data row.
        /// </summary>
        /// <exception cref="QuareviaArgumentException">When dataRow is null.</exception>
        public TickSizeData Create(IDataRow dataRow)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataRow, nameof(dataRow));

            byte tickSizeType = dataRow.AsByte(0);
            double? minTickSizeIncrement = dataRow.AsNullableDouble(1);
            double? maxTickSizeIncrement = dataRow.AsNullableDouble(2);
            short? minTickSizeIncrementExponent = dataRow.AsNullableInt16(3);
            short? maxTickSizeIncrementExponent = dataRow.AsNullableInt16(4);
            // The thresholds use AsDouble rather than the nullable readers, unlike columns 1 to 4,
            // so each row is expected to carry both of them.
            double minThreshold = dataRow.AsDouble(5);
            double maxThreshold = dataRow.AsDouble(6);

            // The byte is cast to TickSizeType as read; a C# enum cast also accepts values that
            // match no declared member.
            return new TickSizeData((TickSizeType)tickSizeType,
                minTickSizeIncrement,
                maxTickSizeIncrement,
                minTickSizeIncrementExponent,
                maxTickSizeIncrementExponent,
                minThreshold,
                maxThreshold);
        }

        /// <summary>
        /// Gets empty <see cref="TickSizeData"/>.
        /// </summary>
        public TickSizeData Empty => TickSizeData.Empty;
    }
}
