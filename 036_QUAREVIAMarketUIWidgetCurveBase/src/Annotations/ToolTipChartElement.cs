/*
 * Hosts a set of prioritized tooltip rules and draws a balloon at the mouse after a short hover
 * delay. Mouse moves feed updateToolTip: with no current rule it starts a timer. When the timer
 * fires, the highest-priority rule that accepts the last mouse location becomes current and is
 * drawn there. While a rule is current, further moves ask that same rule again, then either redraw
 * at the new point or hide and restart the timer. Data and scale events replay the last location
 * through the same path, and leaving, capture or a rule's active change stop the timer and hide
 * the balloon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Annotations;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Annotations
{
    public class ToolTipChartElement : ChartElement
    {
        #region Constructor

        public ToolTipChartElement()
        {
            _timer = new Timer();
            _timer.Tick += timerTick;
            _lastMouseLocation = null;
            // Hover delay in milliseconds, used as the timer interval; it is stored as Double and
            // cast to Int32 each time it is applied.
            _hoverInterval = 100;
            _rules = new List<ToolTipRule>();
            _toolTipRule = null;
        }
        #endregion

        #region Methods
        public void AddRule(ToolTipRule rule)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rule, "rule");

            _rules.Add(rule);
            // Sorted by descending priority so List.Find in timerTick picks the highest-priority
            // matching rule; List.Sort is unstable, so rules of equal priority have no fixed
            // order.
            _rules.Sort((x, y) => y.Priority.CompareTo(x.Priority));
            // A rule switching its Active flag either way stops the pending hover check and hides
            // the balloon.
            rule.ActiveChanged += ruleActiveChanged;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // All three services must be available at init: their events are subscribed here and
            // unsubscribed in OnUninit.
            _dataManager = GetService<IDataManager>();
            _horizontalScaleTracker = GetService<IHorizontalScaleTracker>();
            _verticalScaleNotchesService = GetService<IVerticalNotchesService>();

            _dataManager.CurveChanged += curveChanged;
            _dataManager.ContractAdded += contractChanged;
            _dataManager.ContractRemoved += contractChanged;

            _horizontalScaleTracker.NotchesChanged += scaleChanged;
            _verticalScaleNotchesService.NotchesChanged += scaleChanged;
        }

        protected override void OnUninit(EventArgs e)
        {
            _dataManager.CurveChanged -= curveChanged;
            _dataManager.ContractAdded -= contractChanged;
            _dataManager.ContractRemoved -= contractChanged;

            _horizontalScaleTracker.NotchesChanged -= scaleChanged;
            _verticalScaleNotchesService.NotchesChanged -= scaleChanged;

            _timer.Stop();
            // Removes the balloon layer so nothing stays drawn once the element is detached.
            DropLayer(BALLOON_LAYER_ID);

            base.OnUninit(e);
        }

        protected override bool UpdateLayers()
        {
            // Redraws the current balloon, if any, on each layer update; the method returns false
            // whether or not anything was drawn.
            drawToolTip();

            return false;
        }

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return level == ZOrderLevel.TOOLTIP;
        }

        protected override void OnPostMouseMove(object sender, UserInputEventArgs e)
        {
            base.OnPostMouseMove(sender, e);

            var args = (MouseEventArgs)e.OriginalArgs;

            updateToolTip(args.Location);

            // Stored after the update so the hover timer and later data or scale replays use the
            // point where the mouse last rested, not where the timer was started.
            _lastMouseLocation = args.Location;
        }

        protected override void OnPostMouseLeave(object sender, UserInputEventArgs e)
        {
            base.OnPostMouseLeave(sender, e);

            handleMouseLeave();
        }

        protected override void OnMouseEventsCaptured(object sender, UserInputEventArgs e)
        {
            base.OnMouseEventsCaptured(sender, e);

            // Another interaction taking mouse capture is treated like leaving: the timer stops
            // and the balloon is hidden.
            handleMouseLeave();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The timer is detached and disposed only on explicit disposal, and only once, because
            // the field is set to null afterwards.
            if (disposing && _timer != null)
            {
                _timer.Tick -= timerTick;
                _timer.Dispose();
                _timer = null;
            }
        }

        private void drawToolTip()
        {
            // Both a current rule and an anchor point are needed; if either is null nothing is
            // drawn.
            if (_toolTipRule != null && _toolTipLocation != null)
            {
                // Resetting the layer clears the previous balloon, so only one is ever drawn.
                var layer = DefaultCanvas.ResetOrCreateLayer(ID, BALLOON_LAYER_ID, ZOrderLevel.ANNOTATIONS);

                BalloonPainter.DrawBalloon(this, layer, DefaultRenderProperties, _toolTipRule.ToolTipCaption,
                    _toolTipRule.ToolTipText, PropertiesUtils.GetProperty<Color>(DefaultRenderProperties, RenderProperty.STAR_SPREAD_COLOR),
                    _toolTipLocation.Value);
            }
        }

        private void hideToolTip()
        {
            if (_toolTipRule != null)
            {
                // Resetting the layer without drawing into it erases the balloon; the chart
                // invalidation then repaints without it.
                DefaultCanvas.ResetOrCreateLayer(ID, BALLOON_LAYER_ID, ZOrderLevel.ANNOTATIONS);

                invalidate();

                // Clearing the rule sends the next update into the no-rule branch, which restarts
                // the hover timer.
                _toolTipRule = null;
            }
        }

        private void invalidate()
        {
            GetService<IChart>().Invalidate(DocumentInvalidatedEventArgs.Empty);
        }

        private void handleMouseLeave()
        {
            // With the location cleared, a later timer tick finds no rule, because the Find
            // predicate requires a location.
            _lastMouseLocation = null;

            _timer.Stop();

            hideToolTip();
        }
        #endregion

        #region Events processing

        private void timerTick(object sender, EventArgs e)
        {
            try
            {
                // The timer works one-shot: it is stopped before rules are checked, so each hover
                // gives one check until an update enables it again.
                _timer.Stop();

                // ShowToolTip also fills the chosen rule's caption and text, which drawToolTip
                // then reads.
                _toolTipRule = _rules.Find(rule =>
                                            _lastMouseLocation != null && rule.ShowToolTip(_lastMouseLocation.Value));

                if (_toolTipRule != null)
                {
                    _toolTipLocation = _lastMouseLocation;

                    drawToolTip();

                    invalidate();
                }
            }
            catch (Exception exception)
            {
                // Exceptions from the rules or from drawing are logged and not rethrown; the timer
                // stays stopped.
                Log.Error(exception, "Exception on timer event processing: {0}",
                    new object[] { MethodBase.GetCurrentMethod().Name });
            }
        }

        private void curveChanged(object sender, GenericEventArgs<CurveData> e)
        {
            updateToolTip();
        }

        /// <summary>
        /// Replays the last mouse point so a shown balloon follows changed data or scales; does
        /// nothing once the mouse has left.
        /// </summary>
        private void updateToolTip()
        {
            if (_lastMouseLocation != null)
            {
                updateToolTip(_lastMouseLocation.Value);
            }
        }

        private void contractChanged(object sender, GenericEventArgs<ContractData> e)
        {
            updateToolTip();
        }

        private void updateToolTip(Point location)
        {
            var restartTimer = false;

            if (_toolTipRule == null)
            {
                // Enabled is only written below when it differs, so a timer that is already
                // running is not toggled by this call.
                _timer.Interval = (Int32)_hoverInterval;
                restartTimer = true;
            }
            else if (_toolTipRule.ShowToolTip(location))
            {
                // The current rule still accepts the point, so the balloon follows the mouse at
                // once without waiting for the hover delay.
                _toolTipLocation = location;
                drawToolTip();
                invalidate();
            }
            else
            {
                // The current rule no longer matches: the balloon is hidden and a new hover delay
                // starts, so any rule can be chosen afresh.
                hideToolTip();
                _timer.Interval = (Int32)_hoverInterval;
                restartTimer = true;
            }

            if (_timer.Enabled != restartTimer)
            {
                _timer.Enabled = restartTimer;
            }
        }

        private void scaleChanged(object sender, EventArgs e)
        {
            updateToolTip();
        }

        private void ruleActiveChanged(object sender, EventArgs e)
        {
            // The balloon stays hidden until the next mouse move or data or scale change starts
            // the hover timer again.
            _timer.Stop();
            hideToolTip();
        }
        #endregion

        #region  Properties

        internal Timer Timer
        {
            [DebuggerStepThrough]
            get { return _timer; }
        }

        internal IDataManager DataManager
        {
            [DebuggerStepThrough]
            get { return _dataManager; }
        }

        internal IList<ToolTipRule> Rules
        {
            // A read-only wrapper, so rules can only be added through AddRule, which keeps them
            // sorted and subscribed.
            [DebuggerStepThrough]
            get { return _rules.AsReadOnly(); }
        }

        internal ToolTipRule ToolTipRule
        {
            [DebuggerStepThrough]
            get { return _toolTipRule; }
        }

        internal IHorizontalScaleTracker HorizontalScaleTracker
        {
            [DebuggerStepThrough]
            get { return _horizontalScaleTracker; }
        }

        internal IVerticalNotchesService VerticalScaleNotchesService
        {
            [DebuggerStepThrough]
            get { return _verticalScaleNotchesService; }
        }

        #endregion

        #region Fields
        private const string BALLOON_LAYER_ID = "BalloonLayer";
        private Timer _timer;
        private IDataManager _dataManager;
        private Point? _lastMouseLocation;
        private Double _hoverInterval;
        private readonly List<ToolTipRule> _rules;
        private ToolTipRule _toolTipRule;
        /// <summary>
        /// Anchor of the drawn balloon; it only changes when a rule accepts a point, unlike
        /// _lastMouseLocation, which follows every move.
        /// </summary>
        private Point? _toolTipLocation;
        private IHorizontalScaleTracker _horizontalScaleTracker;
        private IVerticalNotchesService _verticalScaleNotchesService;
        #endregion
    }
}
