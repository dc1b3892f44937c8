using System;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Control scaling: mapping from the domain of logical axis values (called
    /// points) to the data value axes (barrels) values domain (and back).
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    /// This class provides the basic scaling functionality. Making the points->barrels
    /// mapping, this class implements the following behaviors:
    /// </para>
    ///
    /// <para> <b>Auto-coverage</b> </para>
    /// <para>
    /// Points range is always mapped onto the barrels range. If there are some panning
    /// or zooming actions, the points range is always stretched to cover the whole barrels
    /// range. This behavior is so called <i>auto-cover</i>.
    /// </para>
    ///
    /// <para>
    /// For the time granularity scales, normally, points ranges exceed barrels ranges a bit.
    /// It is done to assure the <i>left</i> and <i>right</i> scaling edges. E.g. for
    /// 1 minute time scale in the interval of 2 minutes, stretching the points range to cover
    /// the barrels range will make "thin" 1-minute bars start exactly from the left scaling
    /// edge and end 1 point before the right scaling edge. Hence, there will be wide gap
    /// between the last bar and right scaling edge. To avoid such a situation both
    /// points and barrels ranges are doubled, and the points indexing is weighed in order
    /// that 0 is mapped onto the barrels range midpoint. It means that at the left and
    /// right scaling edges there will be a half of barrels range (1 minute) no data,
    /// but no gaps at the chart edges.
    /// </para>
    ///
    /// <para>
    /// Such a behavior is appreciable while browsing data when new loaded data data are
    /// adjusted by Scale object to cover the whole interval and fitted gracily into chart
    /// edges.
    /// </para>
    ///
    /// <para> <b>Scrolling and panning</b> </para>
    /// Scrolling and panning doesn't affect scale ranges - only scale mapping is changed.
    /// It means that intervals may be shifted within range, and hence, can also exceed
    /// ranges.
    /// </remarks>
    public abstract class Scale
    {
        /// <summary>
        /// State holds the strategies, the registered intervals and the current transformation; all
        /// public changes pass through it before RecalculateTransformation.
        /// </summary>
        private ScaleState _state = new ScaleState();

        // Scale identifier. It stays unchanged during the entire
        // Scale instance lifetime.
        protected Guid scaleID = Guid.NewGuid();

        // correction strategy
        private Strategy.ICorrectionStrategy _correctionStrategy;
        public Strategy.ICorrectionStrategy CorrectionStrategy
        {
            get 
            {
                return _correctionStrategy;
            }
            set 
            {
                _correctionStrategy = value;
                // Unlike the other strategy setters this accepts null, and null simply skips the
                // correction step during recalculation.
                RecalculateTransformation();
            }
        }

        // If greater than 0 then scale transition does not occur.
        protected int suspendedTransitionRequests = 0;

        // If scale transition was request when suspendedTransitionRequests times then after 
        // the last resume we will do this transition.
        protected int pendingTransitionRequests = 0;

        /// <summary>
        /// occurs then scale transformation has been changed
        /// </summary>
        public event EventHandler<ScaleChangedEventArgs> ScaleChanged;

        /// <summary>
        /// make an EventArgs object and raise event
        /// </summary>
        protected void OnScaleChanged(ScaleChangedEventArgs args)
        {
            if (ScaleChanged != null)
            {
                ScaleChanged(this, args);
            }
        }

        #region State saving

        /// <summary>
        /// The scale's modes for an archive: whether it pans and zooms automatically or by hand
        /// (one byte each, the <see cref="Strategy.Panning"/> and <see cref="Strategy.Zooming"/> values).
        /// </summary>
        public byte[] SaveState()
        {
            return new byte[] { (byte)PanningStrategy.Type, (byte)ZoomingStrategy.Type };
        }

        /// <summary>
        /// Restores the modes of <see cref="SaveState"/>; a null or short archive leaves the scale
        /// as it is.
        /// </summary>
        public void LoadState(byte[] state)
        {
            if (state == null || state.Length < 2)
            {
                return;
            }

            PanningStrategy = (Strategy.Panning)state[0] == Strategy.Panning.Auto
                ? Strategy.PanningAutoStrategy.Instance
                : Strategy.PanningManualStrategy.Instance;
            ZoomingStrategy = (Strategy.Zooming)state[1] == Strategy.Zooming.Auto
                ? Strategy.ZoomingAutoStrategy.Instance
                : Strategy.ZoomingManualStrategy.Instance;
        }

        /// <summary>
        /// Calls the handler whenever the scale changes, so an owner can tell its state changed.
        /// </summary>
        public void SubscribeOnStateChanges(EventHandler handler)
        {
            if (handler != null)
            {
                ScaleChanged += (sender, e) => handler(sender, e);
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes scale with default strategies
        /// </summary>
        public Scale()
        {
            InitializeScaleStrategies();
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// Scale identifier. Identifier is immutable during the entire
        /// Scale instance lifetime.
        /// </summary>
        public Guid ScaleID
        {
            get { return scaleID; }
        }

        /// <summary>
        /// Determines whether the scale has been initialized.
        /// </summary>
        /// <value>True if at least some barrels or points range has been set at least once.</value>
        public virtual bool IsInitialized
        {
            get
            {
                // Both strategies and at least one points and one barrels interval are needed;
                // until then shifting and zooming silently do nothing.
                return _state.IsInitialized &&
                       _state.AreIntervalsInitialized;
            }
        }

        /// <summary>
        /// Flipping strategy. Flipping strategy determines whether barrel higher
        /// bounds is mapped to point higher bounds, or barrel higher bound is
        /// mapped to points lower bound. The latter situation is so called <i>flipping</i>.
        /// </summary>
        public Strategy.IFlipStrategy FlipStrategy
        {
            get { return _state.FlipStrategy; }
            set
            {
                if (value != null)
                {
                    _state.FlipStrategy = value;
                    RecalculateTransformation();
                }
                else
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Barrels coverage strategy. Gets or sets covering strategy for barrels range: 
        /// determines how barrels range will be transformed: by covering, crossing or both.
        /// </summary>
        /// <seealso cref="Strategy.IFlipStrategy"/>
        /// <seealso cref="PointsCoverageStrategy"/>
        public Strategy.ICoverageStrategy BarrelsCoverageStrategy
        {
            get { return _state.BarrelsCoverageStrategy; }
            set
            {
                if (value != null)
                {
                    _state.BarrelsCoverageStrategy = value;
                    RecalculateTransformation();
                }
                else
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Points coverage strategy. Determines how points range will be transformed:
        /// by covering, crossing or both.
        /// </summary>
        /// <seealso cref="Strategy.IFlipStrategy"/>
        /// <seealso cref="BarrelsCoverageStrategy"/>
        public Strategy.ICoverageStrategy PointsCoverageStrategy
        {
            get { return _state.PointsCoverageStrategy; }
            set
            {
                if (value != null)
                {
                    _state.PointsCoverageStrategy = value;
                    RecalculateTransformation();
                }
                else
                {
                    throw new ArgumentNullException("value");
                }

            }
        }

        /// <summary>
        /// Fixed point strategy.
        /// </summary>
        /// <remarks>
        /// In some cases (see <see cref="PanningStrategy"/> and <see cref="ZoomingStrategy"/>) transformation point, which is unchanged as a result of the performed transition, is calculated. This point is called <i>transformation fixed point</i>. In simple cases transformation fixed point may be point which corresponds to the left point, to the middle point, or to the right point. In a more complex cases transformation fixed point may be determined in a completely different way. E.g. fixed point at the moment when PanningStrategy==PanningScrollStrategy. In this case fixed point is the last bar received from server just at the moment when horizontal panning strategy is set to scroll.
        /// </remarks>
        public Strategy.IFixedPointStrategy FixedPointStrategy
        {
            get { return _state.FixedPointStrategy; }
            set
            {
                if (value != null)
                {
                    _state.FixedPointStrategy = value;
                    RecalculateTransformation();
                }
                else
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Panning strategy. Determines how transformation fixed point 
        /// will be calculated while panning.
        /// </summary>
        public Strategy.IPanningStrategy PanningStrategy
        {
            get { return _state.PanningStrategy; }
            set
            {
                if (value != null)
                {
                    _state.PanningStrategy = value;
                    RecalculateTransformation();
                }
                else
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Zooming strategy. Determines how transformation fixed point 
        /// will be calculated while zooming.
        /// </summary>
        public Strategy.IZoomingStrategy ZoomingStrategy
        {
            get { return _state.ZoomingStrategy; }
            set
            {
                if (value != null)
                {
                    _state.ZoomingStrategy = value;
                    RecalculateTransformation();
                }
                else
                {
                    throw new ArgumentNullException("value");
                }

            }
        }

        /// <summary>
        /// Scale slope. Necessary when computing min ticks for vertical scale.
        /// </summary>
        protected double Slope { get { return _state.Transformation.Slope; } }

        /// <summary>
        /// Scale intercept. Necessary when computing min ticks for vertical scale.
        /// </summary>
        protected double Intercept { get { return _state.Transformation.Intercept; } }

        #endregion

        #region Helper methods for state setting
        
        /// <summary>
        /// Sets chart element barrels interval
        /// </summary>
        /// <param name="chartElementID">chartElementhIDdentifier</param>
        /// <param name="minBarrels">Barrels minimum</param>
        /// <param name="maxBarrels">Barrels maximum</param>
        public virtual void SetChartElementBarrels(Guid chartElementID, double minBarrels, double maxBarrels)
        {
            _state.SetChartElementBarrels(chartElementID, minBarrels, maxBarrels);
            RecalculateTransformation();
        }

        /// <summary>
        /// Sets chart element points interval
        /// </summary>
        /// <param name="chartElementID">chartElementhIDdentifier</param>
        /// <param name="minPoints">Minimum points</param>
        /// <param name="maxPoints">Maximum points</param>
        public virtual void SetChartElementPoints(Guid chartElementID, double minPoints, double maxPoints)
        {
            _state.SetChartElementPoints(chartElementID, minPoints, maxPoints);
            RecalculateTransformation();
        }

        /// <summary>
        /// Unregisters chart element with intervals of point and barrels
        /// </summary>
        /// <param name="chartElementID">chartElementhIDdentifier</param>
        public virtual void UnregisterChartElement(Guid chartElementID)
        {
            _state.UnregisterChartElement(chartElementID);
            RecalculateTransformation();
        }

        #endregion

        #region Auto-cover mapping recalculation

        /// <summary>
        /// Calculates number of units (points or pixels) involved by one unit (barrel). 
        ///
        /// <example>
        /// For Date/Time scale this method returns number of points (besides interval
        /// gaps) in one time interval. (Sunday, Feb 10, 2008) - (Saturday, Feb 09, 2008)
        /// == 16 points. Hence 1.0 barrel is mapped into 16 points for those timescale.
        /// </example>
        ///
        /// Barrel of zero length is mapped to zero number of points.
        /// </summary>
        /// <returns>Number of points involved by 1.0 barrels</returns>
        public virtual double GetOneBarrelExtent()
        {
            return Slope;
        }

        #endregion

        #region Suspending and resuming
        
        /// <summary>
        /// Suspends changing scale transformation  
        /// </summary>
        public int SuspendTransition()
        {
            // Calls nest; each SuspendTransition needs a matching ResumeTransition before
            // recalculation runs again.
            return ++suspendedTransitionRequests;
        }

        /// <summary>
        /// Resumes changing scale transformation   
        /// </summary>
        public int ResumeTransition()
        {
            // Resuming more often than suspending throws instead of letting the counter go
            // negative.
            if ( suspendedTransitionRequests > 0 )
            {
                --suspendedTransitionRequests;
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format("Scale cannot be resumed. Suspend count: {0}",
                                  suspendedTransitionRequests));
            }
            // Only the final resume recalculates, and only if some change arrived while suspended;
            // several changes collapse into one recalculation and one ScaleChanged event.
            if ( suspendedTransitionRequests == 0
                 && pendingTransitionRequests > 0 )
            {
                pendingTransitionRequests = 0;
                RecalculateTransformation();
            }

            return suspendedTransitionRequests;
        }

        #endregion

        #region Points <-> barrels transformation

        /// <summary>
        /// Transforms points -> barrels according to current scale parameters
        /// </summary>
        /// <param name="points">Points</param>
        /// <returns>Corresponding barrel value</returns>
        public virtual double ConvertPointsToBarrels(double points)
        {
            return _state.Transformation.BackTransform(points);
        }

        /// <summary>
        /// Transforms barrels -> points according to current scale parameters
        /// </summary>
        /// <param name="barrels">Barrel</param>
        /// <returns>Corresponding points</returns>
        public virtual double ConvertBarrelsToPoints(double barrels)
        {
            return _state.Transformation.Transform(barrels);
        }

        #endregion

        #region Scrolling, panning, zooming methods

        /// <summary>
        /// Shift scale right or left in points units
        /// </summary>
        /// <param name="shift">Amount of points to shift</param>
        public virtual void ShiftPoints(double shift)
        {
            if ( IsInitialized )
            {
                if ( FlipStrategy == null )
                {
                    throw new InvalidOperationException("Flipping strategy is not initialized");
                }

                // make pan with :
                // flipping inversion coefficient
                int coefficient = FlipStrategy.InversionCoefficient;

                // shift in barrels
                double diff = -(shift / Slope) * coefficient;

                ShiftBarrels(diff);                
            }
        }

        /// <summary>
        /// Shift scale right or left in barrel units
        /// </summary>
        /// <param name="shift">Barrels shift</param>
        public virtual void ShiftBarrels(double shift)
        {
            if ( IsInitialized )
            {
                if ( PanningStrategy == null )
                {
                    throw new InvalidOperationException("Panning strategy is not initialized");
                }

                _state.ShiftBarrels(shift);
                RecalculateTransformation();                
            }
        }

        /// <summary>
        /// Zoom scale in or out proportional to its current state
        /// </summary>
        /// <param name="magnification">
        /// Zooming magnification. magnification > 1: zoom in; 0 < magnification < 1: zoom out
        /// </param>
        public virtual void ZoomAbsolute(double magnification)
        {
            if ( IsInitialized )
            {
                if ( ZoomingStrategy == null )
                {
                    throw new InvalidOperationException("Zooming strategy is not initialized");
                }

                _state.MagnifyAbsolute(magnification);
                RecalculateTransformation();                
            }
        }

        /// <summary>
        /// Zoom scale in or out proportional to its current state
        /// </summary>
        /// <param name="magnification">
        /// Zooming magnification. magnification > 1: zoom in; 0 < magnification < 1: zoom out
        /// </param>
        public virtual void ZoomRelative(double magnification)
        {
            if ( IsInitialized )
            {
                if ( ZoomingStrategy == null )
                {
                    throw new InvalidOperationException("Zooming strategy is not initialized");
                }

                _state.MagnifyRelative(magnification);
                RecalculateTransformation();                
            }
        }

        /// <summary>
        /// Fixes how many points one barrel spans; it is ignored until the scale is initialized.
        /// </summary>
        public void SetBarrelExtent(double extent)
        {
            if ( IsInitialized )
            {
                if ( ZoomingStrategy == null )
                {
                    throw new InvalidOperationException("Zooming strategy is not initialized");
                }

                // The configured extent is cleared again whenever the zooming strategy is
                // replaced.
                _state.SetBarrelExtent(extent);
                RecalculateTransformation();
            }
        }
        #endregion

        #region Scale strategies initialization & recalculation

        /// <summary>
        /// Default scaling strategies initialization
        /// </summary>
        protected virtual void InitializeScaleStrategies()
        {
            // if new properties are added we need to
            // update RecalculateTransformation, if it might influence the scale transform.
            FlipStrategy = Strategy.FlipNormalStrategy.Instance;
            BarrelsCoverageStrategy = Strategy.CoverageUnifiedStrategy.Instance;
            PointsCoverageStrategy = Strategy.CoverageUnifiedStrategy.Instance;
            FixedPointStrategy = Strategy.FixedPointBaseStrategy.Instance;
            PanningStrategy = Strategy.PanningAutoStrategy.Instance;
            ZoomingStrategy = Strategy.ZoomingAutoStrategy.Instance;
        }

        /// <summary>
        /// If some of state parameters changes we need to perform scale 
        /// re-evaluation with new policies. This will lead to change of 
        /// slope coefficient and intercept.
        /// </summary>
        protected virtual void RecalculateTransformation()
        {
            bool canRecalculate = _state.IsInitialized;
            if ( canRecalculate )
            {
                if (suspendedTransitionRequests <= 0)
                {
                    var oldTransformation = _state.Transformation;

                    // The correction strategy runs after the base recalculation so it can adjust
                    // the finished transformation in the state.
                    _state.RecalculateTransformation();

                    if (_correctionStrategy != null)
                    {
                        _correctionStrategy.ApplyScaleChanges(_state);
                    }

                    var newTransformation = _state.Transformation;

                    // The event fires only when slope or intercept actually change within
                    // DoubleUtility tolerance, so repeated recalculation does not cause needless
                    // redraws.
                    if (oldTransformation != newTransformation)
                    {
                        ScaleChangedEventArgs args = new ScaleChangedEventArgs(scaleID);
                        OnScaleChanged(args);
                    }

                }
                else // one suspend request means one pending transition request
                {     // i.e. it will be resumed when suspendedTransitionRequests back to 0
                    // Counts deferred requests; ResumeTransition only checks that it is above
                    // zero.
                    pendingTransitionRequests++;
                }
            }
        }
        #endregion
    }
}
