namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Defines update conditions delegate
	/// </summary>
	internal delegate void UpdateConditionsDelegate();
}
