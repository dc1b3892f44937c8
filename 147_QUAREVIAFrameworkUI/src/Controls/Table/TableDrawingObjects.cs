using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.UI.Controls.Table.Grid;

namespace QUAREVIA.Framework.UI.Controls.Table
{
    /// <summary>
    /// The images a table draws its buttons with: a framed square with a plus or a minus, in the
    /// header colours of a style. The images are kept per button, size and colours.
    /// </summary>
    public class TableDrawingObjects
    {
        private readonly GridTableStyle _defaultStyle;
        private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

        /// <summary>Creates the drawing objects of a table painted in <paramref name="defaultStyle"/>.</summary>
        public TableDrawingObjects(GridTableStyle defaultStyle)
        {
            _defaultStyle = defaultStyle;
        }

        /// <summary>
        /// The image of <paramref name="button"/> the size of <paramref name="bounds"/>, in the colours
        /// of <paramref name="style"/> (the table's own when null); null for <see cref="TableButton.None"/>
        /// or an empty rectangle.
        /// </summary>
        public Image GetTableButton(GridTableStyle style, TableButton button, Rectangle bounds)
        {
            style = style ?? _defaultStyle;
            if (button == TableButton.None || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return null;
            }
            string key = string.Join("|", button, bounds.Width, bounds.Height, style.HeaderBackColor.ToArgb(), style.HeaderTextColor.ToArgb());
            Image image;
            if (!_images.TryGetValue(key, out image))
            {
                image = drawButton(button, bounds.Size, style.HeaderBackColor, style.HeaderTextColor);
                _images.Add(key, image);
            }
            return image;
        }

        /// <summary>Draws <paramref name="button"/> into <paramref name="bounds"/> of <paramref name="g"/>.</summary>
        public static void DrawButton(Graphics g, TableButton button, Rectangle bounds, Color backColor, Color foreColor)
        {
            if (button == TableButton.None || bounds.Width < 5 || bounds.Height < 5)
            {
                return;
            }
            using (var brush = new SolidBrush(backColor))
            using (var pen = new Pen(foreColor))
            {
                g.FillRectangle(brush, bounds);
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                int midX = bounds.X + bounds.Width / 2;
                int midY = bounds.Y + bounds.Height / 2;
                g.DrawLine(pen, bounds.X + 2, midY, bounds.Right - 3, midY);
                if (button == TableButton.Plus)
                {
                    g.DrawLine(pen, midX, bounds.Y + 2, midX, bounds.Bottom - 3);
                }
            }
        }

        private static Image drawButton(TableButton button, Size size, Color backColor, Color foreColor)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (var g = Graphics.FromImage(bitmap))
            {
                DrawButton(g, button, new Rectangle(Point.Empty, size), backColor, foreColor);
            }
            return bitmap;
        }
    }
}
