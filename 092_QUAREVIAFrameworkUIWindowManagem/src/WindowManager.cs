using QUAREVIA.Framework.UI.WindowManagement.WindowPositioning;

namespace QUAREVIA.Framework.UI.WindowManagement
{
    /// <summary>
    /// The window-management services shared by all windows of the process.
    /// </summary>
    public sealed class WindowManager
    {
        private static readonly WindowManager _instance = new WindowManager();

        private readonly IPositioningManager _positioningManager = new PositioningManager();

        private WindowManager()
        {
        }

        /// <summary>
        /// Gets the window manager of the process.
        /// </summary>
        public static WindowManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the service that keeps windows on the working areas of the screens.
        /// </summary>
        public IPositioningManager PositioningManager
        {
            get { return _positioningManager; }
        }
    }
}
