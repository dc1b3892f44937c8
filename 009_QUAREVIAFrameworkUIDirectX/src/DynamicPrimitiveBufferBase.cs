using System;
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    ///     Provides core logic to support drawing of lists of primitives.
    /// </summary>
    /// <typeparam name="TVertex">Type of values to store in buffer.</typeparam>
    internal abstract class DynamicPrimitiveBufferBase<TVertex> : IDisposable
        where TVertex : struct
    {
        
        #region Constant Fields

        /// <summary>
        /// This counts vertices, not bytes. With the 24-byte ColorTexturedVertex, the first native
        /// buffer is 240,000 bytes.
        /// </summary>
        private const int INITIAL_BUFFER_CAPACITY = 10000;
        /// <summary>
        /// Computed once per closed generic type. It is the stride for both the native buffer size
        /// and SetStreamSource.
        /// </summary>
        private static readonly int _primitiveTypeSizeInBytes = Marshal.SizeOf(typeof (TVertex));

        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of <see cref="DynamicPrimitiveBufferBase{TVertex}"/>.
        /// </summary>
        /// <param name="usageFlags">Flags that describe usage for the vertex buffer.</param>
        /// <param name="deviceContext">Current device context.</param>
        public DynamicPrimitiveBufferBase(Usage usageFlags, DeviceContext deviceContext)
        {
            _usageFlags = usageFlags;
            _deviceContext = deviceContext;

            // initial state - empty buffer
            CurrentIndex = 0;
            _currentCapacity = INITIAL_BUFFER_CAPACITY;
            initializeVertexBuffer();
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether current buffer is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return CurrentIndex == 0;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Writes buffered primitives to native <see cref="VertexBuffer"/>.
        /// </summary>
        public void Flush()
        {
            // An empty batch leaves the native buffer untouched, and Render then draws nothing.
            if (CurrentIndex == 0)
            {
                return;
            }

            writeVerticesToBuffer();
        }

        /// <summary>
        /// Renders the current content of the <see cref="VertexBuffer"/>.
        /// </summary>
        public void Render()
        {
            if (CurrentIndex == 0)
            {
                // -- nothing to render
                return;
            }

            _deviceContext.Device.SetStreamSource(0, _vertexBuffer, 0, _primitiveTypeSizeInBytes);
            // Draws only what the last Flush wrote. Vertices added after that are not in the
            // native buffer until Flush runs again. CurrentIndex is expected to be a multiple of
            // three.
            _deviceContext.Device.DrawPrimitives(PrimitiveType.TriangleList, 0, CurrentIndex / 3);
        }

        /// <summary>
        /// Clears collected primitives list.
        /// </summary>
        public void Clear()
        {
            // The managed array and native buffer keep their grown size; only the count is reset.
            CurrentIndex = 0;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ensures that required capacity is available in buffer.
        /// </summary>
        /// <param name="requiredCapacity">The required capacity.</param>
        protected void VerifyCapacity(int requiredCapacity)
        {
            if (_currentCapacity >= requiredCapacity)
            {
                return;
            }

            // Capacity at least doubles. A capacity of 10000 that needs 10006 becomes 20000, while
            // a request for 25000 becomes 25000.
            _currentCapacity = Math.Max(requiredCapacity, _currentCapacity * 2);
            initializeVertexBuffer();
        }

        #endregion

        

        #region Implementation of IDisposable

        public void Dispose()
        {
            DisposeUtility.Dispose(ref _vertexBuffer);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes/resizes the <see cref="VertexBuffer"/> according to current <see cref="_currentCapacity"/>.
        /// </summary>
        private void initializeVertexBuffer()
        {
            // The native buffer is recreated empty, and only the managed vertices up to
            // CurrentIndex are copied. Flush must therefore run after growth and before Render.
            DisposeUtility.Dispose(ref _vertexBuffer);

            TVertex[] oldVertices = Vertices;

            Vertices = new TVertex[_currentCapacity];

            if (oldVertices != null && CurrentIndex > 0)
            {
                Array.Copy(oldVertices, Vertices, CurrentIndex);
            }

            // Pool.Default buffers are tied to the device and must be released before a device
            // reset, which Dispose does.
            _vertexBuffer = new VertexBuffer(_deviceContext.Device,
                                                     _currentCapacity * _primitiveTypeSizeInBytes,
                                                     _usageFlags,
                                                     VertexFormat.None,
                                                     Pool.Default);
        }

        /// <summary>
        /// Writes vertices to native <see cref="VertexBuffer"/>.
        /// </summary>
        private void writeVerticesToBuffer()
        {
            DataStream dataStream = null;

            try
            {
                // Discard lets the driver hand out fresh memory instead of waiting for the GPU. It
                // needs the Usage.Dynamic flag that TextInfoBuffer passes. Only the bytes for
                // CurrentIndex vertices are locked.
                dataStream = _vertexBuffer.Lock(0, _primitiveTypeSizeInBytes * CurrentIndex, LockFlags.Discard);

                dataStream.WriteRange(Vertices, 0, CurrentIndex);
            }
            finally
            {
                _vertexBuffer.Unlock();
                DisposeUtility.Dispose(ref dataStream);
            }
        }

        #endregion

        #region Fields

        private readonly DeviceContext _deviceContext;
        private readonly Usage _usageFlags;

        private int _currentCapacity;

        private VertexBuffer _vertexBuffer;

        /// <summary>
        /// Index of the next vertex in list.
        /// </summary>
        protected int CurrentIndex;

        /// <summary>
        /// Managed copy of the batch. Only the first CurrentIndex entries are current.
        /// </summary>
        protected TVertex[] Vertices;

        #endregion
    }
}
