// Stand-in for SlimDX's VertexElement (SlimDX.Direct3D9): one element of a vertex declaration.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// An element of a vertex declaration.
    /// </summary>
    public struct VertexElement
    {
        /// <summary>
        /// The element that ends a declaration (stream 0xFF, type Unused).
        /// </summary>
        public static readonly VertexElement VertexDeclarationEnd =
            new VertexElement(0xFF, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);

        /// <summary>
        /// Creates an element.
        /// </summary>
        public VertexElement(short stream, short offset, DeclarationType type, DeclarationMethod method,
            DeclarationUsage usage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            Type = type;
            Method = method;
            Usage = usage;
            UsageIndex = usageIndex;
        }

        /// <summary>The stream number.</summary>
        public short Stream;

        /// <summary>The byte offset in the vertex.</summary>
        public short Offset;

        /// <summary>The data type.</summary>
        public DeclarationType Type;

        /// <summary>The tessellation method.</summary>
        public DeclarationMethod Method;

        /// <summary>The meaning of the element.</summary>
        public DeclarationUsage Usage;

        /// <summary>The index of that meaning.</summary>
        public byte UsageIndex;
    }
}
