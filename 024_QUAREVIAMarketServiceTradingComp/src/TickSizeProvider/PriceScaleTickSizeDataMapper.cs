/*
 * Turns a data row into a tick size by reading its first column as a double. When that read fails
 * with one of the four caught exception types, it logs the failure and returns NaN instead of
 * throwing; other exception types still propagate.
 */
using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.TradingComponents.TickSizeProvider
{
    internal sealed class PriceScaleTickSizeDataMapper : EquatableType, IDataMapper<double>
    {
        public double Create(IDataRow dataRow)
        {
            try
            {
                return dataRow.AsDouble(0);
            }
            catch (InvalidCastException e)
            {
                Log.Error(e, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
            }
            catch (InvalidOperationException e)
            {
                Log.Error(e, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
            }
            catch (ArgumentOutOfRangeException e)
            {
                Log.Error(e, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
            }
            catch (ArgumentNullException e)
            {
                Log.Error(e, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
            }
            // Reached only after a caught failure. Callers can detect it with double.IsNaN, since
            // NaN never compares equal to itself.
            return Empty;
        }

        public double Empty => double.NaN;
    }
}
