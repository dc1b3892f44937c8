#region Usings

using System;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;

#endregion

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>This utility class provides direct access to the GDI-backbuffer that holds the current rendered frame.</summary>
    /// <remarks>
    /// The target prefix should be GDI in order to work.
    /// Assuming we are using a double-buffered <see cref="T:System.Windows.Forms.Control" />, the content of the
    /// backbuffer can be directly written to using the native Windows GDI api. You would need to call
    /// <see cref="Graphics.GetHdc" /> and <see cref="Graphics.ReleaseHdc(System.IntPtr)" /> in order to do so.
    /// </remarks>
    public sealed class BackBufferContentProvider : IDisposable
    {
        #region Constfields

        /// <summary>
        /// Releasing the DC is the only cleanup Dispose does. The surface reference is dropped but
        /// not disposed here.
        /// </summary>
        private readonly ControlDataManager _controlDataManager;

        #endregion

        #region Fields

        private Surface _backBufferSurface;

        #endregion

        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="BackBufferContentProvider" /> class.</summary>
        /// <param name="controlDataManager">Manager that holds the actual rendered image for the assigned window handle.</param>
        internal BackBufferContentProvider(ControlDataManager controlDataManager)
        {
            _controlDataManager = QUAREVIAUtils.EnsureArgumentNotNull(controlDataManager, "controlDataManager");

            // The DC is taken in the constructor, so GDI holds the back buffer for this object's
            // whole lifetime. Dispose the instance before the device draws to or presents that
            // surface again.
            _backBufferSurface = _controlDataManager.GetBackBuffer();

            DeviceContext = _backBufferSurface.GetDC();
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the device context corresponding to the current frame buffer.
        /// </summary>
        /// <value>
        /// The device context corresponding to the current frame buffer.
        /// </value>
        public IntPtr DeviceContext { get; private set; }

        #endregion

        #region Implementation of IDisposable

        /// <summary>Disposes the instance of the <see cref="BackBufferContentProvider" /> class.</summary>
        public void Dispose()
        {
            // Zero marks a DC that was already released, so a second Dispose call does nothing.
            if (DeviceContext != IntPtr.Zero)
            {
                _backBufferSurface.ReleaseDC(DeviceContext);

                DeviceContext = IntPtr.Zero;
                _backBufferSurface = null;
            }
        }

        #endregion
    }
}
