/*
 * Maps a data row to the string in its first column, as an IDataMapper of strings. A null row, a
 * bad index or a failed cast is logged and turned into Empty, which is String.Empty. Callers
 * therefore never see those three exceptions and cannot tell such a failure from an empty value.
 * Any other exception type still propagates.
 */
using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <inheritdoc/>
    internal sealed class OptionValueDataMapper : EquatableType, IDataMapper<String>
    {
        /// <inheritdoc/>
        public String Create(IDataRow dataRow)
        {
            try
            {
                QUAREVIAUtils.VerifyNotNull(dataRow, "dataRow");

                return dataRow.AsString(0);
            }
            catch (ArgumentNullException argumentNullException)
            {
                Log.Error(argumentNullException, "[OptionValueDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
            {
                Log.Error(argumentOutOfRangeException, "[OptionValueDataMapper.Create] Error has occurred while getting data from the row: invalid index.");
            }
            catch (InvalidCastException invalidCastException)
            {
                Log.Error(invalidCastException, "[OptionValueDataMapper.Create] Error has occurred while getting data from the row: invalid cast.");
            }

            // Reached only after one of the logged failures above.
            return Empty;
        }

        /// <inheritdoc/>
        public String Empty
        {
            get { return String.Empty; }
        }
    }
}
