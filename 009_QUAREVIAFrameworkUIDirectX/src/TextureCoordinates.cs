/*
 * Holds four texture coordinate edges with value equality; Empty marks the unset value with -1 on
 * every edge. Every field is readonly, so a value never changes after construction.
 */
using QUAREVIA.Framework.Core.Utility;
using System;

namespace QUAREVIA.Framework.UI.DirectX
{
    internal struct TextureCoordinates : IEquatable<TextureCoordinates>
    {
        public static readonly TextureCoordinates Empty = new TextureCoordinates(-1f, -1f, -1f, -1f);

        public TextureCoordinates(float left, float top, float right, float bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public readonly float Left;
        public readonly float Top;
        public readonly float Right;
        public readonly float Bottom;

        public override int GetHashCode()
        {
            // Each edge's hash is folded into the running hash in order, so swapping two edges
            // usually changes the result.
            return HashCodeUtility.hash(
                HashCodeUtility.hash(
                HashCodeUtility.hash(
                HashCodeUtility.hash
                    (HashCodeUtility.SEED, Left.GetHashCode()), Top.GetHashCode()), Right.GetHashCode()), Bottom.GetHashCode());
        }

        /// <summary>
        /// A boxed TextureCoordinates compares by value; any other type or null returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TextureCoordinates))
                return false;

            return Equals((TextureCoordinates) obj);
        }

        public bool Equals(TextureCoordinates other)
        {
            // Exact float comparison: two values computed in slightly different ways may not be
            // equal.
            return Left == other.Left &&
                   Top == other.Top &&
                   Right == other.Right &&
                   Bottom == other.Bottom;
        }
    }
}
