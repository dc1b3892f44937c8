using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// This class is responsible for holding all the charting elements, manipulating them, and rendering them.
    /// Clients <c>must</c> call <see cref="Initialize()"/> after all the initial settings of this instance done.
    /// </summary>
    [Provider(typeof(DeferredOperationsManager), typeof(IDeferredOperationsManager))]
    [Provider(typeof(CursorProvider), typeof(ICursorProvider))]
    public class Chart : ChartElementContainer, IChart, IRenderableDocument
    {
        /// <summary>
        /// Services that a chart answers with itself when the parent provider has none.
        /// </summary>
        private static readonly Type[] _defaultServices = new Type[] { typeof(IChart), typeof(IRenderableDocument) };

        /// <summary>
        /// Single root element that holds every child; the chart's extents are stored on it.
        /// </summary>
        private readonly ChartSurfaceElement _chartSurface;
        private bool _isCanvasSortingNeeded;
        private readonly ICanvas _canvas;
        private readonly ZOrderManager _zOrderManager;
        /// <summary>
        /// Nesting depth of SuspendLayout calls; layout runs only when it is zero.
        /// </summary>
        private int _suspendedLayoutRequests;
        /// <summary>
        /// Layout requests made while suspended, replayed as one layout when resumed.
        /// </summary>
        private int _pendingLayoutRequests;
        private readonly IRenderMeasureInstrument _renderMeasureInstrument;
        private bool _disposed;
        private readonly ICustomServiceProvider _parentServiceProvider;

        /// <summary>
        /// Constructs a new instance of <see cref="Chart"/> class.
        /// </summary>
        /// <param name="parentServiceProvider">The service provider.</param>
        /// <param name="canvas">The parent canvas.</param>
        /// <param name="rect">Rectangle representing document render size. Can't be empty.</param>
        /// <exception cref="ArgumentNullException">Thrown when any parameter is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="rect"/> is invalid.</exception>
        public Chart(ICustomServiceProvider parentServiceProvider, ICanvas canvas, Rectangle rect)
        {
            if (parentServiceProvider == null)
            {
                throw new ArgumentNullException("parentServiceProvider");
            }

            if (canvas == null)
            {
                throw new ArgumentNullException("canvas");
            }
            
            // Zero width or height is allowed; only negative sizes are rejected.
            if (rect.Width < 0 || rect.Height < 0)
            {
                throw new ArgumentException("Rectangle size is invalid", "rect");
            }

            _parentServiceProvider = parentServiceProvider;
            _renderMeasureInstrument = null;
            _canvas = canvas;
            // The state is set to Sited before the surface is added, so the surface joins an
            // element that is already sited.
            State = ChartElementState.Sited;

            _chartSurface = new ChartSurfaceElement();
            Elements.Add(_chartSurface);
            Extents = rect;

            // The z-order manager is built after the surface is added and the extents are set, and
            // it is initialised from that surface.
            _zOrderManager = new ZOrderManager(_canvas);
            _zOrderManager.Initialize(_chartSurface);
            _zOrderManager.ElementAdded += this.zOrderManager_ElementAddedOrRemoved;
            _zOrderManager.ElementRemoved += this.zOrderManager_ElementAddedOrRemoved;
            // All three events lead to the same handler, which marks the canvas for resorting.
            _zOrderManager.ElementOrderChanged += this.zOrderManager_ElementAddedOrRemoved;
        }

        #region IChart implementation

        /// <summary>
        /// Explicit implementation of <see cref="IChart.Invalidate"/> method.
        /// </summary>
        /// <param name="invalidateData">The invalidate data.</param>
        void IChart.Invalidate(DocumentInvalidatedEventArgs invalidateData)
        {
            checkIfDisposed();
            OnInvalidate(invalidateData);
        }

        /// <summary>
        /// Gets the parent canvas this chart is attached to.
        /// </summary>
        /// <value>The canvas.</value>
        ICanvas IChart.Canvas
        {
            get { return _canvas; }
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <typeparam name="T">Required service type.</typeparam>
        /// <returns>The <see cref="ServiceType"/> instance (<c>null</c> if the service is not available).</returns>
        public override T GetService<T>()
        {
            checkIfDisposed();
            // The parent provider has priority; the chart's own answers are used only when it
            // returns null.
            T service = _parentServiceProvider.GetService<T>();
            if (service == null)
            {
                Type serviceType = typeof(T);
                foreach (Type defaultServiceType in DefaultServices)
                {
                    if (defaultServiceType == serviceType) {
                        return this as T;
                    }
                }

                // The z-order manager is provided only through this chart and is never taken from
                // the parent.
                if (serviceType == typeof(IZOrderManager))
                    return _zOrderManager as T;

                return base.GetService<T>();
            }

            return service;
        }
        #endregion

        #region IRenderableDocument implementation

        /// <summary>
        /// Occurs when document was invalidated and need to be updated.
        /// </summary>
        public event EventHandler<DocumentInvalidatedEventArgs> Invalidated;

        /// <summary>
        /// Sets the document render size.
        /// </summary>
        /// <param name="rect"></param>
        void IRenderableDocument.SetDocumentRenderSize(Rectangle rect)
        {
            checkIfDisposed();
            Extents = rect;
            // Once initialized, a resize runs a layout pass; before that it only redraws the elements.
            if (IsInitialized)
            {
                PerformLayout();
            }
            else
            {
                Represent();
            }
        }

        /// <summary>
        /// The size when the document should be hidden.
        /// If document has a size less then the specified value then the document won't be drawn.
        /// </summary>
        public Size DocumentMinSize
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// The surface measure instrument.
        /// </summary>
        IRenderMeasureInstrument IRenderableDocument.MeasureInstrument
        {
            get
            {
                checkIfDisposed();
                return _renderMeasureInstrument;
            }
        }

        /// <summary>
        /// Renders current chart element.
        /// </summary>
        /// <param name="render">The renderer to be used to draw the element.</param>
        /// <param name="propertiesProvider">Rendering properties provider.</param>
        /// <param name="priority">Rendering priority</param>
        void IRenderable.Render(IRender render, IRenderPropertiesProvider propertiesProvider,
            RenderingPriority priority)
        {
            if (render == null)
            {
                throw new ArgumentNullException("render");
            }

            checkIfDisposed();
            // Deferred operations run before sorting and drawing, so the frame shows their
            // effects.
            processDeferredQueue();
            // The canvas is rearranged only after the z-order manager has changed, not on every
            // frame.
            if (_isCanvasSortingNeeded)
            {
                // ensure canvas by zorder manager
                _canvas.Arrange(_zOrderManager.Elements.ConvertTo(source => source.ID));
                _isCanvasSortingNeeded = false;
            }
            _canvas.Render(render, priority);
        }

        /// <summary>
        /// Process the deferred operations queue.
        /// </summary>
        private void processDeferredQueue()
        {
            IDeferredOperationsManager deferredOperationsManager = GetService<IDeferredOperationsManager>();
            if (deferredOperationsManager != null)
                deferredOperationsManager.ProcessQueue();
        }

        #endregion

        /// <summary>
        /// Gets or sets the extents.
        /// </summary>
        /// <value>The extents.</value>
        /// <exception cref="ArgumentException">Thrown when the <paramref name="value"/> is invalid.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the chart was disposed.</exception>
        public Rectangle Extents
        {
            get
            {
                checkIfDisposed();
                return _chartSurface.Extents;
            }
            set
            {
                checkIfDisposed();
                if (value.Width < 0 || value.Height < 0)
                {
                    throw new ArgumentException("Size is invalid", "value");
                }
                _chartSurface.Extents = value;
            }
        }

        /// <summary>
        /// Gets the default services to be returned by the <see cref="Chart"/>'s <see cref="GetService{ServiceType}"/> method.
        /// </summary>
        protected virtual Type[] DefaultServices
        {
            get
            {
                return _defaultServices;
            }
        }

        /// <summary>
        /// Initializes this instance of class <see cref="Chart"/>.
        /// Clients <c>must</c> call this method after all the initial settings of this instance done.
        /// </summary>
        public void Initialize()
        {
            // Init happens before the first layout, so elements get their services before they are
            // placed.
            OnInit(EventArgs.Empty);
            PerformLayout();
        }

        /// <summary>
        /// An handler for user input events.
        /// </summary>
        /// <param name="sender">The initiator of the event.</param>
        /// <param name="args">The <see cref="QUAREVIA.Framework.UI.Rendering.UserInputEventArgs"/> provides event information.</param>
        /// <exception cref="ObjectDisposedException">Thrown if the chart was disposed.</exception>
        public void UserInputHandler(object sender, UserInputEventArgs args)
        {
            checkIfDisposed();
            _zOrderManager.ProcessUserEvent(sender, args);
        }

        /// <summary>
        /// Suspends the performing of layout and returns current number of "suspend layout" requests.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ObjectDisposedException">Thrown if the chart was disposed.</exception>
        public int SuspendLayout()
        {
            checkIfDisposed();
            return ++_suspendedLayoutRequests;
        }

        /// <summary>
        /// Resumes the performing of layout and returns current number of "suspend layout" requests.
        /// </summary>
        /// <param name="enforceLayout">if set to <c>true</c> to enforce performance of layout.</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Thrown when _suspendedLayoutRequests equal or less than zero</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the chart was disposed.</exception>
        public int ResumeLayout(bool enforceLayout)
        {
            checkIfDisposed();
            // Each resume must pair with an earlier suspend; an extra call throws and leaves the
            // count at zero.
            if (_suspendedLayoutRequests > 0)
            {
                _suspendedLayoutRequests--;
            }
            else
            {
                throw new InvalidOperationException("_suspendedLayoutRequests is less than or equal to zero");
            }

            // Layout runs only at the outermost resume. Several requests made while suspended
            // collapse into one pass.
            if (_suspendedLayoutRequests == 0 && (_pendingLayoutRequests > 0 || enforceLayout))
            {
                _pendingLayoutRequests = 0;
                PerformLayout();
            }

            return _suspendedLayoutRequests;
        }

        /// <summary>
        /// Adds new child the chart.
        /// </summary>
        /// <param name="chartElement">The chart element.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="chartElement"/> is <c>null</c>.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the chart was disposed.</exception>
        public void AddChild(ChartElement chartElement)
        {
            checkIfDisposed();
            chartElement.VerifyArgumentNotNull("chartElement");
            _chartSurface.Elements.Add(chartElement);
            // Before Initialize, adding a child does not start layout; Initialize lays out
            // everything once.
            if(IsInitialized)
            {
                PerformLayout();
            }
        }

        /// <summary>
        /// Removes the chart element from the chart.
        /// </summary>
        /// <param name="chartElement">The chart element to be removed.</param>
        /// <returns><c>true</c> if the chart element is successfully removed; otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="chartElement"/> is <c>null</c>.</exception>
        public bool RemoveChild(ChartElement chartElement)
        {
            checkIfDisposed();
            chartElement.VerifyArgumentNotNull("chartElement");
            bool result = _chartSurface.Elements.Remove(chartElement);
            if (IsInitialized)
            {
                PerformLayout();
            }

            return result;
        }

        /// <summary>
        /// Fires chart invalidation.
        /// </summary>
        /// <param name="args">The <see cref="QUAREVIA.Framework.UI.Rendering.DocumentInvalidatedEventArgs"/> instance containing the event data.</param>
        protected void OnInvalidate(DocumentInvalidatedEventArgs args)
        {
            checkIfDisposed();
            if(Invalidated != null)
            {
                Invalidated(this, args);
            }
        }

        #region IDisposable Implementation

        /// <summary>
        /// Releases the resources used by this instance of class <see cref="Chart"/>.
        /// Clients <c>must</c> call this method after finishing of dealing with the chart.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; the disposed flag is set last, so checks still pass while
            // the base is tearing down.
            base.Dispose(disposing);
            if (disposing)
            {
                _zOrderManager.ElementAdded -= this.zOrderManager_ElementAddedOrRemoved;
                _zOrderManager.ElementRemoved -= this.zOrderManager_ElementAddedOrRemoved;
                _zOrderManager.ElementOrderChanged -= this.zOrderManager_ElementAddedOrRemoved;
                _zOrderManager.Dispose();
            }

            _disposed = true;
        }
        #endregion

        
        /// <summary>
        /// Represents the chart. It basically asks all the <see cref="IRenderable"/> elements to render
        /// themselves on the respective Layers.
        /// </summary>
        protected internal virtual void Represent()
        {
            _zOrderManager.Represent();
        }

        /// <summary>
        /// Performs the layout.
        /// </summary>
        /// <returns><c>true</c> if layout was performed; otherwise <c>false</c></returns>
        protected virtual bool PerformLayout()
        {
            // While suspended, requests are counted and false is returned so callers know no
            // layout happened.
            if (_suspendedLayoutRequests > 0)
            {
                _pendingLayoutRequests++;
                return false;
            }
            else
            {
                performActualLayout();
                return true;
            }
        }

        private void performActualLayout()
        {
            checkIfDisposed();

            // Order matters: the layout sets the extents, the rendering uses them, and the
            // invalidation then asks for a repaint.
            _chartSurface.DoLayout();
            Represent();
            OnInvalidate(DocumentInvalidatedEventArgs.Empty);
        }

        private void zOrderManager_ElementAddedOrRemoved(object sender, EventArgs e)
        {
            _isCanvasSortingNeeded = true;
            OnInvalidate(DocumentInvalidatedEventArgs.Empty);
        }

        /// <summary>
        /// Checks if the chart was disposed.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown if the chart was disposed.</exception>
        private void checkIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
