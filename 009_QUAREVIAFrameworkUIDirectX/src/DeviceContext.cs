using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{   
    /// <summary>
    /// Class contains device context and parameters used to build it.
    /// </summary>
    internal sealed class DeviceContext : IDisposable
    {
        /// <summary>
        ///This is main directX object that provides content access to video card.
        /// </summary>
        private readonly Direct3D _direct3D;
        
        /// <summary>
        /// Kept so ResetDevice can resize with the same settings.
        /// </summary>
        private PresentParameters _presentParameters;

        /// <summary>
        /// Contains parameters defined at creation and valid after creation.
        /// This is only valid defined at creation variables in this object.
        /// </summary>
        public DeviceContext(Direct3D direct3D, DeviceSettings settings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(settings, "settings");
            _direct3D = QUAREVIAUtils.EnsureArgumentNotNull(direct3D, "direct3D");

            // Default is a 64×64 windowed back buffer. It is lockable so its contents can be read
            // back, uses a D24X8 depth buffer and presents immediately without waiting for
            // vertical sync.
            PresentParameters defaultParameters = createDefaultPresentParameters();
            // Creation flags come from the settings. The other constructor takes them from the
            // caller.
            initialize(settings, defaultParameters, settings.CreationFlags);
        }

        public DeviceContext(Direct3D direct3D, DeviceSettings settings, PresentParameters parameters, CreateFlags flags)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(settings, "settings");
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, "parameters");
            _direct3D = QUAREVIAUtils.EnsureArgumentNotNull(direct3D, "direct3D");

            initialize(settings, parameters, flags);
        }

        /// <summary>
        /// Clone present parameters from the current device context.
        /// </summary>
        public PresentParameters ClonePresentParameters()
        {
            // Returns a clone so callers cannot alter the stored parameters.
            return _presentParameters.Clone();
        }

        /// <summary>
        /// This method must be called when resize of device occurs.
        /// This is interface for the device reset function.
        /// </summary>
        public void ResetDevice(Size size)
        {
            QUAREVIAUtils.Verify(Device != null, "Device should be valid to reset.");
            // Only the back buffer size changes; the stored parameters keep the new size for later
            // resets. Default-pool resources must be released before Device.Reset.
            _presentParameters.BackBufferWidth = size.Width;
            _presentParameters.BackBufferHeight = size.Height;
            Device.Reset(_presentParameters);
        }
        #region IDisposable Members

        /// <summary>
        /// Interface functionto destroy device context.
        /// </summary>
        public void Dispose()
        {
            if (Device != null)
            {
                Device.Dispose();
            }
        }
        #endregion
        #region Properties

        public Device Device { get; private set; }
        #endregion
        #region Methods

        /// <summary>
        /// Creates default presentation parameters.
        /// </summary>
        private static PresentParameters createDefaultPresentParameters()
        {
            return new PresentParameters
            {
                BackBufferFormat = Format.X8R8G8B8,
                BackBufferCount = 1,
                BackBufferWidth = 64,
                BackBufferHeight = 64,
                Multisample = MultisampleType.None,

                SwapEffect = SwapEffect.Discard,

                EnableAutoDepthStencil = true,
                AutoDepthStencilFormat = Format.D24X8,
                PresentFlags = PresentFlags.LockableBackBuffer | PresentFlags.DiscardDepthStencil,

                PresentationInterval = PresentInterval.Immediate,

                Windowed = true,
                DeviceWindowHandle = System.IntPtr.Zero
            };
        }

        /// <summary>
        /// Performs device context initialization.
        /// </summary>
        private void initialize(DeviceSettings settings, PresentParameters parameters, CreateFlags flags)
        {
            _presentParameters = parameters;

            // Always a hardware device on the adapter from the settings, with no focus window.
            Device = new Device(_direct3D,
                           settings.AdapterOrdinal,
                           DeviceType.Hardware,
                           System.IntPtr.Zero,
                           flags,
                           _presentParameters);
        }
        #endregion
    }
}
