using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Point, rectangle and number arithmetic of the layout code.
    /// </summary>
    public static class MathUtilities
    {
        /// <summary>
        /// Returns the sum of two points (a point moved by an offset).
        /// </summary>
        public static Point Add(this Point point, Point offset)
        {
            return new Point(point.X + offset.X, point.Y + offset.Y);
        }

        /// <summary>
        /// Returns the difference of two points (the offset from <paramref name="second"/> to
        /// <paramref name="first"/>).
        /// </summary>
        public static Point Subtract(Point first, Point second)
        {
            return new Point(first.X - second.X, first.Y - second.Y);
        }

        /// <summary>
        /// Returns <paramref name="rectangle"/> shrunk by <paramref name="padding"/> on each side.
        /// </summary>
        public static Rectangle Contract(this Rectangle rectangle, Padding padding)
        {
            return new Rectangle(
                rectangle.X + padding.Left,
                rectangle.Y + padding.Top,
                rectangle.Width - padding.Horizontal,
                rectangle.Height - padding.Vertical);
        }

        /// <summary>
        /// Returns a rectangle of <paramref name="size"/> placed inside <paramref name="bounds"/>
        /// according to <paramref name="alignment"/>.
        /// </summary>
        public static Rectangle Inscribe(Rectangle bounds, Size size, ContentAlignment alignment)
        {
            int x;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    x = bounds.Left;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = bounds.Right - size.Width;
                    break;
                default:
                    x = bounds.Left + (bounds.Width - size.Width) / 2;
                    break;
            }

            int y;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = bounds.Top;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = bounds.Bottom - size.Height;
                    break;
                default:
                    y = bounds.Top + (bounds.Height - size.Height) / 2;
                    break;
            }

            return new Rectangle(new Point(x, y), size);
        }

        /// <summary>
        /// Compares two numbers with the tolerance of <see cref="DoubleUtility"/>: returns -1, 0
        /// or 1 as <paramref name="first"/> is smaller than, equal to or greater than
        /// <paramref name="second"/>.
        /// </summary>
        public static int Compare(double first, double second)
        {
            return DoubleUtility.Compare(first, second);
        }
    }
}
