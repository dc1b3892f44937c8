using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides basic functionality and data that corresponds to option window row. 
	/// </summary>
	internal sealed class OptionWindowRow : IOptionWindowRow
	{
		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowRow"/> class that fully represents a row of option window.
		/// </summary>
		/// <param name="strikeId"> defines option window strike. </param>
		public OptionWindowRow(StrikeId strikeId)
		{
			// A row only identifies its strike; cell data is kept elsewhere.
			StrikeId = strikeId;
		}

		public StrikeId StrikeId
		{
			get;
			private set;
		}
	}
}
