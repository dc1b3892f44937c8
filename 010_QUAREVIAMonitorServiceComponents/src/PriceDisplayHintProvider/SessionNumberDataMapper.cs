/*
 * Reads the session number from column 0 of a row for the session-number subscription. If reading
 * it throws, the exception is logged and Empty, which is 0, is returned, so a bad row shows up as
 * session 0 rather than an error.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using System;

namespace QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider
{
    internal sealed class SessionNumberDataMapper : EquatableType, IDataMapper<int>
    {
        public int Create(IDataRow dataRow)
        {
            try
            {
                return dataRow.AsInt32(0);
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, "[SessionNumberDataMapper.Create] Method failed.", new object[0]);
                return Empty;
            }
        }

        public int Empty => 0;
    }
}
