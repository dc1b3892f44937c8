namespace QUAREVIA.Options.Domain.Data.Parameters
{
	using System;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
	/// Presents definition range. 
	/// </summary>
	/// <typeparam name="T">type of the ranged value</typeparam>
	public sealed class DefinitionRange<T> : IDefinitionRange<T> where T : IComparable<T>
	{
		private readonly T _leftBound;
		private readonly T _rightBound;
		private readonly bool _isRightBoundInclusive;
		private readonly bool _isLeftBoundInclusive;

		/// <summary>
		/// Creates an instance of the definition range.
		/// </summary>
		/// <param name="leftBound">left bound value</param>
		/// <param name="isLeftBoundInclusive">true to build left inclusive definition range, false to build exclusive</param>
		/// <param name="rightBound">right bound value</param>
		/// <param name="isRightBoundInclusive">true to build right inclusive definition range, false to build exclusive</param>
		public DefinitionRange(T leftBound, bool isLeftBoundInclusive, T rightBound, bool isRightBoundInclusive)
		{
			// Bounds must be strictly ordered. Equal bounds are rejected even when both are
			// inclusive, so a single-value range cannot be built.
			QUAREVIAUtils.VerifyArgument(leftBound.CompareTo(rightBound) < 0, "Left bound of the definition range shall be less than the right bound.");

			_leftBound = leftBound;
			_rightBound = rightBound;
			_isLeftBoundInclusive = isLeftBoundInclusive;
			_isRightBoundInclusive = isRightBoundInclusive;
		}

		/// <summary>
		/// Presents left bound of definition range.
		/// </summary>
		public T LeftBound
		{
			get { return _leftBound; }
		}

		/// <summary>
		/// Presents right bound of definition range.
		/// </summary>
		public T RightBound
		{
			get { return _rightBound; }
		}

		/// <summary>
		/// Presents the definition range is right inclusive or exclusive.
		/// </summary>
		public bool IsRightBoundInclusive
		{
			get { return _isRightBoundInclusive; }
		}

		/// <summary>
		/// Presents the property value is left inclusive or exclusive.
		/// </summary>
		public bool IsLeftBoundInclusive
		{
			get { return _isLeftBoundInclusive; } 
		}

		/// <summary>
		/// Shows if the definition range contains the value.
		/// </summary>
		/// <param name="value">value to test</param>
		/// <returns>true if the definition range contains the value, false otherwise</returns>
		public bool Contains(T value)
		{
			// Each bound is tested on its own. An inclusive bound rejects only values beyond it;
			// an exclusive one also rejects the bound itself. Example: (0 exclusive, 1 inclusive)
			// rejects 0, accepts 0.5 and 1. For double, CompareTo ranks NaN below every number, so
			// NaN is never contained.
			if( IsLeftBoundInclusive )
			{
				if( value.CompareTo( LeftBound )<0 )
				{
					return false;
				}
			}

			if( IsRightBoundInclusive )
			{
				if( value.CompareTo( RightBound )>0 )
				{
					return false;
				}
			}

			if( !IsLeftBoundInclusive )
			{
				if( value.CompareTo( LeftBound )<=0 )
				{
					return false;
				}
			}

			if( !IsRightBoundInclusive )
			{
				if( value.CompareTo( RightBound )>=0 )
				{
					return false;
				}
			}

			return true;
		}
	}
}
