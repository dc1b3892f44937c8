#region Usings

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using Configuration = SlimDX.Configuration;
using ObjectTable = SlimDX.ObjectTable;

#endregion

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// The Gateway class for the whole DirectX logic.
    /// </summary>
    public sealed class DirectXEngine : IDisposable, IResourcesKeeper
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of <see cref="DirectXEngine"/> class.
        /// </summary>
        public DirectXEngine()
        {
            _displayToRendererMap = new Dictionary<DisplayMonitor, Simple2DRenderer>();
            _controlToDisplayMap = new Dictionary<Control, DisplayMonitor>();
            _engineStateManager = new EngineStateManager();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers <paramref name="control"/> with <see cref="DirectXEngine"/> instance.
        /// <para>
        /// This should be done the very first time before attempt
        /// to get any DirectX specific logic to be executed on <paramref name="control"/>.
        /// </para>
        /// <para>Repeated <see cref="Control"/> registration is not allowed.</para>
        /// </summary>
        /// <param name="control"><see cref="Control"/> to register.</param>
        public void RegisterControl(Control control)
        {
            // Dictionary.Add throws if the same control is registered twice. The null display is
            // resolved on the first GetRenderer call.
            _controlToDisplayMap.Add(control, null);
        }

        /// <summary>
        /// Unregisters previously registered <paramref name="control"/>.
        /// <para>Allows <see cref="DirectXEngine"/> to release resources and reduce memory consumption.</para>
        /// </summary>
        /// <param name="control"><see cref="Control"/> to unregister.</param>
        public void UnregisterControl(Control control)
        {
            DisplayMonitor display;
            // A null display means no renderer holds this control, so there is nothing to
            // unregister from.
            if (_controlToDisplayMap.TryGetValue(control, out display) && display != null)
            {
                Simple2DRenderer renderer;
                if (_displayToRendererMap.TryGetValue(display, out renderer))
                {
                    renderer.UnregisterControl(control);
                }
            }

            _controlToDisplayMap.Remove(control);
        }

        /// <summary>
        /// Gets the <see cref="ISimple2DRenderer"/> that should draw in specified <paramref name="control"/>.
        /// <para>Returns null if DirectX rendering is not supported in current environment.</para>
        /// <para>Returns null if <paramref name="control"/> was not registered before.</para>
        /// </summary>
        /// <param name="control"><see cref="Control"/> to get renderer for.</param>
        /// <returns>The <see cref="ISimple2DRenderer"/> instance.</returns>
        public ISimple2DRenderer GetRenderer(Control control)
        {
            DisplayMonitor oldDisplay;
            if (!_controlToDisplayMap.TryGetValue(control, out oldDisplay))
            {
                Log.Error("[DirectXEngine.GetRenderer] Trying to begin draw for unregistered control. Use 'RegisterControl' first.");
                return null;
            }

            if (!initializeIfNeeded())
            {
                return null;
            }

            // The display is looked up on every call, so a control that moved to another monitor
            // is handed to that monitor's renderer. A null result is stored as well, and the next
            // call then treats the control as coming from no display.
            DisplayMonitor currentDisplay = _displayInfoProvider.GetValidDisplayMonitor(control);
            _controlToDisplayMap[control] = currentDisplay;

            return getOrCreateRenderer(control, oldDisplay, currentDisplay);
        }

        /// <summary>Sets <see cref="ObjectTable"/> objects tracking enabling state.</summary>
        /// <param name="isTracked">Determines whether DirectX <see><cref>ObjectTable</cref></see> objects are marked for tracking.</param>
        public void SetObjectTrackingState(bool isTracked)
        {
            Configuration.EnableObjectTracking = isTracked;
        }

        /// <summary>
        /// Disposes the DirectX engine and all of its associated resources, freeing associated native memory.
        /// </summary>
        public void Dispose()
        {
            ClearResources();

            // Counts SlimDX objects that are still alive after everything this engine owns has
            // been released.
            int objectsCount = ObjectTable.Objects.Count;
            if (objectsCount > 0)
            {
                Log.Error("[DirectXEngine.Dispose] Alive DirectX objects detected. Possible memory leaks. DirectX objects' count is {0}.", objectsCount);
                // ReportLeaks gives details only when tracking was turned on through
                // SetObjectTrackingState.
                if (Configuration.EnableObjectTracking)
                {
                    Log.Error("[DirectXEngine.Dispose] Alive objects information: {0}.", ObjectTable.ReportLeaks());
                }
            }
        }

        /// <summary>
        /// Releases all resources that are used by DirectX rendering system.
        /// All data previously prepared by <see cref="DirectXEngine"/>
        /// *MUST* be retrieved from <see cref="ISimple2DRenderer.BeginRender"/> again.
        /// </summary>
        public void ClearResources()
        {
            // Every renderer is released here, not just a failing one. All controls go back to
            // null displays and get renderers again on their next GetRenderer call.
            _engineStateManager.SetNotInitializedState();
            _engineStateManager.DelayInitialization();

            foreach (Simple2DRenderer renderer in _displayToRendererMap.Values)
            {
                renderer.Dispose();
            }

            _displayToRendererMap.Clear();
            resetDisplaysInControlsMap();

            // Direct3D is disposed after the renderers because their devices were created from it.
            DisposeUtility.Dispose(ref _direct3D);
            _displayInfoProvider = null;
        }

        /// <summary>Determines whether specified <paramref name="exception" /> indicates that the device is lost.</summary>
        /// <param name="exception">The exception to check.</param>
        /// <returns>True if the device is lost, otherwise false.</returns>
        public static bool IsDeviceLostException(Exception exception)
        {
            // Only a Direct3D9Exception with DeviceLost counts. Any other exception, or null,
            // gives false.
            Direct3D9Exception exceptionDirectX = exception as Direct3D9Exception;
            return exceptionDirectX != null && exceptionDirectX.ResultCode == ResultCode.DeviceLost;
        }

        #endregion

        #region Methods

        private void initialize()
        {
            _direct3D = new Direct3D();
            _displayInfoProvider = new DisplayInfoProvider(_direct3D);
        }

        private bool initializeIfNeeded()
        {
            if (_engineStateManager.IsInitializationForbidden)
            {
                // initialization was interrupted so we shouldn't get any renders
                return false;
            }
            // A failed initialize clears all resources and returns false, so the caller gets a
            // null renderer.
            if (! _engineStateManager.CanDraw)
            {
                try
                {
                    initialize();
                    _engineStateManager.SetInitializationCompletedState();
                }
                catch (Exception)
                {
                    ClearResources();
                    return false;
                }
            }
            return true;
        }

        private Simple2DRenderer getOrCreateRenderer(Control control, DisplayMonitor oldDisplay, DisplayMonitor currentDisplay)
        {
            Simple2DRenderer oldRenderer = null;
            if (oldDisplay != null)
            {
                _displayToRendererMap.TryGetValue(oldDisplay, out oldRenderer);
            }

            // This branch is also taken when both displays are null, and it then returns null.
            if (oldDisplay == currentDisplay)
            {
                // -- same display as before
                return oldRenderer;
            }

            // Invalidate makes the control repaint through the renderer it is about to get.
            if (oldRenderer != null)
            {
                oldRenderer.UnregisterControl(control);
                control.Invalidate();
            }

            Simple2DRenderer newRenderer;
            if (currentDisplay != null && _displayToRendererMap.TryGetValue(currentDisplay, out newRenderer))
            {
                // -- use previously created renderer
                registerControlInRenderer(newRenderer, control);
                return newRenderer;
            }

            return createRenderer(control, currentDisplay);
        }

        private static void registerControlInRenderer(Simple2DRenderer renderer, Control control)
        {
            renderer.RegisterControl(control);
            control.Invalidate();
        }

        private Simple2DRenderer createRenderer(Control control, DisplayMonitor displayMonitor)
        {
            if (displayMonitor == null)
            {
                Log.Warn("[DirectXEngine.createRenderer] Can't create renderer. Display monitor is null.");
                return null;
            }
            
            // getOrCreateRenderer already looked this display up, so a hit here means the two maps
            // are out of step.
            QUAREVIAUtils.Verify(!_displayToRendererMap.ContainsKey(displayMonitor), "Engine already contains renderer for selected display.");

            AdapterInformation adapterInformation = _displayInfoProvider.GetAdapterForMonitor(displayMonitor);
            // A failure here clears every renderer and the Direct3D object, not only the renderer
            // being created.
            if (adapterInformation == null)
            {
                Log.Warn("[DirectXEngine.createRenderer] Can't create renderer. Adapter info is not found.");
                ClearResources();
                return null;
            }

            DeviceSettings deviceSettings = createDefaultDeviceSettings(adapterInformation);
            var renderer = new Simple2DRenderer(_direct3D, deviceSettings, this);

            if (! renderer.ValidateDevice())
            {
                Log.Warn("[DirectXEngine.createRenderer] Can't create renderer. Device is not valid.");
                renderer.Dispose();
                ClearResources();
                return null;
            }

            // The renderer is stored only after ValidateDevice succeeded.
            _displayToRendererMap[displayMonitor] = renderer;
            registerControlInRenderer(renderer, control);

            return renderer;
        }

        private static DeviceSettings createDefaultDeviceSettings(AdapterInformation adapterInformation)
        {
            // FpuPreserve stops Direct3D from switching the FPU to single precision, which would
            // change double arithmetic elsewhere in the process. The 1x1 size is not taken from
            // any control.
            return new DeviceSettings
                   {
                       AdapterOrdinal = adapterInformation.Adapter,
                       CreationFlags = 
                            CreateFlags.HardwareVertexProcessing | 
                            CreateFlags.FpuPreserve,
                       Width = 1, 
                       Height = 1 
                    };
        }

        private void resetDisplaysInControlsMap()
        {
            // Keys are copied first because a dictionary cannot be changed while its keys are
            // being enumerated.
            List<Control> controlsList = new List<Control>(_controlToDisplayMap.Keys);
            _controlToDisplayMap.Clear();
            foreach (Control control in controlsList)
            {
                _controlToDisplayMap.Add(control, null);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// A null value marks a registered control whose display has not been resolved yet or was
        /// reset by ClearResources.
        /// </summary>
        private readonly IDictionary<Control, DisplayMonitor> _controlToDisplayMap;

        /// <summary>
        /// There is one renderer per display, and every control on that display shares it.
        /// </summary>
        private readonly IDictionary<DisplayMonitor, Simple2DRenderer> _displayToRendererMap;
        private readonly EngineStateManager _engineStateManager;
        private Direct3D _direct3D;
        private DisplayInfoProvider _displayInfoProvider;

        #endregion
    }
}
