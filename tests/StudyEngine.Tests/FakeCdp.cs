// Test doubles of the market data side (CDP client contract): an expression feed and a label feed
// whose values the tests push, and the adapter that hands them out.
using System;
using System.Collections;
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
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using PriceDisplaySpecification = QUAREVIA.Framework.Service.PriceFormattingContract.PriceDisplaySpecification;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;

namespace StudyEngine.Tests
{
    /// <summary>An observer whose state and last value the test sets.</summary>
    internal sealed class PushObserver<T> : QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<T>
    {
        /// <summary>
        /// Starts Pending with an empty message, so GetState before any push reports Pending and
        /// the first Push moves it to Available.
        /// </summary>
        private ObserverState _state = new ObserverState(ObserverStatus.Pending, string.Empty);
        private T _last;

        public event DataEventHandler<ObserverState> StateChanged;
        public event DataEventHandler<T> LastChanged;
        public bool IsReleased { get; private set; }

        /// <summary>
        /// Stores the value before raising events, so a handler calling GetLast or GetState inside
        /// either event already sees the new value and Available state. StateChanged fires only
        /// while not yet Available; every push raises LastChanged, even for an identical value.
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

        public T GetLast() => _last;
        public ObserverState GetState() => _state;
        /// <summary>
        /// Only records the call for tests to check; Push and both events keep working afterwards.
        /// </summary>
        public void Release() => IsReleased = true;
    }

    internal sealed class FakeSeries : ISeries<TimeStampedArray>
    {
        private readonly List<TimeStampedArray> _items;
        /// <summary>
        /// Each value becomes a one-column row stamped with DateTime.UtcNow read per row at
        /// construction; null values stay null in the column.
        /// </summary>
        public FakeSeries(params double?[] values) { _items = values.Select(v => new TimeStampedArray(DateTime.UtcNow, new[] { v })).ToList(); }
        public int Length => _items.Count;
        public TimeStampedArray this[int index] => _items[index];
        /// <summary>
        /// Only indexing and enumeration are supported; code under test that binary-searches a
        /// FakeSeries gets NotSupportedException.
        /// </summary>
        public int BinarySearch<TValue>(CompareDelegate<TimeStampedArray, TValue> compareMethod, TValue value) => throw new NotSupportedException();
        public IEnumerator<TimeStampedArray> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Expression feed: one observer per subscribed expression id.</summary>
    internal sealed class FakeExpressionProvider : IExpressionProvider
    {
        /// <summary>
        /// Keyed by the single expression of each SubscribeOnRange call; a repeated subscription to
        /// the same id replaces the earlier observer here, so tests push to the latest one.
        /// </summary>
        public readonly Dictionary<string, PushObserver<ISeries<TimeStampedArray>>> Subscriptions =
            new Dictionary<string, PushObserver<ISeries<TimeStampedArray>>>();

        /// <summary>
        /// Only the range form is faked; this one throws.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TimeStampedArray> SubscribeOnLast(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification) =>
            throw new NotSupportedException();

        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ISeries<TimeStampedArray>> SubscribeOnRange(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification, int offset, uint lookbackRange)
        {
            var observer = new PushObserver<ISeries<TimeStampedArray>>();
            // Single() throws InvalidOperationException unless exactly one expression is
            // requested; the specification, offset and lookback range are ignored.
            Subscriptions[expressions.Single()] = observer;
            return observer;
        }
    }

    internal sealed class FakeScaleProvider : IScaleProvider
    {
        /// <summary>Every expression has this scale.</summary>
        public ScaleData Scale { get; set; } = new ScaleData(2, new PriceDisplaySpecification(), false);

        /// <summary>
        /// Each call returns a new ConstantObserver over the Scale held at call time, for any
        /// expression or update mode; reassigning Scale later does not change what earlier
        /// observers were given.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ScaleData> Subscribe(string expression, DataUpdateMode dataUpdateMode = DataUpdateMode.Default) =>
            new ConstantObserver<ScaleData>(Scale);

        /// <summary>
        /// The mapped form is built from a Pending state and no data, whatever the expression or
        /// mapper.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string expression, string requestedColumns, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper) =>
            new ConstantObserver<TData>(new ObserverState(ObserverStatus.Pending, string.Empty));
    }

