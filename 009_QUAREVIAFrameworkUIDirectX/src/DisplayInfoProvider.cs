#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;
using SlimDX.Windows;

#endregion

namespace QUAREVIA.Framework.UI.DirectX
{
    
    /// <summary>
    /// This class provides interface to find proper display monitor(s) for specified <see cref="Control"/>.
    /// </summary>
    internal sealed class DisplayInfoProvider
    {
        
        #region Constant Fields

        /// <summary>
        /// D3DCAPS2_CAN_SHARE_RESOURCE flag from DirectX SDK - 
        /// <c>Display memory/resources are shared among multiple display adapters and/or graphics processing units.</c>
        /// </summary>
        private const long D3DCAPS2_CAN_SHARE_RESOURCE = 0x80000000L;

        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of <see cref="DisplayInfoProvider"/> class.
        /// </summary>
        /// <param name="direct3D">The <see cref="Direct3D"/> object to query adapters from.</param>
        public DisplayInfoProvider(Direct3D direct3D)
        {
            _direct3D = direct3D;
            // The result goes into a static field, so every provider shares the value from the
            // most recently constructed one.
            verifyDeviceResourcesSharing(_direct3D);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the <see cref="DisplayMonitor"/> object for <paramref name="control"/>.
        /// </summary>
        /// <param name="control"><see cref="Control"/> to get <see cref="DisplayMonitor"/> from.</param>
        /// <returns><see cref="DisplayMonitor"/> if <see cref="Control"/> belongs to any available <see cref="DisplayMonitor"/>; null otherwise.</returns>
        public DisplayMonitor GetValidDisplayMonitor(Control control)
        {
            DisplayMonitor displayMonitor;

            // With sharing available, every control is mapped to the default adapter's monitor
            // wherever it is placed. Without sharing, the control must lie on exactly one monitor.
            if (_isDeviceResourcesSharingAvailable)
            {
                // http://msdn.microsoft.com/en-us/library/bb174313.aspx
                //
                // If the device was created not on a secondary display nor subset of a multi-display adapter,
                // the window handle must correspond to the focus window specified during the call to IDirect3D9::CreateDevice.
                //
                // Microsoft recommend to create Device on default adapter. That's why below is code that
                // gets default display and rendering on it, thought control's could be located on next monitor.
                //
                // Unexpected errors could appear if such created device would be used on different
                // physical surface/monitor.

                IntPtr monitorHandle = _direct3D.Adapters.DefaultAdapter.Monitor;

                // If the default adapter has no monitor attached, the control gets no display and
                // so no renderer.
                if (monitorHandle == IntPtr.Zero)
                {
                    return null;
                }

                displayMonitor = new DisplayMonitor(monitorHandle);
            }
            else
            {
                List<DisplayMonitor> windowDisplays = getWindowDisplays(control);
                // A count of zero also ends here, so a control lying entirely off every monitor
                // gets no display.
                if (windowDisplays.Count != 1)
                {
                    // Control is positioned on more than one display - not supported due to the constraints. 
                    return null;
                }

                displayMonitor = windowDisplays[0];
            }

            // Displays below 16 bits per pixel are refused and treated the same as an unsupported
            // placement.
            if (displayMonitor.BitDepth < 16)
            {
                Log.Warn(
                    "[DisplayInfoProvider.getValidDisplayMonitor] DirectX drawing fail: " +
                    "Control is positioned on display(s) with bit depth less than 16 (bit depth is {0}).",
                    displayMonitor.BitDepth);

                return null;
            }

            return displayMonitor;
        }

        /// <summary>
        /// Gets the proper <see cref="AdapterInformation"/> for <paramref name="displayMonitor"/>.
        /// </summary>
        /// <param name="displayMonitor"><see cref="DisplayMonitor"/> to get <see cref="AdapterInformation"/> for.</param>
        /// <returns>Proper <see cref="AdapterInformation"/> if it is available; null otherwise.</returns>
        public AdapterInformation GetAdapterForMonitor(DisplayMonitor displayMonitor)
        {
            // Adapters are matched by monitor handle, and the first adapter driving the monitor is
            // returned.
            foreach (AdapterInformation adapter in _direct3D.Adapters)
            {
                if (adapter.Monitor == displayMonitor.Handle)
                {
                    return adapter;
                }
            }

            Log.Warn("Cannot found proper DirectX adapter for monitor: {0}.",
                              displayMonitor.DeviceName);
            return null;
        }

        #endregion

        #region Methods

        private static void verifyDeviceResourcesSharing(Direct3D direct3D)
        {
            // Only adapter 0 is queried. When bit 31 is set, the int cast of Caps2 is
            // sign-extended to long, but the mask keeps only bit 31, so the comparison still
            // holds.
            _isDeviceResourcesSharingAvailable =
                ((int) direct3D.GetDeviceCaps(0, DeviceType.Hardware).Caps2 & D3DCAPS2_CAN_SHARE_RESOURCE) == D3DCAPS2_CAN_SHARE_RESOURCE;
        }

        /// <summary>
        /// Gets list of <see cref="DisplayMonitor"/> for <paramref name="control"/>.
        /// </summary>
        /// <param name="control"><see cref="Control"/> to get monitors for.</param>
        /// <returns>List of <see cref="DisplayMonitor"/>'s.</returns>
        private static List<DisplayMonitor> getWindowDisplays(Control control)
        {
            var result = new List<DisplayMonitor>();

            // DisplayRectangle is converted to screen coordinates so it can be compared with
            // monitor bounds. A rectangle that touches two monitors yields two entries.
            Rectangle controlSreenRectangle = control.RectangleToScreen(control.DisplayRectangle);

            foreach (var displayMonitor in DisplayMonitor.EnumerateMonitors())
            {
                if (displayMonitor.Bounds.IntersectsWith(controlSreenRectangle))
                {
                    result.Add(displayMonitor);
                }
            }

            return result;
        }

        #endregion

        #region Fields

        private readonly Direct3D _direct3D;
        private static bool _isDeviceResourcesSharingAvailable;

        #endregion
    }
}
