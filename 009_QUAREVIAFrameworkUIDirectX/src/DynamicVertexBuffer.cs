/*
 * Stores textured rectangles for a Direct3D 9 device as pairs of triangles and draws them with a
 * single call. WriteRectangles records the sprite count, grows the vertex buffer when that count
 * exceeds capacity, and writes six vertices per sprite. Flush then binds the buffer to stream 0,
 * draws the recorded count and resets it to zero. Because that count is shared state, each Flush
 * draws only what the latest WriteRectangles wrote. CreateVertexDeclaration describes the matching
 * vertex layout: a position followed by a texture coordinate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Represents a buffer with rectangle vertexes and texture coordinates.
    /// </summary>
    sealed class DynamicVertexBuffer
        : IDisposable
    {
        /// <summary>
        /// Each rectangle is two independent triangles with no index buffer, so its two shared
        /// corners are written twice.
        /// </summary>
        private const int VERTEX_COUNT_PER_RECTANGLE = 6;
        private const int INITIAL_BUFFER_CAPACITY = 100;
        /// <summary>
        /// Byte offset of the texture coordinate inside a vertex; it equals the size of the
        /// position that precedes it.
        /// </summary>
        private static readonly short _textureCoordinateOffset;
        private static readonly int _texturedVertexSize;

        private readonly DeviceContext _deviceContext;
        private readonly Usage _usageFlags;
        private int _rectanglesToRenderCount;
        /// <summary>
        /// Capacity is counted in rectangles, not vertices or bytes; the buffer holds capacity * 6
        /// vertices.
        /// </summary>
        private int _currentRectanglesCapacity;
        private VertexBuffer _vertexBuffer;                 // Where rectangles are stored for drawing.

        #region Initialization

        static DynamicVertexBuffer()
        {
            _textureCoordinateOffset = (short)Marshal.SizeOf(typeof(Vector3));
            _texturedVertexSize = Marshal.SizeOf(typeof(TexturedVertex));
        }

        public DynamicVertexBuffer(Usage usageFlags, DeviceContext deviceContext)
        {
            _usageFlags = usageFlags;
            _deviceContext = deviceContext;
            // The buffer is created at once with room for 100 rectangles, which is 600 vertices.
            _currentRectanglesCapacity = INITIAL_BUFFER_CAPACITY;

            initializeVertexBuffer();
        }

        #endregion
        #region Public members

        /// <summary>
        /// Write all intermediate data stored in the buffer and reset internal data holders.
        /// </summary>
        public void Flush()
        {
            // Draw embraced rectangles.
            _deviceContext.Device.SetStreamSource(0, _vertexBuffer, 0, _texturedVertexSize);
            // The primitive count is in triangles, two per rectangle, so 10 rectangles draw 20
            // triangles.
            _deviceContext.Device.DrawPrimitives(PrimitiveType.TriangleList, 0, _rectanglesToRenderCount * 2);

            // Reset the renderer state.
            _rectanglesToRenderCount = 0;
        }

        public static VertexDeclaration CreateVertexDeclaration(DeviceContext deviceContext)
        {
            // Stream 0, offset 0 is a three-float position; the texture coordinate follows it at
            // _textureCoordinateOffset, matching TexturedVertex.
            return new VertexDeclaration(deviceContext.Device, new[]
                                    {
                                         new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
                                         new VertexElement(0, _textureCoordinateOffset, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
                                         VertexElement.VertexDeclarationEnd
                                    });
        }

        /// <summary>
        /// Write new rectangles to the buffer.
        /// </summary>
        public void WriteRectangles(ICollection<SpriteInfo> spriteInfoCollection)
        {
            // Store the number of rectangles we want to draw.
            _rectanglesToRenderCount = spriteInfoCollection.Count;

            // Re-create a buffer if there is not enough space.
            if (_currentRectanglesCapacity < _rectanglesToRenderCount)
            {
                // Capacity at least doubles: 100 with 150 rectangles becomes max(150, 200) = 200,
                // while 500 rectangles give 500 directly.
                _currentRectanglesCapacity = Math.Max(_rectanglesToRenderCount, _currentRectanglesCapacity * 2);
                initializeVertexBuffer();
            }

            // Copy vertexes to the buffer.
            writeRectanglesToBuffer(spriteInfoCollection);
        }

        public void Dispose()
        {
            DisposeUtility.Dispose(ref _vertexBuffer);
        }

        #endregion
        #region Private members

        private void initializeVertexBuffer()
        {
            // The old buffer is released before the new one is created; its contents are not
            // carried over because every write refills the buffer from the start.
            DisposeUtility.Dispose(ref _vertexBuffer);

            // Buffer will contain all the rectangles - that's why we need a buffer of size: capacity * VERTEX_COUNT_PER_RECTANGLE vertexes.
            int totalVertexCount = _currentRectanglesCapacity * VERTEX_COUNT_PER_RECTANGLE;
            _vertexBuffer = new VertexBuffer(_deviceContext.Device, totalVertexCount * _texturedVertexSize, _usageFlags, VertexFormat.None, Pool.Default);
        }

        private void writeRectanglesToBuffer(ICollection<SpriteInfo> spriteInfoCollection)
        {
            // Only the bytes for the rectangles being written are locked, not the whole capacity.
            int rectanglesSize = _texturedVertexSize * VERTEX_COUNT_PER_RECTANGLE * _rectanglesToRenderCount;
            // Lock buffer contents for writing.
            try
            {
                // Discard tells Direct3D the previous contents need not be preserved.
                DataStream bufferContents = _vertexBuffer.Lock(0, rectanglesSize, LockFlags.Discard);

                // Fill the buffer with data.
                var data = new TexturedVertex[spriteInfoCollection.Count * VERTEX_COUNT_PER_RECTANGLE];
                int index = 0;
                foreach( SpriteInfo spriteInfo in spriteInfoCollection )
                {
                    System.Drawing.RectangleF r = spriteInfo.Bounds;
                    TextureCoordinates t = spriteInfo.TextureCoordinates;
                    float z = spriteInfo.Depth;

                    // First triangle: top-left, bottom-right, bottom-left; the second below is
                    // top-left, top-right, bottom-right. Both keep the same winding order.
                    data[index++] = new TexturedVertex(new Vector3(r.Left, r.Top, z), new Vector2(t.Left, t.Top));
                    data[index++] = new TexturedVertex(new Vector3(r.Right, r.Bottom, z), new Vector2(t.Right, t.Bottom));
                    data[index++] = new TexturedVertex(new Vector3(r.Left, r.Bottom, z), new Vector2(t.Left, t.Bottom));

                    data[index++] = new TexturedVertex(new Vector3(r.Left, r.Top, z), new Vector2(t.Left, t.Top));
                    data[index++] = new TexturedVertex(new Vector3(r.Right, r.Top, z), new Vector2(t.Right, t.Top));
                    data[index++] = new TexturedVertex(new Vector3(r.Right, r.Bottom, z), new Vector2(t.Right, t.Bottom));
                }
                bufferContents.WriteRange(data);
            }
            finally
            {
                // Unlocking in finally keeps the buffer from staying locked if building or writing
                // the data throws.
                _vertexBuffer.Unlock();
            }
        }

        #endregion
    }
}
