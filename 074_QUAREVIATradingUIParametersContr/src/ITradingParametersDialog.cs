using QUAREVIA.Trading.Presentation.ParametersContract;

namespace QUAREVIA.Trading.UI.ParametersContract
{
	/// <summary>
	/// The trading parameters dialog as its host drives it: the form (<see cref="ITradingParametersPresenter"/>)
	/// and its view settings (<see cref="ITradingParametersView"/>).
	/// </summary>
	public interface ITradingParametersDialog : ITradingParametersPresenter, ITradingParametersView
	{
	}
}
