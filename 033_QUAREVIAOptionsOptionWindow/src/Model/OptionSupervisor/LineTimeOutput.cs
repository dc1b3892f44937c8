using System;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Options.OptionWindow.Model.Contract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// One subscription to the platform's UTC system time, exposed as an option value output.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class LineTimeOutput : IOptionValueOutput<DateTime?>
    {
        /// <summary>
        /// This class overrides default implementation of <see cref="IEquatable{T}"/> interface
        /// because the data type returned by mapper is nullable structure type.
        /// Automatically generated methods of the base class verify struct equivalence but
        /// do not check nulls. The second reason for overriding is the base class comparisons use
        /// <see cref="object.Equals(object)"/> method that requires no less than 600 nanoseconds for each comparison.
        /// </summary>
        private sealed class DataMapper : EquatableType, IDataMapper<DateTime?>
        {
            /// <summary>
            /// Column 0 is read as a nullable UTC time, so a missing time yields null instead of an
            /// error.
            /// </summary>
            public DateTime? Create(IDataRow dataRow)
            {
                try
                {
                    var verifiedDataRow = QUAREVIAUtils.EnsureArgumentNotNull(dataRow);
                    return verifiedDataRow.AsNullableUtcDateTime(0);
                }
                catch (Exception ex) when (ex is ArgumentNullException || ex is ArgumentOutOfRangeException || ex is InvalidCastException)
                {
                    Log.Error(ex, "[LineTimeOutput.DataMapper.Create] Error mapping data row.");
                }
                // Errors end up as null, the same as Empty, so a bad row and a missing time look
                // alike to callers.
                return Empty;
            }

            public DateTime? Empty
            {
                get { return null; }
            }
        }

        private static readonly IDataMapper<DateTime?> _dataMapper = new DataMapper();

        private readonly ISysInfoProvider _cdpProvider;

        private IObserver<DateTime?> _observer;

        public LineTimeOutput(ISysInfoProvider cdpProvider)
        {
            _cdpProvider = QUAREVIAUtils.EnsureArgumentNotNull(cdpProvider);
        }

        public ValueRequestState State
        {
            // With no observer the status passed on is null, which the converter maps to a request
            // state.
            get { return ObserverStatusConverter.Convert(_observer?.GetState()?.Status); }
        }

        public DateTime? GetValue()
        {
            // Null is returned until data has arrived, even when the observer already holds a
            // value.
            if (State != ValueRequestState.DataReceived)
                return _dataMapper.Empty;

            return _observer?.GetLast();
        }

        public void Subscribe()
        {
            // Calling Subscribe twice replaces the observer without releasing the earlier one.
            _observer = _cdpProvider.Subscribe(SystemInfoIds.UtcTime, DataUpdateMode.Incremental, _dataMapper);
        }

        public void Unsubscribe()
        {
            if (_observer != null)
            {
                _observer.Release();
                _observer = null;
            }
        }
    }
}
