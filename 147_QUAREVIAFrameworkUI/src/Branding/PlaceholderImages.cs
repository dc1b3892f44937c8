using System.Drawing;
using System.IO;

namespace QUAREVIA.Framework.UI.Branding
{
    /// <summary>
    /// Blank images standing in for the brand's icon and logos, which the brand does not ship:
    /// made in code, transparent or of one flat colour.
    /// </summary>
    internal static class PlaceholderImages
    {
        /// <summary>
        /// Returns a fully transparent square icon of <paramref name="size"/> pixels.
        /// </summary>
        internal static Icon CreateBlankIcon(int size)
        {
            // An .ico file with one 32-bit image: the directory, the bitmap header, the pixels
            // (all transparent) and the AND mask (all transparent).
            int pixelBytes = size * size * 4;
            int maskRowBytes = ((size + 31) / 32) * 4;
            int maskBytes = maskRowBytes * size;
            const int headerSize = 40;

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)1);

                writer.Write((byte)size);
                writer.Write((byte)size);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(headerSize + pixelBytes + maskBytes);
                writer.Write(6 + 16);

                writer.Write(headerSize);
                writer.Write(size);
                writer.Write(size * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(pixelBytes + maskBytes);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);

                writer.Write(new byte[pixelBytes]);
                byte[] mask = new byte[maskBytes];
                for (int i = 0; i < mask.Length; i++)
                {
                    mask[i] = 0xFF;
                }
                writer.Write(mask);
                writer.Flush();

                stream.Position = 0;
                return new Icon(stream);
            }
        }

        /// <summary>
        /// Returns an image of the given size filled with <paramref name="color"/> (transparent
        /// when the colour is <see cref="Color.Transparent"/>).
        /// </summary>
        internal static Image CreateBlankImage(int width, int height, Color color)
        {
            var image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(color);
            }
            return image;
        }
    }
}
