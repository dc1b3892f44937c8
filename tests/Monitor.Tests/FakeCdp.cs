// Test doubles of the market data side (CDP client contract): a label feed whose rows the tests
// push, and the adapter that hands it out.
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using PriceDisplaySpecification = QUAREVIA.Framework.Service.PriceFormattingContract.PriceDisplaySpecification;

namespace Monitor.Tests
{
    /// <summary>An observer whose state and last value the test sets.</summary>
    internal sealed class PushObserver<T> : QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<T>
    {
        /// <summary>
        /// Starts as Pending with an empty message; the first Push moves it to Available.
        /// </summary>
        private ObserverState _state = new ObserverState(ObserverStatus.Pending, string.Empty);
        private T _last;

        public event DataEventHandler<ObserverState> StateChanged;
        public event DataEventHandler<T> LastChanged;
        public bool IsReleased { get; private set; }

        /// <summary>
        /// Stores the value, raises StateChanged only when the state is not yet Available, then
        /// always raises LastChanged, so a subscriber sees the state change before the value it
        /// comes with.
        /// </summary>
        public void Push(T last)
        {
            _last = last;
            if (_state.Status != ObserverStatus.Available)
            {
                _state = new ObserverState(ObserverStatus.Available, string.Empty);
                StateChanged?.Invoke(this, new DataEventArgs<ObserverState>(_state));
            }
            LastChanged?.Invoke(this, new DataEventArgs<T>(last));
        }

        /// <summary>
        /// Returns default(T) until the first Push.
        /// </summary>
        public T GetLast() => _last;
        public ObserverState GetState() => _state;
        /// <summary>
        /// Release only sets a flag; LabelRequest.IsReleased reads it so a test can check that a
        /// subscription was dropped.
        /// </summary>
        public void Release() => IsReleased = true;
    }

    /// <summary>
    /// Row over a fixed array of values. Numeric and string accessors go through Convert, so a
    /// boxed int reads as a double; nullable numeric accessors give null for a null entry. Date and
    /// time accessors cast instead and throw on an entry of another type, and an index outside the
    /// array throws.
    /// </summary>
    internal sealed class FakeDataRow : IDataRow
    {
        private readonly object[] _values;
        /// <summary>
        /// The params array is kept as given, so when a caller passes an array, later changes to it
        /// show in the row.
        /// </summary>
        public FakeDataRow(params object[] values) { _values = values; }
        public bool IsCompleted => true;
        public int Length => _values.Length;
        public object this[int index] => _values[index];
        public double? AsNullableDouble(int index) => _values[index] == null ? (double?)null : Convert.ToDouble(_values[index]);
        public decimal? AsNullableDecimal(int index) => _values[index] == null ? (decimal?)null : Convert.ToDecimal(_values[index]);
        public int? AsNullableInt32(int index) => _values[index] == null ? (int?)null : Convert.ToInt32(_values[index]);
        public uint? AsNullableUInt32(int index) => _values[index] == null ? (uint?)null : Convert.ToUInt32(_values[index]);
        public short? AsNullableInt16(int index) => _values[index] == null ? (short?)null : Convert.ToInt16(_values[index]);
        public long? AsNullableInt64(int index) => _values[index] == null ? (long?)null : Convert.ToInt64(_values[index]);
        public ulong? AsNullableUInt64(int index) => _values[index] == null ? (ulong?)null : Convert.ToUInt64(_values[index]);
        /// <summary>
        /// A plain cast: the entry must be a boxed DateTime or null.
        /// </summary>
        public DateTime? AsNullableUtcTime(int index) => (DateTime?)_values[index];
        public DateTime? AsNullableDate(int index) => (DateTime?)_values[index];
        public DateTime? AsNullableUtcDateTime(int index) => (DateTime?)_values[index];
        public TimeSpan? AsNullableTimeSpan(int index) => (TimeSpan?)_values[index];
        public byte AsByte(int index) => Convert.ToByte(_values[index]);
        public short AsInt16(int index) => Convert.ToInt16(_values[index]);
        public int AsInt32(int index) => Convert.ToInt32(_values[index]);
        public long AsInt64(int index) => Convert.ToInt64(_values[index]);
        public double AsDouble(int index) => Convert.ToDouble(_values[index]);
        public decimal AsDecimal(int index) => Convert.ToDecimal(_values[index]);
        /// <summary>
        /// The non-nullable casts throw on a null entry.
        /// </summary>
        public DateTime AsUtcDateTime(int index) => (DateTime)_values[index];
        public TimeSpan AsTimeSpan(int index) => (TimeSpan)_values[index];
        public string AsString(int index) => Convert.ToString(_values[index]);
        public bool AsBool(int index) => Convert.ToBoolean(_values[index]);
    }

