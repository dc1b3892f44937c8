/*
 * Defines the per-vertex record that TextInfoBuffer writes into its vertex array, with value
 * equality over all three fields.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Sequential layout keeps the field order Position, TextureCoordinate, Color in memory, and
    /// TextInfoBuffer.CreateVertexDeclaration computes its element offsets from that order, so
    /// reordering the fields breaks rendering.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ColorTexturedVertex : IEquatable<ColorTexturedVertex>
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        /// <summary>
        /// Packed ARGB value, as produced by Color.ToArgb.
        /// </summary>
        public int Color;

        public ColorTexturedVertex(Vector3 position, Vector2 textureCoordinate, int color)
            : this()
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
            Color = color;
        }

        public static bool operator ==(ColorTexturedVertex left, ColorTexturedVertex right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ColorTexturedVertex left, ColorTexturedVertex right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Folds the three field hashes in field order, so vertices that are equal under Equals
        /// also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = HashCodeUtility.SEED;
            hash = HashCodeUtility.hash(hash, Position.GetHashCode());
            hash = HashCodeUtility.hash(hash, TextureCoordinate.GetHashCode());
            hash = HashCodeUtility.hash(hash, Color.GetHashCode());

            return hash;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A boxed vertex of the same type is unboxed and compared field by field; any other
            // type is unequal.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            return Equals((ColorTexturedVertex)obj);
        }

        public bool Equals(ColorTexturedVertex other)
        {
            return Position == other.Position &&
                   TextureCoordinate == other.TextureCoordinate &&
                   Color == other.Color;
        }
    }
}
