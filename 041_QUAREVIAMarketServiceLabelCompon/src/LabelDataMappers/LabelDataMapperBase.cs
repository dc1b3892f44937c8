/*
 * Base for mappers that turn a label data row into a LabelObserverData. Subclasses read a typed
 * value at a column index. Create then pairs that value with display text, taken either from
 * column 1 as a string or by formatting column 1 as a raw value.
 */
using System;
using System.Globalization;

using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public abstract class LabelDataMapperBase<T> : EquatableType, IDataMapper<LabelObserverData<T>>
        where T : struct, IComparable<T>, IEquatable<T>
    {
        private readonly bool _isValueFormatted;

        protected abstract T? GetValue(IDataRow dataRow, int index);

        protected LabelDataMapperBase(LabelClass labelClass, bool isValueFormatted)
        {
            LabelClass = labelClass;
            _isValueFormatted = isValueFormatted;
        }

        protected LabelClass LabelClass { get; private set; }

        #region IDataMapper implementations

        /// <summary>
        /// Column 0 holds the value. A missing value at column 0, or at column 1 in the unformatted
        /// case, yields an empty item that carries only the row's completion flag.
        /// </summary>
        public LabelObserverData<T> Create(IDataRow dataRow)
        {
            T? value = GetValue(dataRow, 0);
            if (!value.HasValue)
                return new LabelObserverData<T>(dataRow.IsCompleted);

            if (_isValueFormatted)
                return new LabelObserverData<T>(value.Value, dataRow.AsString(1));

            T? rawValue = GetValue(dataRow, 1);
            if (!rawValue.HasValue)
                return new LabelObserverData<T>(dataRow.IsCompleted);

            string formattedValue = FormatValue(rawValue.Value);
            return new LabelObserverData<T>(value.Value, formattedValue);
        }

        public LabelObserverData<T> Empty
        {
            // The empty item is null rather than an instance whose HasValue is false.
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Default text is the value's invariant-culture string, e.g. 1.5 becomes "1.5"; it is used
        /// only when the mapper was built with isValueFormatted false.
        /// </summary>
        protected virtual string FormatValue(T value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", value);
        }
    }
}
