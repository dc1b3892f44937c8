/*
 * Immutable pair of flags telling whether moving to the next or previous month is allowed; both
 * are fixed at construction.
 */
namespace QUAREVIA.Options.OptionWindow.Domain
{
	public sealed class MonthSelectabilityData
	{
		public MonthSelectabilityData(bool nextMonthSelectable, bool previousMonthSelectable)
		{
			NextMonthSelectable = nextMonthSelectable;
			PreviousMonthSelectable = previousMonthSelectable;
		}

		public bool NextMonthSelectable { get; private set; }

		public bool PreviousMonthSelectable { get; private set; }
	}
}