    /// <summary>One label subscription by name: what was asked, and a way to push a row to it.</summary>
    internal sealed class LabelRequest
    {
        public string Symbol;
        public IList<string> Labels;
        public LabelSubscriptionParameters Parameters;
        /// <summary>
        /// Maps the raw values through the subscriber's data mapper and pushes the result into that
        /// subscription's observer.
        /// </summary>
        public Action<object[]> Push;
        public Func<bool> IsReleased;
    }

    /// <summary>
    /// Label feed. Subscriptions by label names wait for a row the test pushes; subscriptions by
    /// label data (the label components' way) get a row of the current values at once.
    /// </summary>
    internal sealed class FakeLabelProvider : ILabelProvider
    {
        /// <summary>
        /// Maps CDP label names to the values a by-data subscription puts in its row; a requested
        /// label with no entry makes that subscription throw KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public readonly List<LabelRequest> Requests = new List<LabelRequest>();
        /// <summary>
        /// Label names of each by-data subscription in call order, so the last entry belongs to the
        /// latest subscription.
        /// </summary>
        public readonly List<IList<string>> DataRequests = new List<IList<string>>();

        /// <summary>
        /// Records the request and returns an observer that stays Pending until a test calls the
        /// request's Push.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string legacySymbol, IList<string> labels, PriceScale priceScale, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            var observer = new PushObserver<TData>();
            Requests.Add(new LabelRequest
            {
                Symbol = legacySymbol,
                Labels = labels.ToList(),
                Parameters = parameters,
                Push = values => observer.Push(dataMapper.Create(new FakeDataRow(values))),
                IsReleased = () => observer.IsReleased
            });
            return observer;
        }

        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string legacySymbol, IList<LabelSubscriptionData> labels, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            DataRequests.Add(labels.Select(l => l.Label).ToList());
            var observer = new PushObserver<TData>();
            // Builds one row from the current Values in the order of the requested labels and
            // pushes it at once, so the observer is already Available when returned.
            observer.Push(dataMapper.Create(new FakeDataRow(labels.Select(l => Values[l.Label]).ToArray())));
            return observer;
        }
    }

    internal sealed class FakeScaleProvider : IScaleProvider
    {
        /// <summary>
        /// Every call returns a new constant observer holding the same scale data.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ScaleData> Subscribe(string expression, DataUpdateMode dataUpdateMode = DataUpdateMode.Default) =>
            new ConstantObserver<ScaleData>(new ScaleData(2, new PriceDisplaySpecification(), false));

        /// <summary>
        /// Never delivers data: the constant observer is built with a Pending state.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string expression, string requestedColumns, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper) =>
            new ConstantObserver<TData>(new ObserverState(ObserverStatus.Pending, string.Empty));
    }

    /// <summary>
    /// Only the label and scale providers are backed; each other provider property returns null.
    /// </summary>
    internal sealed class FakeCdpAdapter : ICdpAdapter
    {
        /// <summary>
        /// Exposed as the concrete type so tests can set Values and read the recorded requests;
        /// LabelProvider returns this same instance.
        /// </summary>
        public FakeLabelProvider Labels { get; } = new FakeLabelProvider();
        public IExpressionProvider ExpressionProvider => null;
        public ILabelProvider LabelProvider => Labels;
        public IBarProvider BarProvider => null;
        public IScaleProvider ScaleProvider { get; } = new FakeScaleProvider();
        public IEnablementProvider EnablementProvider => null;
        public ILabelListProvider LabelListProvider => null;
        public IDomDataProvider DomDataProvider => null;
        public ITickSizeInfoProvider TickSizeInfoProvider => null;
        public ITickProvider TickProvider => null;
        public IInstrumentGroupProvider InstrumentGroupProvider => null;
        public ISysInfoProvider SysInfoProvider => null;
    }
}
