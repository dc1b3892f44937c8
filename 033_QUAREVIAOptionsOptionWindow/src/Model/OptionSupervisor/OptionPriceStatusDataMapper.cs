using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <summary>
    /// Maps data with option price status to a nullable integer status code.
    /// </summary>
    internal sealed class OptionPriceStatusDataMapper : EquatableType, IDataMapper<int?>
    {
        /// <summary>
        /// Reads one status code from a data row; any failure to read is logged and turns into null
        /// rather than propagating.
        /// </summary>
        public int? Create(IDataRow dataRow)
        {
            try
            {
                // A null row is reported through the ArgumentNullException handler below, so
                // callers always get Empty instead of an exception.
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");
                // OptionPriceStatus is represented by single value. We have to read 0-th value from row.
                return dataRow.AsNullableInt32(0);
            }
            catch (ArgumentNullException argNullEx)
            {
                Log.Error(argNullEx, LogPrefix + "Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException argOutOfRangeEx)
            {
                Log.Error(argOutOfRangeEx, LogPrefix + "Error has occurred while getting data from the row: invalid index.");
            }
            catch (InvalidCastException invalidCastEx)
            {
                Log.Error(invalidCastEx, LogPrefix + "Error has occurred while getting data from the row: invalid cast.");
            }

            // Reached only when one of the caught exceptions occurred; other exception types still
            // escape.
            return Empty;
        }

        #region Private members

        #region Constants

        /// <summary>
        /// Constant for logs prefix.
        /// </summary>
        private const string LogPrefix = "[OptionPriceStatusDataMapper.Create] ";

        #endregion

        #endregion

        /// <summary>
        /// Null means "no status", the same value a row with a null cell produces.
        /// </summary>
        public int? Empty
        {
            get { return null; }
        }
    }

}
