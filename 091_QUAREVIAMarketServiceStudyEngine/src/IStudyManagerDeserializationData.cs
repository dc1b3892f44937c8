namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// The study manager deserialization data.
	/// </summary>
	public interface IStudyManagerDeserializationData
	{
		/// <summary>
		/// Gets the study manager symbol.
		/// </summary>
		/// <value>The symbol.</value>
		string Symbol { get; }
	}
}
