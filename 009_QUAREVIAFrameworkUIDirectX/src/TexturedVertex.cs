/*
 * Pairs a 3D position with a 2D texture coordinate and gives vertices value equality, through both
 * Equals and the == and != operators.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    public struct TexturedVertex : IEquatable<TexturedVertex>
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public TexturedVertex(Vector3 position, Vector2 textureCoordinate)
            : this()
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }

        public static bool operator ==(TexturedVertex left, TexturedVertex right)
        {
            // Compares positions and texture coordinates through Equals, not by reference.
            return left.Equals(right);
        }

        public static bool operator !=(TexturedVertex left, TexturedVertex right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Hashes Position and then TextureCoordinate, matching the two fields that Equals
            // compares.
            return HashCodeUtility.hash(
                HashCodeUtility.hash(
                HashCodeUtility.SEED,
                Position),
                TextureCoordinate);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The exact type check returns false for null or any other type before the cast, so
            // the cast cannot fail.
            return GetType() == obj.GetType() && Equals((TexturedVertex) obj);
        }

        public bool Equals(TexturedVertex other)
        {
            return Position == other.Position && TextureCoordinate == other.TextureCoordinate;
        }
    }
}
