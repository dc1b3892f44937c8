namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Provides definition for study output.
	/// </summary>
	internal interface IStudyOutputDefinition
	{
		/// <summary>
		/// Study Output Name. Will be null in violation situation
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Specifies whether the output can be displayed.
		/// </summary>
		bool CanBeVisible { get; }
	}
}
