using System;

namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents definition range. 
	/// </summary>
	/// <typeparam name="T">type of the ranged value</typeparam>
	public interface IDefinitionRange<T> where T : IComparable<T>
	{
		/// <summary>
		/// Presents left bound of definition range.
		/// </summary>
		T LeftBound
		{
			// DefinitionRange keeps LeftBound strictly below RightBound. Each bound's
			// inclusiveness is set independently.
			get;
		}

		/// <summary>
		/// Presents right bound of definition range.
		/// </summary>
		T RightBound
		{
			get;
		}

		/// <summary>
		/// Presents the definition range is right inclusive or exclusive.
		/// </summary>
		bool IsRightBoundInclusive
		{
			get;
		}

		/// <summary>
		/// Presents the property value is left inclusive or exclusive.
		/// </summary>
		bool IsLeftBoundInclusive
		{
			get;
		}

		/// <summary>
		/// Shows if the definition range contains the value.
		/// </summary>
		/// <param name="value">value to test</param>
		/// <returns>true if the definition range contains the value, false otherwise</returns>
		bool Contains(T value);
	}
}
