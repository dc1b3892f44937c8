// Stands in for the DevExpress layout control: the space around a layout item's content.
namespace DevExpress.XtraLayout.Utils
{
    /// <summary>The space between a layout item's edges and its content.</summary>
    public struct Padding
    {
        /// <summary>Creates a padding.</summary>
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>The left space.</summary>
        public int Left { get; }

        /// <summary>The right space.</summary>
        public int Right { get; }

        /// <summary>The top space.</summary>
        public int Top { get; }

        /// <summary>The bottom space.</summary>
        public int Bottom { get; }

        /// <summary>The left and right space together.</summary>
        internal int Width => Left + Right;

        /// <summary>The top and bottom space together.</summary>
        internal int Height => Top + Bottom;
    }
}
