using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Helper class that allows to use DWM settings to reduce CPU load.
    /// The current implementation supports only 1 window simultaneously.
    /// </summary>
    public sealed class DesktopWindowManagerTweaker
    {
        private static readonly bool _isDwmSupportedBySystem;
        /// <summary>
        /// Tracks whether queued presentation was last applied, so each tweak only calls into DWM
        /// when the mode actually changes. It is a single flag, which is why only one window is
        /// supported.
        /// </summary>
        private bool _isRenderingQueued;

        #region Initialization

        static DesktopWindowManagerTweaker()
        {
            // Only the major version 6 before minor 2 keeps the tweak enabled; 6.2 and later and
            // 10+ are excluded below.
            _isDwmSupportedBySystem = Environment.OSVersion.Version.Major >= 6;
            // DWM was updated in 6.2
            if ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor >= 2)
                || (Environment.OSVersion.Version.Major >= 10))
                _isDwmSupportedBySystem = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether DWM is turned on.
        /// Note that this property may (and should) be false even though the current system has DWM!
        /// </summary>
        /// <value>True if the DWM composition is enabled; otherwise false.</value>
        public bool IsCompositionEnabled { get { return _isDwmSupportedBySystem && getIsCompositionEnabled(); } }

        #endregion

        #region Public members

        /// <summary>
        /// Tweak the settings for a specified handle to use DWM in GDI rendering.
        /// </summary>
        /// <param name="handle">Window handle.</param>
        public void TweakForGDI(IntPtr handle)
        {
            // On excluded systems neither tweak ever touches DWM.
            if (!_isDwmSupportedBySystem)
                return;

            // Avoid excess calls of the method.
            if (!_isRenderingQueued)
                return;

            // Only isQueued is set; all other fields stay zero, which turns queued presentation
            // off for the window.
            var pp = new DwmPresentParameters();
            pp.isQueued = false;
            // The flag is cleared before the native call, so a failed call is not retried on the
            // next invocation.
            _isRenderingQueued = false;
            setPresentParameters(handle, ref pp);
        }

        /// <summary>
        /// Tweak the settings for a specified handle to use DWM in DirectX rendering.
        /// </summary>
        /// <param name="handle">Window handle.</param>
        public void TweakForDirectX(IntPtr handle)
        {
            if (!_isDwmSupportedBySystem)
                return;

            // No DWM = no settings.
            if (!getIsCompositionEnabled())
            {
                // With composition off the queue state is reset, so once composition returns the
                // next call applies the settings again.
                _isRenderingQueued = false;
                return;
            }
            // Avoid excess calls of the method.
            if (_isRenderingQueued)
                return;

            // Queued presentation with 8 buffers, each frame shown for 5 display refreshes,
            // independent of any source rate.
            var pp = new DwmPresentParameters();
            pp.isQueued = true;
            pp.bufferCount = 8;
            pp.useSourceRate = false;
            pp.refreshesPerFrame = 5;
            pp.sampling = DwmFrameSampling.Point;
            // Set before the native call, so a failure is reported once and not retried on later
            // calls.
            _isRenderingQueued = true;
            setPresentParameters(handle, ref pp);
        }

        #endregion

        #region Private members

        private static bool getIsCompositionEnabled()
        {
            bool isEnabled;
            try
            {
                // The HRESULT is ignored; only an exception from the call, such as a missing
                // dwmapi.dll, is treated as composition off.
                DwmIsCompositionEnabled(out isEnabled);
            }
            catch (Exception ex)
            {
                Log.Error("Cannot define DWM settings: {0}", ex);
                isEnabled = false;
            }
            return isEnabled;
        }

        [DllImport("dwmapi.dll")]
        private static extern IntPtr DwmIsCompositionEnabled(out bool isEnabled);

        private static void setPresentParameters(IntPtr handle, ref DwmPresentParameters parameters)
        {
            // The size field is filled from the marshalled struct layout just before the call, so
            // callers never set it.
            parameters.size = (uint)Marshal.SizeOf(parameters);
            try
            {
                DwmSetPresentParameters(handle, ref parameters);
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.Verify(false, "Unable to set presentation parameters: {0}.", ex);
            }
        }

        [DllImport("dwmapi.dll")]
        private static extern IntPtr DwmSetPresentParameters(IntPtr hwnd, ref DwmPresentParameters parameters);

        private enum DwmFrameSampling : int
        {
            Point = 1,
            Coverage = 2
        }

        private struct UnsignedRatio
        {
            public uint Numerator;
            public uint Denominator;
        }

        /// <summary>
        /// Field order and types are passed to native code by layout; reordering or resizing fields
        /// changes what DWM reads.
        /// </summary>
        private struct DwmPresentParameters
        {
            internal uint size;
            public bool isQueued;
            public ulong refreshStart;
            public uint bufferCount;
            public bool useSourceRate;
            public UnsignedRatio sourceRate;
            public uint refreshesPerFrame;
            public DwmFrameSampling sampling;
        }

        #endregion
    }
}
