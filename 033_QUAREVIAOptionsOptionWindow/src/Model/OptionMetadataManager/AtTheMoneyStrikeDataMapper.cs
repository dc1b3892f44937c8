/*
 * Turns a data row into AtTheMoneyStrikeData by reading column 0 as the strike and column 1 as the
 * at-the-money flag. A null row, a bad index, a read failure or a bad cast is logged and mapped to
 * the shared Empty instance instead of escaping Create, so the subscriber keeps receiving values.
 */
namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager
{
    using System;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Service.CdpClientContract;

    using InvalidCastException = System.InvalidCastException;

    internal sealed class AtTheMoneyStrikeDataMapper : EquatableType, IDataMapper<AtTheMoneyStrikeData>
    {
        public AtTheMoneyStrikeData Create(IDataRow dataRow)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

                // A row with fewer than two columns ends up in the out-of-range handler below.
                var strike = dataRow.AsInt32(0);
                var atTheMoneyStrike = dataRow.AsBool(1);

                return new AtTheMoneyStrikeData(strike, atTheMoneyStrike);
            }
            catch (ArgumentNullException exception)
            {
                Log.Error(exception, "[AtTheMoneyStrikeDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException exception)
            {
                Log.Error(exception, "[AtTheMoneyStrikeDataMapper.Create] Error has occurred while getting data from the " +
                    "row: invalid index.");
            }
            catch (InvalidOperationException exception)
            {
                Log.Error(exception, "[AtTheMoneyStrikeDataMapper.Create] Error has occurred while getting data from the row.");
            }
            catch (InvalidCastException exception)
            {
                Log.Error(exception, "[AtTheMoneyStrikeDataMapper.Create] Error has occurred while getting data from the " +
                    "row: invalid cast.");
            }

            // Reached only after one of the handlers has logged; the int.MinValue strike of Empty
            // lets consumers tell a failed row apart.
            return this.Empty;
        }

        public AtTheMoneyStrikeData Empty
        {
            get { return AtTheMoneyStrikeData.Empty; }
        }
    }
}
