/*
 * Represents one output line of a study as an expression whose raw double values become formatted
 * display data. Besides the base expression subscription, it subscribes to scale data for its
 * ExpressionId. Each value is combined with the latest scale data, after that data passes through
 * the current price display modifier, to produce the decimal value, a formatted string and a
 * normalized value. The normalized value is obtained by formatting to plain text and parsing the
 * result back. Results are cached and recomputed only when the value, the scale data instance or
 * the modifier changes. Scale data events are forwarded to the base's UpdateDynamicData and
 * UpdateValue.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Service.StudyEngine.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    [DebuggerDisplay("{Name}; IsVisible = {IsVisible}")]
    internal sealed class StudyOutput : ExpressionBase<FormattedExpressionData>, IStudyOutput
    {
        private readonly IScaleProvider _scaleProvider;
        private IObserver<ScaleData> _scaleDataObserver;
        /// <summary>
        /// This can be replaced after construction. Replacing it sets _needToModifyScaleData so
        /// that the cached modified scale data is rebuilt.
        /// </summary>
        private PriceDisplaySpecificationModifier _priceDisplaySpecificationModifier;
        private readonly IPriceFormatter _priceFormatter;
        /// <summary>
        /// The last raw value seen, or null after a null input. ConvertToValue compares incoming
        /// values against it to decide whether to recompute.
        /// </summary>
        private double? _lastDecimalValue;
        private double? _lastNormalizedValue;
        private string _lastFormattedNormalizedValue;
        /// <summary>
        /// The unmodified scale data used for the current cache. It is compared by reference, so a
        /// new instance with equal contents still forces a recompute.
        /// </summary>
        private ScaleData _lastScaleData;
        /// <summary>
        /// The modifier's output for _lastScaleData. Format parameters are read from this, not from
        /// the raw scale data.
        /// </summary>
        private ScaleData _lastModifiedScaleData;
        /// <summary>
        /// A dirty flag set by ReplacePriceDisplaySpecificationModifier and cleared once the
        /// modifier has been reapplied.
        /// </summary>
        private bool _needToModifyScaleData;

        private readonly Guid _typeId;
        private string _name;
        private string _title;
        private Color _color;
        private bool _isVisible;
        private bool _canBeVisible;
        private int _indexInQuareviaCurve;
        private int _offset;

        public StudyOutput(Guid typeId, string name, string title, Color color, int indexInQuareviaCurve,
            bool isVisible, bool canBeVisible, PriceDisplaySpecificationModifier priceDisplaySpecificationModifier,
            IScaleProvider scaleProvider, IExpressionProvider expressionProvider, TimeSeriesSpecification timeSeriesSpecification,
            ExpressionIdentifier expressionIdentifier, int offset, IPriceFormatter priceFormatter)
            : base(expressionProvider, timeSeriesSpecification, expressionIdentifier)
        {
            _scaleProvider = scaleProvider;
            _priceDisplaySpecificationModifier = priceDisplaySpecificationModifier;
            _priceFormatter = priceFormatter;
            _lastDecimalValue = null;
            _lastNormalizedValue = null;
            _lastFormattedNormalizedValue = string.Empty;
            _lastScaleData = null;
            _lastModifiedScaleData = null;
            _needToModifyScaleData = false;

            _typeId = typeId;
            _name = name;
            _title = title;
            _color = color;
            _isVisible = isVisible;
            _canBeVisible = canBeVisible;
            _indexInQuareviaCurve = indexInQuareviaCurve;
            _offset = offset;
        }

        public Guid TypeId
        {
            [DebuggerStepThrough]
            get { return _typeId; }
        }

        public string Name
        {
            [DebuggerStepThrough]
            get { return _name; }
            [DebuggerStepThrough]
            set { _name = value; }
        }

        public string Title
        {
            [DebuggerStepThrough]
            get { return _title; }
            [DebuggerStepThrough]
            set { _title = value; }
        }

        public Color Color
        {
            [DebuggerStepThrough]
            get { return _color; }
            [DebuggerStepThrough]
            set { _color = value; }
        }

        public bool IsVisible
        {
            [DebuggerStepThrough]
            get { return _isVisible; }
            [DebuggerStepThrough]
            set { _isVisible = value; }
        }

        public bool CanBeVisible
        {
            [DebuggerStepThrough]
            get { return _canBeVisible; }
            [DebuggerStepThrough]
            set { _canBeVisible = value; }
        }

        /// <summary>
        /// Nothing is recomputed here. The new modifier takes effect on the next ConvertToValue
        /// that has both a value and scale data available.
        /// </summary>
        internal void ReplacePriceDisplaySpecificationModifier(PriceDisplaySpecificationModifier modifier)
        {
            _priceDisplaySpecificationModifier = modifier;
            _needToModifyScaleData = true;
        }

        internal void SetOffset(int offset)
        {
            _offset = offset;
        }

        internal override int GetOffset()
        {
            return _offset;
        }

        internal int Index
        {
            [DebuggerStepThrough]
            get { return _indexInQuareviaCurve; }
            [DebuggerStepThrough]
            set { _indexInQuareviaCurve = value; }
        }
        /// <summary>
        /// A null value clears the cache and returns null. Otherwise, scale data is used only while
        /// its observer reports Ok, and in any other state formatting falls back to an empty string
        /// and a null normalized value. This requires _scaleDataObserver to have been created by
        /// PerformAdditionalSubscription. For example, two calls with 1.5 and the same ScaleData
        /// instance format only once, and the second call reuses the cached strings.
        /// </summary>
        protected override FormattedExpressionData? ConvertToValue(double? value)
        {
            if (!value.HasValue)
            {
                _lastDecimalValue = null;
                _lastNormalizedValue = null;
                _lastFormattedNormalizedValue = string.Empty;
                return null;
            }
            ScaleData scaleData = null;
            if (_scaleDataObserver.GetState().Status == ObserverStatus.Ok)
            {
                scaleData = _scaleDataObserver.GetLast();
            }

            // The lifted comparison treats null != 1.5 as true, so the first value after a null or
            // after construction always triggers an update.
            if (_lastDecimalValue != value.Value || !ReferenceEquals(_lastScaleData, scaleData) || _needToModifyScaleData)
            {
                updateLastValues(value.Value, scaleData);
            }

            // _lastDecimalValue has a value here, because it either already equaled value.Value or
            // updateLastValues has just assigned it.
            return new FormattedExpressionData(_lastDecimalValue.Value, _lastNormalizedValue, _lastFormattedNormalizedValue);
        }

        protected override void PerformAdditionalSubscription()
        {
            // The handlers are attached right after subscribing. Until this runs,
            // _scaleDataObserver is null and GetStatus reports Error.
            _scaleDataObserver = _scaleProvider.Subscribe(ExpressionId, DataUpdateMode.OnUnitsClosed);
            _scaleDataObserver.StateChanged += onScaleDataObserverStateChanged;
            _scaleDataObserver.LastChanged += onScaleDataObserverLastChanged;
        }


        /// <summary>
        /// The null check makes repeated calls harmless. Clearing the field makes GetStatus report
        /// Error afterwards.
        /// </summary>
        protected override void PerformAdditionalUnsubscription()
        {
            if (_scaleDataObserver != null)
            {
                _scaleDataObserver.StateChanged -= onScaleDataObserverStateChanged;
                _scaleDataObserver.LastChanged -= onScaleDataObserverLastChanged;
                _scaleDataObserver.Release();
                _scaleDataObserver = null;
            }
        }

        /// <summary>
        /// Error takes precedence: it is reported if the base has an error, if the scale observer
        /// is missing, or if the scale observer has an error. Otherwise NotReceived is reported if
        /// either side has not received data, and Ok only when both sides are Ok.
        /// </summary>
        protected override ObserverStatus GetStatus()
        {
            if (base.GetStatus() == ObserverStatus.Error || _scaleDataObserver == null 
                || _scaleDataObserver.GetState().Status == ObserverStatus.Error)
                return ObserverStatus.Error;

            if (base.GetStatus() == ObserverStatus.NotReceived || _scaleDataObserver.GetState().Status == ObserverStatus.NotReceived)
                return ObserverStatus.NotReceived;

            return ObserverStatus.Ok;
        }

        private void onScaleDataObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            UpdateDynamicData();
        }

        private void onScaleDataObserverLastChanged(object sender, DataEventArgs<ScaleData> e)
        {
            UpdateValue();
        }

        /// <summary>
        /// With null scale data, this clears the formatting results but leaves
        /// _needToModifyScaleData as it was. Because _lastScaleData becomes null, the next non-null
        /// scale data forces the modifier to run again.
        /// </summary>
        private void updateLastValues(double decimalValue, ScaleData scaleData)
        {
            _lastDecimalValue = decimalValue;
            if (scaleData == null)
            {
                _lastScaleData = null;
                _lastNormalizedValue = null;
                _lastFormattedNormalizedValue = string.Empty;
                return;
            }

            // The modifier runs only for a new scale data instance or after a modifier
            // replacement. It does not run for a changed value alone.
            if (!ReferenceEquals(_lastScaleData, scaleData) || _needToModifyScaleData)
            {
                _lastModifiedScaleData = _priceDisplaySpecificationModifier.Modify(scaleData);
                _needToModifyScaleData = false;
            }
            _lastScaleData = scaleData;

            var formatInfoParams = FormatInfoParams.Create(_lastModifiedScaleData.ExpressionInfoClass,
                _lastModifiedScaleData.Scale, _lastModifiedScaleData.ExtraResolution,
                _lastModifiedScaleData.ExtraResolutionForHighPrecision,
                _lastModifiedScaleData.PriceDisplaySpecification);
            // IsVolume is read from the unmodified scaleData, while all format parameters come
            // from the modified copy.
            _lastFormattedNormalizedValue = scaleData.IsVolume
                ? _priceFormatter.FormatVolume(decimalValue, formatInfoParams)
                : _priceFormatter.Format(decimalValue, formatInfoParams);

            // This is reset first so that a failed parse below leaves the normalized value null
            // rather than stale.
            _lastNormalizedValue = null;
            // The value is round-tripped through plain text using the adaptive display spec. The
            // normalized value therefore carries only what that text keeps, and it stays null if
            // parsing fails.
            string plainValue = _priceFormatter.FormatToPlainText(decimalValue, _lastModifiedScaleData.Scale,
                _lastModifiedScaleData.AdaptivePriceDisplaySpecification, _lastModifiedScaleData.ExpressionInfoClass);
            double normalizedDecimalValue = 0;
            if (_priceFormatter.UnformatFromPlainText(plainValue, out normalizedDecimalValue))
            {
                _lastNormalizedValue = normalizedDecimalValue;
            }
        }
    }
}
