/*
 * Holds the state from which one scale's linear points-to-barrels transform is built: point and
 * barrel bounds registered per chart element, six strategies, and the panning and zooming state
 * objects those strategies create. A rebuild first gathers raw cardinal points from the coverage,
 * flip and fixed-point strategies. The panning strategy then corrects them using its state, and
 * the zooming strategy turns the result into the transform. Setting a different strategy, or the
 * moment both bound dictionaries first hold an entry, replaces the pan state, the zoom state or
 * both with fresh objects built from the current bounds. Shift, magnify and extent calls only
 * update those state objects, so the transform changes only on the next RecalculateTransformation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed class ScaleState
    {
        #region Private fields

        /// <summary>
        /// Intervals narrower than this count as empty and are widened by refineInterval, because a
        /// zero-width interval leads to division by zero in later calculations.
        /// </summary>
        private const double BARRELS_EPSILON = 1e-9;
        /// <summary>
        /// Barrels bounds keyed by chart element ID; setting the same ID again replaces its entry.
        /// The barrels coverage strategy merges all entries into one interval.
        /// </summary>
        private Dictionary<Guid, DoubleBounds> _scaleBarrels = new Dictionary<Guid, DoubleBounds>();
        /// <summary>
        /// Points bounds keyed by chart element ID, merged by the points coverage strategy in the
        /// same way as the barrels.
        /// </summary>
        private Dictionary<Guid, DoubleBounds> _scalePoints = new Dictionary<Guid, DoubleBounds>();
        /// <summary>
        /// A 0..1 interval whose half width, 0.5, is the smallest padding refineInterval adds to
        /// each side of an empty interval.
        /// </summary>
        internal static readonly DoubleBounds DummyDoubleInterval;
        /// <summary>
        /// Used in place of either element dictionary while it is empty, so the coverage strategies
        /// always receive one entry: [0,1] under Guid.Empty.
        /// </summary>
        private static readonly Dictionary<Guid, DoubleBounds> _defaultIntervals;
        /// <summary>
        /// Opaque object made by the panning strategy and handed back to it on every shift and
        /// rebuild.
        /// </summary>
        private object _panningState;
        /// <summary>
        /// Opaque object made by the zooming strategy and handed back to it on every magnify,
        /// extent change and rebuild.
        /// </summary>
        private object _zoomingState;
        private IFlipStrategy _flipStrategy;
        private ICoverageStrategy _pointsCoverageStrategy;
        private ICoverageStrategy _barrelsCoverageStrategy;
        private IFixedPointStrategy _fixedPointStrategy;
        private IPanningStrategy _panningStrategy;
        private IZoomingStrategy _zoomingStrategy;
        private ScaleTransform _transformation;
        /// <summary>
        /// Last extent passed to SetBarrelExtent. It is given to every new zooming state and reset
        /// to 0 when the zooming strategy changes.
        /// </summary>
        private double _configuredBarrelExtent;

        #endregion

        public object PanningState
        {
            [DebuggerStepThrough]
            get { return _panningState; }
        }

        public object ZoomingState
        {
            [DebuggerStepThrough]
            get { return _zoomingState; }
        }

        #region Properties

        public IFlipStrategy FlipStrategy
        {
            [DebuggerStepThrough]
            get { return _flipStrategy; }
            set
            {
                if (_flipStrategy != value)
                {
                    _flipStrategy = value;
                    refreshPanAndZoomStates();
                }
            }
        }

        public ICoverageStrategy PointsCoverageStrategy
        {
            [DebuggerStepThrough]
            get { return _pointsCoverageStrategy; }
            set
            {
                if (_pointsCoverageStrategy != value)
                {
                    _pointsCoverageStrategy = value;
                    refreshPanAndZoomStates();
                }
            }
        }

        public ICoverageStrategy BarrelsCoverageStrategy
        {
            [DebuggerStepThrough]
            get { return _barrelsCoverageStrategy; }
            set
            {
                if (_barrelsCoverageStrategy != value)
                {
                    _barrelsCoverageStrategy = value;
                    refreshPanAndZoomStates();
                }
            }
        }

        public IFixedPointStrategy FixedPointStrategy
        {
            [DebuggerStepThrough]
            get { return _fixedPointStrategy; }
            set
            {
                if (_fixedPointStrategy != value)
                {
                    _fixedPointStrategy = value;
                    refreshPanAndZoomStates();
                }
            }
        }

        public IPanningStrategy PanningStrategy
        {
            [DebuggerStepThrough]
            get { return _panningStrategy; }
            set
            {
                if (_panningStrategy != value)
                {
                    _panningStrategy = value;
                    initializePanningState();
                }
            }
        }

        public IZoomingStrategy ZoomingStrategy
        {
            [DebuggerStepThrough]
            get { return _zoomingStrategy; }
            set
            {
                if (_zoomingStrategy != value)
                {
                    _zoomingStrategy = value;
                    _configuredBarrelExtent = 0.0;
                    initializeZoomingState();
                }
            }
        }

        public ScaleTransform Transformation
        {
            [DebuggerStepThrough]
            get { return _transformation; }
            [DebuggerStepThrough]
            set { _transformation = value; }
        }

        public bool IsInitialized
        {
            [DebuggerStepThrough]
            get
            {
                // True once the strategies are set; it does not look at registered bounds, which
                // AreIntervalsInitialized covers.
                return _zoomingStrategy != null && _panningStrategy != null && _fixedPointStrategy != null && _barrelsCoverageStrategy != null
                       && _flipStrategy != null && _pointsCoverageStrategy != null && _barrelsCoverageStrategy != null;
            }
        }

        public bool AreIntervalsInitialized
        {
            [DebuggerStepThrough]
            get
            {
                // Needs at least one entry on each side; until then the missing side uses the
                // default [0,1] interval.
                return _scalePoints.Count != 0 && _scaleBarrels.Count != 0;
            }
        }

        #endregion

        static ScaleState()
        {
            DummyDoubleInterval = new DoubleBounds(0.0, 1.0);
            _defaultIntervals = new Dictionary<Guid, DoubleBounds>(1);
            _defaultIntervals.Add(Guid.Empty, new DoubleBounds(0, 1));
        }

        /// <summary>
        /// Does nothing until the strategies are set. The transform then keeps its previous value,
        /// which starts as the default with slope and intercept 0.
        /// </summary>
        public void RecalculateTransformation()
        {
            if (IsInitialized)
            {
                var rawPoints = PrepareRawPoints();

                // apply barrel panning
                // (barrels range correction)
                rawPoints = PanningStrategy.ApplyBarrelsPanning(rawPoints, _panningState);

                // Order matters: panning corrects the raw points before zooming derives slope and
                // intercept from them.
                _transformation = ZoomingStrategy.CalculateTransformation(rawPoints, _zoomingState);
            }
        }

        #region Public methods

        public void SetChartElementBarrels(Guid chartElementID, double minBarrels, double maxBarrels)
        {
            // Read before the write, so the states are refreshed only on the call that makes both
            // dictionaries non-empty; later updates leave them as they are.
            bool shallRefreshStates = !AreIntervalsInitialized;
            // Reversed arguments are swapped, so (10, 2) is stored as [2, 10].
            var barrelsInterval = minBarrels <= maxBarrels
                                      ? new DoubleBounds(minBarrels, maxBarrels)
                                      : new DoubleBounds(maxBarrels, minBarrels);
            _scaleBarrels[chartElementID] = barrelsInterval;
            if (shallRefreshStates && AreIntervalsInitialized)
            {
                refreshPanAndZoomStates();
            }
        }

        public void SetChartElementPoints(Guid chartElementID, double minPoints, double maxPoints)
        {
            bool shallRefreshStates = !AreIntervalsInitialized;
            var pointsInterval = minPoints <= maxPoints
                                     ? new DoubleBounds(minPoints, maxPoints)
                                     : new DoubleBounds(maxPoints, minPoints);
            _scalePoints[chartElementID] = pointsInterval;
            if (shallRefreshStates && AreIntervalsInitialized)
            {
                refreshPanAndZoomStates();
            }
        }

        /// <summary>
        /// Removing an unknown ID has no effect. While either dictionary is empty after removal,
        /// the states are rebuilt against the default interval on every call.
        /// </summary>
        public void UnregisterChartElement(Guid chartElementID)
        {
            _scalePoints.Remove(chartElementID);
            _scaleBarrels.Remove(chartElementID);
            if (!AreIntervalsInitialized)
            {
                refreshPanAndZoomStates();
            }
        }

        /// <summary>
        /// These calls change only the strategy state objects; Scale follows each one with
        /// RecalculateTransformation.
        /// </summary>
        public void ShiftBarrels(double shift)
        {
            PanningStrategy.ShiftBarrels(shift, _panningState);
        }

        public void MagnifyAbsolute(double magnification)
        {
            ZoomingStrategy.MagnifyAbsolute(magnification, _zoomingState);
        }

        public void MagnifyRelative(double magnification)
        {
            ZoomingStrategy.MagnifyRelative(magnification, _zoomingState);
        }

        public void SetBarrelExtent(double extent)
        {
            // Stored so that a zooming state recreated later, after a strategy or bounds change,
            // starts with the same extent.
            _configuredBarrelExtent = extent;
            ZoomingStrategy.SetBarrelExtent(_configuredBarrelExtent, _zoomingState);
        }

        #endregion

        #region Private methods

        private void refreshPanAndZoomStates()
        {
            // Panning first, then zooming; each prepares its own raw points from the current
            // bounds.
            initializePanningState();
            initializeZoomingState();
        }

        private void initializePanningState()
        {
            if (PanningStrategy != null)
            {
                var rawPoints = PrepareRawPoints();
                // The panning state is seeded only from the fixed point.
                _panningState = PanningStrategy.CreatePanningState(rawPoints.Fixed);
            }
        }

        private void initializeZoomingState()
        {
            if (ZoomingStrategy != null)
            {
                var rawPoints = PrepareRawPoints();
                // The zooming state is seeded from the upper and lower cardinal points and the
                // configured extent.
                _zoomingState = ZoomingStrategy.CreateZoomingState(rawPoints.Base, rawPoints.Secondary, _configuredBarrelExtent);
            }
        }

        private ScalingCardinalPoints PrepareRawPoints()
        {
            var rawPoints = new ScalingCardinalPoints();

            // Before every strategy is set, the returned object keeps its default members.
            if (IsInitialized)
            {
                rawPoints.Base = new ScalingPoint();
                rawPoints.Secondary = new ScalingPoint();

                DoubleBounds barrelsInterval = BarrelsCoverageStrategy.CalculateDoubleBounds(scaleBarrels);
                barrelsInterval = refineInterval(barrelsInterval);

                DoubleBounds pointsInterval = PointsCoverageStrategy.CalculateDoubleBounds(scalePoints);
                pointsInterval = refineInterval(pointsInterval);

                int flipCoefficient = FlipStrategy.InversionCoefficient;

                // Base takes the upper points bound and Secondary the lower; the flip coefficient
                // decides which barrels bound each one gets. Example: points [0,400] and barrels
                // [10,20] pair 400 with 20 and 0 with 10 when normal (+1), and 400 with 10 and 0
                // with 20 when flipped (-1).
                rawPoints.Base.Points = pointsInterval.MaxBound;
                rawPoints.Secondary.Points = pointsInterval.MinBound;

                // -1 means points and barrels are inversed
                rawPoints.Base.Barrels = flipCoefficient > 0 ? barrelsInterval.MaxBound : barrelsInterval.MinBound;
                rawPoints.Secondary.Barrels = flipCoefficient > 0 ? barrelsInterval.MinBound : barrelsInterval.MaxBound;

                // fixed point
                rawPoints.Fixed = FixedPointStrategy.GetFixedPoint(rawPoints.Base, rawPoints.Secondary);
            }

            return rawPoints;
        }

        /// <summary>
        /// Pads each side by 10% of the magnitude of the lower bound, with a minimum of 0.5. For
        /// example, [50,50] becomes [45,55], and [0,0] becomes [-0.5,0.5].
        /// </summary>
        private static DoubleBounds refineInterval(DoubleBounds doubleRange)
        {
            //
            // if barrels range is empty (i.e. max == min) then
            // it results in division by zero in most subsequent calculations.
            //
            if (doubleRange.BoundsInterval < BARRELS_EPSILON)
            {
                // add about 10% of doubleRange value to both bounds
                double epsilon = doubleRange.MinBound >= 0
                                     ? +doubleRange.MinBound
                                     : -doubleRange.MinBound;

                epsilon *= 0.1;

                // but adjust it to not use very small values (combined with very large ranges)
                if (epsilon < ScaleState.DummyDoubleInterval.BoundsInterval/2.0)
                {
                    // Example: [-2,-2] gives 0.2, which is raised to 0.5, so the result is
                    // [-2.5,-1.5].
                    epsilon = ScaleState.DummyDoubleInterval.BoundsInterval/2.0;
                }

                // now assign epsilon
                doubleRange.MinBound -= epsilon;
                doubleRange.MaxBound += epsilon;
            }
            return doubleRange;
        }

        #endregion

        #region Private properties

        private Dictionary<Guid, DoubleBounds> scaleBarrels
        {
            // Falls back to the shared default so the coverage strategies never receive an empty
            // collection.
            get { return _scaleBarrels.Count != 0 ? _scaleBarrels : _defaultIntervals; }
        }

        private Dictionary<Guid, DoubleBounds> scalePoints
        {
            get { return _scalePoints.Count != 0 ? _scalePoints : _defaultIntervals; }
        }

        #endregion
    }
}
