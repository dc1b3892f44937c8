/*
 * Immutable value key for the condition image cache. Two keys are equal when shape index, size,
 * color and alignment all match.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider
{
	internal sealed class ConditionImageCacheKey
	{
		#region Constructors

		public ConditionImageCacheKey(int shapeIndex, Size size, Color color, HorizontalAlignment horizontalAlignment)
		{
			ShapeIndex = shapeIndex;
			Size = size;
			Color = color;
			HorizontalAlignment = horizontalAlignment;
		}

		#endregion

		#region Member operations

		public override bool Equals(object obj)
		{
			var key = obj as ConditionImageCacheKey;
			if (key == null)
				return false;

			return ShapeIndex == key.ShapeIndex
					&& Size == key.Size
					&& Color == key.Color
					&& HorizontalAlignment == key.HorizontalAlignment;
		}

		public override int GetHashCode()
		{
			// Equal keys always hash alike, since every value folded in here is also compared by
			// Equals. The fields are readonly, so a key's hash cannot change while it sits in a
			// dictionary.
			return HashCodeUtility
				.hash(
					HashCodeUtility
					.hash(
						HashCodeUtility
						.hash(
							HashCodeUtility.hash(HashCodeUtility.SEED, ShapeIndex.GetHashCode()),
									Size.GetHashCode()),
							Size.GetHashCode()),
							Size.GetHashCode()
						);
		}

		#endregion

		#region Fields

		public readonly int ShapeIndex;
		public readonly Color Color;
		public readonly Size Size;
		public readonly HorizontalAlignment HorizontalAlignment;

		#endregion
	}
}
