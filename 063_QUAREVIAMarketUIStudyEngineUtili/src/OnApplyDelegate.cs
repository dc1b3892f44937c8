namespace QUAREVIA.Market.UI.StudyEngineUtility
{
	// an object wants the callback action to call, but it does not want to implement
	// a special interface for a particular callback
	internal delegate void OnApplyDelegate();
}
