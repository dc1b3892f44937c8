/*
 * Turns one recordset row into a TimeStampedArray. Column 0 becomes the UTC time stamp, and every
 * later column, in order, becomes a nullable double value.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Expression
{
    internal sealed class ExpressionDataMapper : EquatableType, IDataMapper<TimeStampedArray>
    {
        public TimeStampedArray Create(IDataRow dataRow)
        {
            DateTime timeStamp = dataRow.AsUtcDateTime(0);
            IList<double?> values = getValues(dataRow);

            return new TimeStampedArray(timeStamp, values);
        }

        /// <summary>
        /// Gets empty collection of values in the row.
        /// </summary>
        public TimeStampedArray Empty => null;

        /// <summary>
        /// The list is sized Length - 1 because column 0 holds the time stamp, so reading starts at
        /// index 1; a row of 4 columns yields 3 values.
        /// </summary>
        private static IList<double?> getValues(IDataRow dataRow)
        {
            // skip time stamp
            IList<double?> values = new List<double?>(dataRow.Length - 1);
            for (int i = 1; i < dataRow.Length; i++)
            {
                values.Add(dataRow.AsNullableDouble(i));
            }

            return values;
        }
    }
}
