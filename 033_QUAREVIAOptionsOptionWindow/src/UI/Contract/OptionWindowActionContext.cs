/*
 * Identifies where in the option window an action was triggered: the area type plus the band,
 * column and row involved, any of which may be null.
 */
using QUAREVIA.Options.OptionWindow.Controller.Contract;

namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public sealed class OptionWindowActionContext
	{
		public OptionWindowActionContext(
			OptionWindowAreaType areaType,
			IOptionWindowBand band,
			IOptionWindowColumn column,
			IOptionWindowRow row)
		{
			AreaType = areaType;
			Band = band;
			Column = column;
			Row = row;
		}

		public OptionWindowAreaType AreaType { get; private set; }

		public IOptionWindowBand Band { get; private set; }

		public IOptionWindowColumn Column { get; private set; }

		public IOptionWindowRow Row { get; private set; }

		/// <summary>
		/// Default area with no band, column or row; the event args substitute it for a null
		/// context.
		/// </summary>
		public static OptionWindowActionContext Empty =
			new OptionWindowActionContext(OptionWindowAreaType.Default, null, null, null);
	}
}
