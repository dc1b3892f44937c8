namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum ExerciseType
	{
		/// <summary>
		/// European exercise type.
		/// </summary>
		European,

		/// <summary>
		/// American exercise type.
		/// </summary>
		American
	}
}
