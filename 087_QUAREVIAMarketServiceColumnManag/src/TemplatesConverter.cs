/*
 * Turns the list of column templates into a preference string and back. Templates are written with
 * a BitWriter and the bytes are encoded by ByteArrayConverter; Deserialize rebuilds each
 * ColumnsTemplate from the data it reads.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Converters;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManager.DialogModel;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides convertation of templates to string representation.
    /// </summary>
    internal sealed class TemplatesConverter : IPreferenceValueConverter
    {
        #region Interface IPreferenceValueConverter Members

        /// <inheritdoc />
        string IPreferenceValueConverter.Serialize(object value)
        {
            // A null or non-list value is written as an empty list. The ColumnsTemplate array set
            // by ColumnManagerPreferencesManager.SaveTemplates implements IList, so it passes
            // through.
            var templates = value as IList<ColumnsTemplate> ?? new List<ColumnsTemplate>();
            var bitWriter = new BitWriter();
            bitWriter.WriteListOfT(templates);
            return ByteArrayConverter.Serialize(((IBitWriter)bitWriter).Bytes);
        }

        /// <inheritdoc />
        object IPreferenceValueConverter.Deserialize(string value)
        {
            var buffer = new BitReader(ByteArrayConverter.Deserialize(value));
            return buffer.ReadListOfT<ColumnsTemplate>(data => new ColumnsTemplate(data));
        }
        #endregion
    }
}
