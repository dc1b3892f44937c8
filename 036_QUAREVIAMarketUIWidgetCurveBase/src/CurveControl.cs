/*
 * Hosts a chart inside a WinForms control and routes user input to interaction listeners and to
 * the chart manager. GetService returns the control itself for a fixed list of interface types and
 * otherwise asks the parent control. OnUserEvent first drops a capture that Windows has already
 * released, then gives the event to the capture holder, then to every registered tracker, and
 * finally to the chart manager's IUserEventHandler if the capture holder did not handle it.
 * Capture state also sets the rendering priority: a started drag raises it to Maximum, and
 * releasing capture repaints when the priority of the last render no longer matches. The control
 * owns the chart manager and disposes it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Interactivity;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.Utility;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

#endregion

namespace QUAREVIA.Market.UI.Widget.CurveBase
{
    /// <summary>
    /// Control hosting the curve chart.
    /// </summary>
    public class CurveControl : WinFormsControl, ICustomServiceProvider,
        IInteractionProvider, IStandardContextMenuProvider, IErrorReportProvider,
        IChartControlService, IWidgetServices
    {
        /// <summary>
        /// Interface types for which GetService returns this control itself; subclasses can supply
        /// a different list through DefaultServices.
        /// </summary>
        private static readonly Type[] _defaultServices = new Type[] {
            typeof(IInteractionProvider),
            typeof(IStandardContextMenuProvider),
            typeof(IErrorReportProvider),
            typeof(IChartControlService),
            typeof(IWidgetServices)
            };

        /// <summary>
        /// Trackers receive every user event whether or not a listener holds capture, in
        /// registration order; RegisterEventsTracker keeps out duplicates.
        /// </summary>
        private readonly LinkedList<IInteractionListener> _eventTrackers =
            new LinkedList<IInteractionListener>();
        /// <summary>
        /// Owned by this control and disposed in Dispose; input reaches it only if it also
        /// implements IUserEventHandler.
        /// </summary>
        private IDisposable _chartManager;
        /// <summary>
        /// Priority used by the last document render, compared with the current priority in
        /// validateRendering.
        /// </summary>
        private RenderingPriority _lastPriority;
        private readonly ToolTip _tooltip;
        private readonly IRenderManager _renderManager;

        public IRenderManager RenderManager
        {
            get
            {
                return _renderManager;
            }
        }

        #region public
        public CurveControl(IRenderManager renderManager)
        {
            // The render manager is required because the Renderer property asks it for the
            // renderer on every access.
            QUAREVIAUtils.VerifyArgumentNotNull(renderManager, "renderManager");

            _renderManager = renderManager;

            this.InitializeComponent();

            _tooltip = new ToolTip();
            _tooltip.SetToolTip(this, string.Empty);
            _tooltip.ShowAlways = true;
            _tooltip.Active = false;
            _tooltip.AutoPopDelay = 60;

        }
        #endregion

        #region ICustomServiceProvider Members
        /// <summary>
        /// Types are matched by exact equality, so a type that is only related to a listed one does
        /// not match. For example, GetService&lt;IWidgetServices&gt;() returns this, while an
        /// unlisted type is passed to the parent if the parent is an ICustomServiceProvider, and
        /// otherwise yields null.
        /// </summary>
        public T GetService<T>() where T : class
        {
            Type type = typeof(T);
            foreach (Type service in DefaultServices)
            {
                if (service == type)
                {
                    return (this as T);
                }
            }

            if (this.Parent is ICustomServiceProvider)
            {
                return ((ICustomServiceProvider) this.Parent).GetService<T>();
            }

            return null;
        }
        #endregion

        #region IInteractionProvider Members

        /// <summary>
        /// Listener holding capture; it sees each user event first and gets OnCaptureChanged when
        /// it loses capture.
        /// </summary>
        private IInteractionListener _capture;

        /// <summary>
        /// Does nothing if the listener already holds capture. Otherwise the old holder is notified
        /// and cleared, a MouseEventsCaptured event is dispatched, and only then is the new
        /// listener stored and mouse capture taken.
        /// </summary>
        void IInteractionProvider.Capture(IInteractionListener listener)
        {
            if (_capture != listener)
            {
                // to prevent releaseCapture when capture not granted
                if (_capture != null)
                {
                    _capture.OnCaptureChanged(EventArgs.Empty);
                    _capture = null;
                }

                // CaptureGranted is raised while _capture is null, so neither the old holder nor
                // the new listener gets this event through the capture path.
                onCaptureGranted();

                // Assigned after onCaptureGranted, so the synthetic event goes to trackers and
                // ProcessUserEvent and not to the new listener.
                _capture = listener;
                this.Capture = true;
            }
        }

        /// <summary>
        /// Clearing Capture can raise OnMouseCaptureChanged, which also calls releaseListener; the
        /// second call finds _capture null and does nothing.
        /// </summary>
        void IInteractionProvider.ReleaseCapture()
        {
            this.Capture = false;
            releaseListener();
        }

        void IInteractionProvider.RegisterEventsTracker(IInteractionListener listener)
        {
            // Contains is a linear scan; it stops a listener registered twice from getting each
            // event twice.
            if (!_eventTrackers.Contains(listener))
            {
                _eventTrackers.AddLast(listener);
            }
        }

        void IInteractionProvider.UnregisterEventsTracker(IInteractionListener listener)
        {
            _eventTrackers.Remove(listener);
        }
        #endregion

        #region IStandardContextMenuProvider Members
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // A left click that arrives while a started drag holds capture is swallowed, so ending
            // a drag does not also count as a click.
            if (e.Button == MouseButtons.Left
                && _capture is IDragOperation
                && ((IDragOperation) _capture).IsStarted) return;

            base.OnMouseClick(e);
        }

        #endregion

        #region overrides
        /// <summary>
        /// Steps run in a fixed order: base handling, dropping a stale capture, the capture holder,
        /// the trackers, and then the user handler only if the event is still unhandled.
        /// </summary>
        protected override void OnUserEvent(UserInputEventArgs args)
        {
            //check capture
            base.OnUserEvent(args);
            // Windows may drop mouse capture without ReleaseCapture being called. The listener is
            // released first so that it does not get events it no longer owns.
            if (!this.Capture && _capture != null)
            {
                releaseListener();
            }

            //check listener
            bool handled = false;
            if (_capture != null)
            {
                handled = _capture.OnUserEvent(args);
            }

            //send to trackers
            LinkedListNode<IInteractionListener> item = _eventTrackers.First;
            while (item != null)
            {
                IInteractionListener listener = item.Value;
                // Moving to the next node before the callback lets a tracker unregister itself
                // during OnUserEvent without breaking the walk.
                item = item.Next;

                listener.OnUserEvent(args);
            }

            // Trackers have already seen the event, so handled only decides whether the chart
            // manager sees it.
            if (!handled)
            {
                //pass event to user handler
                ProcessUserEvent(args);
            }
        }

        protected override bool IsInputChar(char charCode)
        {
            // Treating letters and digits as input characters sends them to the control's own key
            // handling and keeps dialog processing from taking them.
            if (Char.IsLetter(charCode) || Char.IsNumber(charCode))
            {
                return true;
            }
            return base.IsInputChar(charCode);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            //for menu
            if ((keyData & Keys.Left) == Keys.Left ||
                (keyData & Keys.Right) == Keys.Right ||
                (keyData & Keys.Up) == Keys.Up ||
                (keyData & Keys.Down) == Keys.Down)
            {
                return true;
            }

            if ((keyData & Keys.Return) == Keys.Return)
            {
                return true;
            }

            if ((keyData & Keys.Home) == Keys.Home)
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }
        #endregion

        #region virtual methods

        /// <summary>
        /// Gets only events that the capture holder did not handle. If the chart manager does not
        /// implement IUserEventHandler, the event is dropped.
        /// </summary>
        protected virtual void ProcessUserEvent(UserInputEventArgs args)
        {
            IUserEventHandler eventHandler = _chartManager as IUserEventHandler;

            if (eventHandler != null)
            {
                eventHandler.UserInputHandler(this, args);
            }
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            // Any loss of mouse capture at the window level also ends the listener's capture.
            releaseListener();
        }
        #endregion

        #region private

        /// <summary>
        /// Clearing _capture can lower currentRenderingPriority from Maximum to Normal, so
        /// rendering is checked after the listener is cleared.
        /// </summary>
        private void releaseListener()
        {
            if (_capture != null)
            {
                _capture.OnCaptureChanged(EventArgs.Empty);
                _capture = null;
                validateRendering();
            }
        }

        private void onCaptureGranted()
        {
            // Synthetic event that tells trackers and the user handler that a listener is about to
            // hold mouse capture.
            UserInputEventArgs<EventArgs> args =
                new UserInputEventArgs<EventArgs>(UserInputType.MouseEventsCaptured, EventArgs.Empty);
            OnUserEvent(args);
        }

        #endregion

        #region IStandardContextMenuProvider Members

        public void Show(ToolStripItem[] menuItems, Point location)
        {
            // A new strip is built on every call with the given items, at a location in this
            // control's coordinates.
            QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip strip =
                new QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip();
            strip.Items.AddRange(menuItems);
            strip.Show(this, location);
        }

        #endregion

        #region IChartControlService Members

        /// <summary>
        /// Whatever value is held here when the control is disposed gets disposed with it.
        /// </summary>
        public IDisposable ChartManager
        {
            get
            {
                return _chartManager;
            }
            set
            {
                _chartManager = value;
            }
        }

        #endregion

        #region RenderingPriority

        protected override void OnDocumentRender(IRender render,
            IRenderPropertiesProvider properties, RenderingPriority priority)
        {
            // The priority never goes below the current one. For example, a Normal request during
            // a started drag renders at Maximum.
            priority = priority < currentRenderingPriority ? currentRenderingPriority : priority;
            _lastPriority = priority;
            base.OnDocumentRender(render, properties, priority);
        }

        private void validateRendering()
        {
            // If a drag ended after a Maximum render, _lastPriority is Maximum and the current
            // priority is Normal, so the control repaints at normal priority.
            if (_lastPriority != currentRenderingPriority)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Maximum only while the capture holder is an IDragOperation whose IsStarted is true; in
        /// every other case Normal.
        /// </summary>
        private RenderingPriority currentRenderingPriority
        {
            get
            {
                //validate first listener drag whether it started
                if (_capture != null)
                {
                    IDragOperation drag = _capture as IDragOperation;
                    if (drag != null && drag.IsStarted)
                    {
                        return RenderingPriority.Maximum;
                    }
                }

                return RenderingPriority.Normal;
            }
        }

        #endregion

        #region CustomServices

        protected virtual Type[] DefaultServices
        {
            get
            {
                return _defaultServices;
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The chart manager is disposed only on explicit disposal and is then nulled, so
                // later access sees no manager.
                if (_chartManager != null)
                {
                    _chartManager.Dispose();
                    _chartManager = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ISynchronizeInvoke Members

        public ISynchronizeInvoke SynchronizeInvoke
        {
            get
            {
                // Control implements ISynchronizeInvoke, so callers can marshal work onto this
                // control's UI thread.
                return this;
            }
        }

        #endregion

        #region IChartControlService Members
        public Rectangle ChartExtents
        {
            get
            {
                // Client area in control coordinates, with its origin at the top-left of the
                // client area.
                return this.ClientRectangle;
            }
        }
        #endregion

        #region IErrorReportProvider Members

        void IErrorReportProvider.Show(string message)
        {
            // A point is worked out from the control's position and size, converted to screen
            // coordinates, and passed to the two-argument overload.
            int center_x = Left + Width / 2;
            int center_y = Top + Width / 2;
            Point center = PointToScreen(new Point(center_x, center_y));

            ((IErrorReportProvider) this).Show(message, center);
        }

        void IErrorReportProvider.Show(string message, Point absolutePosition)
        {
        }

        void IErrorReportProvider.Hide()
        {
        }
        #endregion

        #region IChartControlService Members


        public Renderer GetRenderer()
        {
            // Cast to the concrete Renderer; throws InvalidCastException if the render manager
            // returns another IRenderer implementation.
            return (Renderer) Renderer;
        }

        #region IChartControlService Members

        protected override IRenderer Renderer
        {
            get
            {
                // Looked up again on each access, for the WinForms target.
                return _renderManager.GetRenderer(RenderTargetType.WINFORMS);
            }
        }

        #endregion


        #endregion

        #region IWidgetServices Members
        
        System.Windows.Forms.Cursor IWidgetServices.Cursor
        {
            get { return this.Cursor; }
            set { this.Cursor = value; }
        }

        Point IWidgetServices.CursorPosition
        {
            // Screen cursor position converted to client coordinates.
            get { return this.PointToClient(System.Windows.Forms.Cursor.Position); }
            set {
                // The cursor is moved only when it is already over the client area and the new
                // client-coordinate point also lies inside it; otherwise the set is ignored.
                if (ClientRectangle.Contains(PointToClient(System.Windows.Forms.Cursor.Position))
                    == true)
                {
                    if (ClientRectangle.Contains(value) == true)
                    {
                        System.Windows.Forms.Cursor.Position = PointToScreen(value);
                    }
                }
            }
        }

        Point IWidgetServices.PointToScreen(Point point)
        {
            return this.PointToScreen(point);
        }

        Keys IWidgetServices.ModifierKeys
        {
            // Static Control.ModifierKeys, so the result reflects the keyboard state when read,
            // not the state when the last event arrived.
            get { return Control.ModifierKeys; }
        }

        #endregion

        #region InitializeComponent
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets default and minimum sizes inside a suspended layout; the minimum keeps the chart at
        /// least 100 by 100 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // CurveControl
            // 
            this.Name = "CurveControl";
            this.Size = new System.Drawing.Size(503, 436);
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
