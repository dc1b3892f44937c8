using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Framework.UI.WindowManagement;
using QUAREVIA.Framework.UI.WindowManagement.WindowPositioning;

namespace QUAREVIA.Framework.UI.Gadgets
{
    public static class WindowPositioningHelper
    {
        /// <summary>
        /// Width of the title bar strip, in pixels, kept on screen at each end.
        /// </summary>
        const int MIN_VISIBLE_HEADER_WIDTH = 35;

        /// <summary>
        /// Starts automatic window positioning.
        /// </summary>
        public static void Initialize()
        {
            // Each call adds another handler, so calling Initialize twice corrects a position
            // twice per event, and Shutdown removes only one of them.
            WindowFrameHelper.CorrectPosition += processCorrectPosition;
        }

        /// <summary>
        /// Stops automatic window positioning.
        /// </summary>
        public static void Shutdown()
        {
            WindowFrameHelper.CorrectPosition -= processCorrectPosition;
        }

        /// <summary>
        /// Gets rectangle in which we ensure that window is always visible.
        /// </summary>
        /// <param name="window">Tool window to get visibility rectangle for.</param>
        /// <returns>Visibility rectangle.</returns>
        public static Rectangle GetTestVisibilityRectangle(WindowFrame window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            // Start 35 pixels in from the left edge. For X=100 and width 200 (Right 300), xPos is
            // 135 and rightVisible is 265.
            int xPos = window.Bounds.X + MIN_VISIBLE_HEADER_WIDTH; // keep header visible
            // A window 35 pixels wide or narrower would put xPos at or past its right edge. For
            // X=100 and width 20, xPos becomes 119, one pixel inside.
            if (xPos >= window.Bounds.Right)
            {
                xPos = window.Bounds.Right - 1;
            }

            int rightVisible = window.Bounds.Right - MIN_VISIBLE_HEADER_WIDTH;
            // Same clamp on the right side. For X=100 and width 20, rightVisible becomes 101.
            if (rightVisible <= window.Bounds.Left)
            {
                rightVisible = window.Bounds.Left + 1;
            }

            return Rectangle.FromLTRB(xPos, window.Bounds.Y + window.TopBorderHeight + window.CaptionHeight - 1,
                rightVisible, window.Bounds.Y + 1);
        }

        /// <summary>
        /// Gets a rectangle whithin which we ensure that window is always visible.
        /// </summary>
        /// <param name="window">Window to get visiblity rectangle for.</param>
        /// <returns>Visibility rectangle.</returns>
        public static Rectangle GetAlwaysVisibleRectangle(WindowFrame window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            return Rectangle.FromLTRB(window.Bounds.Right - 1, // keep 1 pixel visible
                window.Bounds.Y + window.TopBorderHeight + window.CaptionHeight - 1, // caption area and top border visible
                window.Bounds.Left + 1, window.Bounds.Y + 1);
        }

        /// <summary>
        /// Corrects tool window position.
        /// </summary>
        /// <param name="window">Window to correct position for.</param>
        public static void CorrectPosition(WindowFrame window)
        {
            // A null window throws ArgumentNullException from GetTestVisibilityRectangle before
            // the positioning manager is called.
            WindowManager.Instance.PositioningManager.CorrectPosition(window, GetTestVisibilityRectangle(window),
                GetAlwaysVisibleRectangle(window));
        }

        static void processCorrectPosition(object sender, WindowFrameEventArgs e)
        {
            CorrectPosition(e.WindowFrame);
        }
    }
}
