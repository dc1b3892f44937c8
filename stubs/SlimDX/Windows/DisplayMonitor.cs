// Stand-in for SlimDX's DisplayMonitor (SlimDX.Windows): a display monitor with its bounds and colour
// depth. It reads them from Windows Forms' Screen list (there is no user32 to ask under Mono); the
// handle of a monitor is its place in that list, counted from 1.

using System;
using System.Drawing;
using System.Windows.Forms;

namespace SlimDX.Windows
{
    /// <summary>
    /// A display monitor.
    /// </summary>
    public sealed class DisplayMonitor : IEquatable<DisplayMonitor>
    {
        private readonly Screen _screen;

        /// <summary>
        /// The monitor with the given handle.
        /// </summary>
        /// <exception cref="ArgumentException">No monitor has that handle.</exception>
        public DisplayMonitor(IntPtr handle)
        {
            Screen[] screens = Screen.AllScreens;
            long index = handle.ToInt64() - 1;
            if (index < 0 || index >= screens.Length)
            {
                throw new ArgumentException("No display monitor has the handle " + handle + ".", nameof(handle));
            }
            Handle = handle;
            _screen = screens[index];
        }

        /// <summary>
        /// The monitor's handle.
        /// </summary>
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// The device name of the monitor.
        /// </summary>
        public string DeviceName => _screen.DeviceName;

        /// <summary>
        /// The monitor's area on the virtual screen.
        /// </summary>
        public Rectangle Bounds => _screen.Bounds;

        /// <summary>
        /// Bits per pixel of the monitor's display mode.
        /// </summary>
        public int BitDepth => _screen.BitsPerPixel;

        /// <summary>
        /// All monitors of the desktop.
        /// </summary>
        public static DisplayMonitor[] EnumerateMonitors()
        {
            var monitors = new DisplayMonitor[Screen.AllScreens.Length];
            for (int i = 0; i < monitors.Length; i++)
            {
                monitors[i] = new DisplayMonitor(new IntPtr(i + 1));
            }
            return monitors;
        }

        /// <summary>Two monitors are the same when their handles are.</summary>
        public static bool operator ==(DisplayMonitor left, DisplayMonitor right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        /// <summary>Two monitors differ when their handles do.</summary>
        public static bool operator !=(DisplayMonitor left, DisplayMonitor right)
        {
            return !(left == right);
        }

        /// <inheritdoc />
        public bool Equals(DisplayMonitor other)
        {
            return !ReferenceEquals(other, null) && Handle == other.Handle;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as DisplayMonitor);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return Handle.GetHashCode();
        }
    }
}
