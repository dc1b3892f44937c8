/*
 * Reads one data row of five values into an OptionCalculationParameterData, formatting each value
 * with the invariant culture. On any of the caught read errors it logs the error and returns the
 * shared Empty instance instead of throwing.
 */
using System;
using System.Globalization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <summary>
    /// Maps option data retrieved from Cdp to <see cref="QUAREVIA.Options.OptionWindow.Model.OptionSupervisor.OptionCalculationParameterData"/> class.
    /// </summary>
    internal sealed class OptionCalculationParametersDataMapper : EquatableType, IDataMapper<OptionCalculationParameterData>
    {
        public OptionCalculationParameterData Create(IDataRow dataRow)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

                // Columns 0 to 4 follow the order in which OptionCalculationParametersOutput lists
                // its labels, so keep the two lists in step. A null nullable value yields a null
                // string, and the data constructor turns it into an empty string.
                string underlyingPrice = dataRow.AsString(0);
                string expirationDate = dataRow.AsNullableUtcDateTime(1)?.ToString("d", CultureInfo.InvariantCulture);
                // F2 rounds to two decimals, so 0.256 becomes "0.26".
                string volatility = dataRow.AsNullableDouble(2)?.ToString("F2", CultureInfo.InvariantCulture);
                string interestRate = dataRow.AsNullableDouble(3)?.ToString("F2", CultureInfo.InvariantCulture);
                string daysToExpiration = dataRow.AsNullableInt32(4)?.ToString(CultureInfo.InvariantCulture);

                return new OptionCalculationParameterData(underlyingPrice, expirationDate, volatility, interestRate, daysToExpiration);
            }
            catch (ArgumentNullException argNullEx)
            {
                Log.Error(argNullEx, LogPrefix + "Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException argOutOfRangeEx)
            {
                Log.Error(argOutOfRangeEx, LogPrefix + "Error has occurred while getting data from the row: invalid index.");
            }
            catch (InvalidOperationException invalidOpEx)
            {
                Log.Error(invalidOpEx, LogPrefix + "Error has occurred while getting data from the row.");
            }
            catch (InvalidCastException invalidCastEx)
            {
                Log.Error(invalidCastEx, LogPrefix + "Error has occurred while getting data from the row: invalid cast.");
            }

            // This is reached only after a caught exception. Exception types not caught above
            // still propagate to the caller.
            return Empty;
        }

        #region Private members

        /// <summary>
        /// Constant for logs prefix.
        /// </summary>
        private const string LogPrefix = "[OptionCalculationParametersDataMapper.Create] ";

        #endregion

        /// <summary>
        /// Gets empty data.
        /// </summary>
        public OptionCalculationParameterData Empty
        {
            // Returns the shared static instance, which OptionCalculationParametersOutput compares
            // by reference to detect a missing row.
            get { return OptionCalculationParameterData.Empty; }
        }

    }
}
