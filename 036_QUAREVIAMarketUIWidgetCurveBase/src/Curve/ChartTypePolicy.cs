/*
 * Defines the common shape of a chart style: drawing a curve over a range of contracts, finding
 * contracts under a point, and formatting bar values. Each policy fetches its notch, scale, data,
 * render property and curve-type services once, when it is constructed. Provider builds one line
 * policy and one candlestick policy up front. It hands out those same instances by chart type,
 * either requested directly or taken from the curves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Curve
{
    public abstract class ChartTypePolicy
    {
        protected readonly IHorizontalNotchesService HorizontalNotchesService;
        internal readonly IHorizontalScaleTracker HorizontalScaleTracker;
        protected readonly VerticalScale VerticalScale;
        protected readonly IDataManager DataManager;
        protected readonly IRenderPropertiesProvider DefaultRenderProperties;
        protected readonly ICurveTypeService CurveType;

        public abstract void Draw(ILayer layer, CurveData curveData, Int32 startIndex, Int32 endIndex);
        public abstract IEnumerable<Int32> HitTestContracts(Point point, CurveData curve);
        public abstract Boolean HitTest(Point point, CurveData curve, out Int32 index);
        public abstract String FormatValues(Int32 contractId, OHLL values);

        public abstract IEnumerable<ValueBoxLine> GetValueBoxData(Int32 contractIndex);

        /// <summary>
        /// Services are fetched here rather than per call, so the provider must already hold each
        /// of them when a policy is built.
        /// </summary>
        public ChartTypePolicy(ICustomServiceProvider serviceProvider)
        {
            HorizontalNotchesService = serviceProvider.GetService<IHorizontalNotchesService>();
            HorizontalScaleTracker = serviceProvider.GetService<IHorizontalScaleTracker>();
            VerticalScale = serviceProvider.GetService<VerticalScale>();
            DataManager = serviceProvider.GetService<IDataManager>();
            DefaultRenderProperties = serviceProvider.GetService<IRenderPropertiesProvider>();
            CurveType = serviceProvider.GetService<ICurveTypeService>();
        }

        /// <summary>
        /// One row of a value box: a label, its formatted value and the color to draw it in.
        /// </summary>
        public struct ValueBoxLine
        {
            public readonly String Label;
            public readonly String Value;
            public readonly Color Color;

            public ValueBoxLine(String label, String value, Color color)
            {
                Label = label;
                Value = value;
                Color = color;
            }
        }

        public interface IProvider
        {
            ChartTypePolicy GetPolicy(ChartType chartType);
            ChartTypePolicy GetPolicy();
        }

        internal class Provider : ChartTypePolicy.IProvider
        {
            readonly ChartTypePolicy _linePolicy;
            readonly ChartTypePolicy _candlePolicy;
            readonly IDataManager _dataManager;

            public Provider(ICustomServiceProvider serviceProvider)
            {
                _dataManager = serviceProvider.GetService<IDataManager>();
                // Both policies are built once here and returned for every later request.
                _linePolicy = new LineChartPolicy(serviceProvider);
                _candlePolicy = new CandleChartPolicy(serviceProvider);
            }

            public ChartTypePolicy GetPolicy(ChartType chartType)
            {
                switch (chartType)
                {
                    // Only Candlestick maps to the candle policy; any other value falls back to
                    // the line policy.
                    case ChartType.Candlestick:
                        return _candlePolicy;
                    default:
                        return _linePolicy;
                }
            }

            public ChartTypePolicy GetPolicy()
            {
                // Uses the chart type of the last curve in SortCurves order. With no curves,
                // LastOrDefault gives the default ChartType, which goes through the same switch.
                return GetPolicy(CurveData.SortCurves(_dataManager.Curves).Select(curve => curve.ChartType).LastOrDefault());
            }
        }
    }
}
