/*
 * Converts the first column of a data row into a CdpConsolidationState. It falls back to Empty,
 * which is DataPreparation, whenever the value is int.MinValue, is not a defined member, or cannot
 * be read. Callers such as CdpRefreshNotifier therefore never receive an undefined enum value from
 * this mapper.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Refreshing;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.Refreshing
{
    internal sealed class CdpConsolidationStateDataMapper : EquatableType, IDataMapper<CdpConsolidationState>
    {
        #region IDataMapper<CdpConsolidationState> Members

        public CdpConsolidationState Create(IDataRow dataRow)
        {
            // Only the three exception types caught below are logged and turned into Empty; any
            // other exception leaves this method.
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");
                int consolidationState = dataRow.AsInt32(0);
                // int.MinValue is mapped to Empty without logging.
                if (consolidationState == int.MinValue)
                    return Empty;

                // Checked against the enum's declared values. A number with no matching member is
                // logged and mapped to Empty rather than cast.
                if (!Enum.IsDefined(typeof(CdpConsolidationState), consolidationState))
                {
                    Log.Error("[CdpConsolidationStateDataMapper.Create] Not supported consolidation state: {0}.", consolidationState);
                    return Empty;
                }

                return (CdpConsolidationState)consolidationState;
            }
            catch (ArgumentNullException e)
            {
                Log.Error(e, "[CdpConsolidationStateDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException e)
            {
                Log.Error(e, "[CdpConsolidationStateDataMapper.Create] Error has occurred during getting consolidation state from the row: invalid index.");
            }
            catch (InvalidCastException e)
            {
                Log.Error(e, "[CdpConsolidationStateDataMapper.Create] Error has occurred during getting consolidation from the row: invalid cast.");
            }

            return Empty;
        }

        public CdpConsolidationState Empty
        {
            // DataPreparation doubles as the fallback, and it is the same state CdpRefreshNotifier
            // starts in and resets to.
            get { return CdpConsolidationState.DataPreparation; }
        }

        #endregion
    }
}