    internal sealed class FakeDataRow : IDataRow
    {
        /// <summary>
        /// Cells in request order; each accessor reads the boxed cell at the index.
        /// </summary>
        private readonly object[] _values;
        public FakeDataRow(params object[] values) { _values = values; }
        /// <summary>
        /// Defaults to true; FakeLabelProvider sets it per row from its own IsCompleted.
        /// </summary>
        public bool IsCompleted { get; set; } = true;
        public int Length => _values.Length;
        public object this[int index] => _values[index];
        /// <summary>
        /// Nullable numeric accessors map a null cell to null and otherwise use Convert, so a boxed
        /// double can be read as decimal or an integer type; Convert.ToInt32 rounds half to even,
        /// e.g. 10.5 gives 10 and 11.5 gives 12.
        /// </summary>
        public double? AsNullableDouble(int index) => _values[index] == null ? (double?)null : Convert.ToDouble(_values[index]);
        public decimal? AsNullableDecimal(int index) => _values[index] == null ? (decimal?)null : Convert.ToDecimal(_values[index]);
        public int? AsNullableInt32(int index) => _values[index] == null ? (int?)null : Convert.ToInt32(_values[index]);
        public uint? AsNullableUInt32(int index) => _values[index] == null ? (uint?)null : Convert.ToUInt32(_values[index]);
        public short? AsNullableInt16(int index) => _values[index] == null ? (short?)null : Convert.ToInt16(_values[index]);
        public long? AsNullableInt64(int index) => _values[index] == null ? (long?)null : Convert.ToInt64(_values[index]);
        public ulong? AsNullableUInt64(int index) => _values[index] == null ? (ulong?)null : Convert.ToUInt64(_values[index]);
        /// <summary>
        /// Date and time accessors cast instead of converting, so the cell must already be a
        /// DateTime or TimeSpan (or null for the nullable ones); any other type throws
        /// InvalidCastException.
        /// </summary>
        public DateTime? AsNullableUtcTime(int index) => (DateTime?)_values[index];
        public DateTime? AsNullableDate(int index) => (DateTime?)_values[index];
        public DateTime? AsNullableUtcDateTime(int index) => (DateTime?)_values[index];
        public TimeSpan? AsNullableTimeSpan(int index) => (TimeSpan?)_values[index];
        /// <summary>
        /// On a null cell, Convert returns zero for numbers, false for AsBool and an empty string
        /// for AsString rather than throwing.
        /// </summary>
        public byte AsByte(int index) => Convert.ToByte(_values[index]);
        public short AsInt16(int index) => Convert.ToInt16(_values[index]);
        public int AsInt32(int index) => Convert.ToInt32(_values[index]);
        public long AsInt64(int index) => Convert.ToInt64(_values[index]);
        public double AsDouble(int index) => Convert.ToDouble(_values[index]);
        public decimal AsDecimal(int index) => Convert.ToDecimal(_values[index]);
        /// <summary>
        /// Unboxing a null cell here throws NullReferenceException, unlike the nullable casts
        /// above.
        /// </summary>
        public DateTime AsUtcDateTime(int index) => (DateTime)_values[index];
        public TimeSpan AsTimeSpan(int index) => (TimeSpan)_values[index];
        public string AsString(int index) => Convert.ToString(_values[index]);
        public bool AsBool(int index) => Convert.ToBoolean(_values[index]);
    }

    /// <summary>Label feed: a subscription gets a row with the current value of each requested label.</summary>
    internal sealed class FakeLabelProvider : ILabelProvider
    {
        /// <summary>
        /// Current value of each label by name; a subscribed label missing from this map makes
        /// building a row throw KeyNotFoundException, at subscribe time or on Push.
        /// </summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>
        /// Each subscription request's label list in call order, so tests can count requests and
        /// inspect the latest.
        /// </summary>
        public readonly List<IList<LabelSubscriptionData>> Requests = new List<IList<LabelSubscriptionData>>();
        /// <summary>Whether the rows sent are the request's final data.</summary>
        public bool IsCompleted { get; set; } = true;
        /// <summary>
        /// One feed per subscription, added on subscribe and not removed by any member here.
        /// </summary>
        private readonly List<Action> _feeds = new List<Action>();

        /// <summary>Sends every subscription a new row with the current values.</summary>
        public void Push() => _feeds.ForEach(feed => feed());

        /// <summary>
        /// Only the LabelSubscriptionData form is faked; the string-label form throws.
        /// </summary>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string legacySymbol, IList<string> labels, PriceScale priceScale, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters) =>
            throw new NotSupportedException();

        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string legacySymbol, IList<LabelSubscriptionData> labels, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            // Records a copy, so later changes to the caller's list do not alter the recorded
            // request.
            Requests.Add(labels.ToList());
            var observer = new PushObserver<TData>();
            // The feed reads Values and IsCompleted each time it runs, not when it is created, so
            // a test changes values and calls Push to deliver a new row. Cells follow the order of
            // labels, repeats included, and the mapper turns the row into TData.
            Action feed = () => observer.Push(dataMapper.Create(new FakeDataRow(labels.Select(l => Values[l.Label]).ToArray()) { IsCompleted = IsCompleted }));
            _feeds.Add(feed);
            // Delivers the first row synchronously before returning, so its events fire before the
            // caller can attach handlers; the caller sees that row only through GetLast and
            // GetState.
            feed();
            return observer;
        }
    }

    internal sealed class FakeCdpAdapter : ICdpAdapter
    {
        /// <summary>
        /// Typed fakes give tests the push and inspection members; ExpressionProvider and
        /// LabelProvider return these same instances.
        /// </summary>
        public FakeExpressionProvider Expressions { get; } = new FakeExpressionProvider();
        public FakeLabelProvider Labels { get; } = new FakeLabelProvider();
        public IExpressionProvider ExpressionProvider => Expressions;
        public ILabelProvider LabelProvider => Labels;
        /// <summary>
        /// Providers the tests do not use are null, so code touching them fails with
        /// NullReferenceException.
        /// </summary>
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
