/*
 * Turns glyph rectangles and their texture coordinates into triangle-list vertices in the dynamic
 * vertex buffer inherited from DynamicPrimitiveBufferBase. It also describes the vertex layout
 * Direct3D must use to read them. Each rectangle becomes two triangles of six vertices sharing one
 * color and depth, so the base Render's CurrentIndex / 3 gives the triangle count.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    internal sealed class TextInfoBuffer : DynamicPrimitiveBufferBase<ColorTexturedVertex>
    {
        #region Public Methods and Operators

        /// <summary>
        /// Dynamic, write-only usage fits the base class, which relocks the buffer with Discard on
        /// every Flush.
        /// </summary>
        public TextInfoBuffer(DeviceContext deviceContext)
            : base(Usage.Dynamic | Usage.WriteOnly, deviceContext)
        {
        }

        /// <summary>
        /// Adds specified <paramref name="textInfo"/> to buffer.
        /// </summary>
        /// <param name="textInfo">The <see cref="TextInfo"/>.</param>
        /// <param name="textColor">The <see cref="Color"/> of text.</param>
        /// <param name="depth">The depth of text.</param>
        public void AddTextInfo(TextInfo textInfo, Color textColor, float depth)
        {
            int color = textColor.ToArgb();
            // Reserves six vertices per rectangle before the loop writes past CurrentIndex; for
            // example, 3 rectangles on an empty buffer need 18 vertices, later drawn as 6
            // triangles.
            VerifyCapacity(CurrentIndex + (textInfo.Rectangles.Length * 2 * 3));

            for (int i = 0; i < textInfo.TextureCoordinates.Length; i++)
            {
                RectangleF rect = textInfo.Rectangles[i];
                TextureCoordinates textureCoordinates = textInfo.TextureCoordinates[i];

                var topLeft = new Vector3(rect.Left, rect.Top, depth);
                var bottomRight = new Vector3(rect.Right, rect.Bottom, depth);
                var textureTopLeft = new Vector2(textureCoordinates.Left, textureCoordinates.Top);
                var textureBottomRight = new Vector2(textureCoordinates.Right, textureCoordinates.Bottom);


                // First triangle: top-left, bottom-right, bottom-left.
                Vertices[CurrentIndex].Position = topLeft;
                Vertices[CurrentIndex].TextureCoordinate = textureTopLeft;
                Vertices[CurrentIndex].Color = color;
                CurrentIndex += 1;

                Vertices[CurrentIndex].Position = bottomRight;
                Vertices[CurrentIndex].TextureCoordinate = textureBottomRight;
                Vertices[CurrentIndex].Color = color;
                CurrentIndex += 1;

                Vertices[CurrentIndex].Position = new Vector3(rect.Left, rect.Bottom, depth);
                Vertices[CurrentIndex].TextureCoordinate = new Vector2(textureCoordinates.Left, textureCoordinates.Bottom);
                Vertices[CurrentIndex].Color = color;
                CurrentIndex += 1;

                // Second triangle: top-left, top-right, bottom-right; both triangles share the
                // top-left to bottom-right diagonal.
                Vertices[CurrentIndex].Position = topLeft;
                Vertices[CurrentIndex].TextureCoordinate = textureTopLeft;
                Vertices[CurrentIndex].Color = color;
                CurrentIndex += 1;

                Vertices[CurrentIndex].Position = new Vector3(rect.Right, rect.Top, depth);
                Vertices[CurrentIndex].TextureCoordinate = new Vector2(textureCoordinates.Right, textureCoordinates.Top);
                Vertices[CurrentIndex].Color = color;
                CurrentIndex += 1;

                Vertices[CurrentIndex].Position = bottomRight;
                Vertices[CurrentIndex].TextureCoordinate = textureBottomRight;
                Vertices[CurrentIndex].Color = color;
                CurrentIndex += 1;
            }
        }
        #endregion

        #region Public Methods

        public static VertexDeclaration CreateVertexDeclaration(DeviceContext deviceContext)
        {
            // Offsets follow ColorTexturedVertex's field order: the texture coordinate starts
            // right after the Vector3 position, and the color right after that Vector2.
            var offsetOfPosition = (short) Marshal.SizeOf(typeof (Vector3));
            var offsetOfTextureCoordinates = (short) (offsetOfPosition + Marshal.SizeOf(typeof (Vector2)));
            // Elements, all read from stream 0: position as Float3 at offset 0, texture coordinate
            // 0 as Float2, texture coordinate 1 as Float2 read from offset 0 (the position's x and
            // y), and the packed ARGB color as Color.
            return new VertexDeclaration(deviceContext.Device, new[]
            {
                new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
                new VertexElement(0, offsetOfPosition, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
                new VertexElement(0, 0, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1),
                new VertexElement(0, offsetOfTextureCoordinates, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
                VertexElement.VertexDeclarationEnd
            });
        }

        #endregion
    }
}
