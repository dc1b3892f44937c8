/*
 * Configures a study that aggregates one input data element: which operator to apply, and whether
 * to group values by a time span or by every N events. It builds on DataSinkConfiguration for ID,
 * name, input, attributes and configuration set, re-declaring Name and ID to attach their own
 * display metadata. The grouping setters validate against the current AggregationGrouping, so the
 * order of assignment matters. Equality adds the four aggregation fields to the base comparison.
 */
using System;
using System.ComponentModel;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public class AggregationConfiguration : DataSinkConfiguration
	{
		/// <summary>
		/// Defaults are the Average operator and a 30 second grouping time; grouping kind and
		/// frequency start at default(AggregationGrouping) and 0.
		/// </summary>
		private AggregationOperator _aggregationOperator = AggregationOperator.Average;
		private AggregationGrouping _aggregationGrouping;
		private TimeSpan _groupingTime = TimeSpan.FromSeconds(30);
		private int _groupingFrequency;

		[DisplayName("Study Name"), Category("Input/Output"), Description("Name of the study. Can be used as " +
			"data source for other processing code (conditions, study and condition alerts). Please edit carefully. " +
			"It can be put into use already. Try giving study names which allow changing parameters without study " +
			"renaming ('Average CPU Usage' vs 'Average CPU Usage for every 1 minute')")]
		public override string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		[DisplayName("Aggregation Operator"), Category("Misc"),
		Description("Function to be applied to a group of data (Sum, Average, Minimum, Maximum and etc.).")]
		public AggregationOperator AggregationOperator
		{
			get { return _aggregationOperator; }
			set { _aggregationOperator = value; }
		}

		[DisplayName("Aggregation Grouping"), Category("Misc"),
		 Description("Type of grouping: by a certain period of time (Time) or by each N events (Frequency).")]
		public AggregationGrouping AggregationGrouping
		{
			get { return _aggregationGrouping; }
			set { _aggregationGrouping = value; }
		}

		[DisplayName("Grouping Time"), Category("Misc"), Description("Grouping time span if aggregation grouping is by time.")]
		public SerializableTimeSpan GroupingTime
		{
			// The field is a TimeSpan; it is converted to and from SerializableTimeSpan here and
			// in the setter.
			get { return _groupingTime; }
			set
			{
				// The check depends on AggregationGrouping at the time of the call. Set the
				// grouping to Time first for a zero or negative span to be checked; with any other
				// grouping, TimeSpan.Zero is stored as is.
				if (AggregationGrouping == AggregationGrouping.Time)
				{
					QUAREVIAUtils.Verify(value > TimeSpan.Zero, "Grouping Time must be grater than zero.");
				}
				_groupingTime = value;
			}
		}

		[DisplayName("Grouping Frequency"), Category("Misc"), Description("Grouping frequency if aggregation grouping is by frequency.")]
		public int GroupingFrequency
		{
			get { return _groupingFrequency; }
			set
			{
				// Same order rule as GroupingTime: the value must be positive only when Frequency
				// grouping is already selected, so 0 passes while the grouping is Time.
				if (AggregationGrouping == AggregationGrouping.Frequency)
				{
					QUAREVIAUtils.Verify(value > 0, "Grouping Frequency must be grater than zero.");
				}
				_groupingFrequency = value;
			}
		}

		[Browsable(false), DbIgnore]
		public string GroupingTimeFrequencyString
		{
			get
			{
				// Shows whichever setting the current grouping uses: the span's string form for
				// Time grouping, otherwise the frequency number, such as "10".
				return AggregationGrouping == AggregationGrouping.Time
					? GroupingTime.ToString()
					: GroupingFrequency.ToString();
			}
		}

		[Browsable(false)]
		public override int ID
		{
			get { return base.ID; }
			set { base.ID = value; }
		}

		public AggregationConfiguration()
		{ }

		/// <summary>
		/// Passes the shared values to the base constructor, which runs the Name and Input setters.
		/// The grouping fields are then assigned directly, so the GroupingTime and
		/// GroupingFrequency checks do not run here.
		/// </summary>
		public AggregationConfiguration(int id, string name, string input, AggregationOperator aggregationOperator,
										AggregationGrouping aggregationGrouping, TimeSpan groupingTime, int groupingFrequency, DataElementAttributes attributes,
										int configurationSetID)
			: base(id, name, input, attributes, configurationSetID)
		{
			_aggregationOperator = aggregationOperator;
			_aggregationGrouping = aggregationGrouping;
			_groupingTime = groupingTime;
			_groupingFrequency = groupingFrequency;
		}

		public override string ToString()
		{
			return String.Format("ID={0},Name={1},Input={2},AggregationOperator={3},AggregationGrouping={4},GroupingTime={5},GroupingFrequency={6}",
								 ID, Name, Input, AggregationOperator, AggregationGrouping, GroupingTime, GroupingFrequency);
		}

		public override bool Equals(object obj)
		{
			AggregationConfiguration that = obj as AggregationConfiguration;
			if (that == null)
			{
				return false;
			}
			// base.Equals already checks ID, attributes, name, input and configuration set; these
			// lines add the aggregation fields.
			return base.Equals(obj) && (_aggregationGrouping == that._aggregationGrouping)
				&& (_aggregationOperator == that._aggregationOperator)
				&& (_groupingFrequency == that._groupingFrequency)
				&& (_groupingTime.Equals(that._groupingTime));
		}

		public override int GetHashCode()
		{
			// Constant, so the hash stays the same as the mutable fields change.
			return 4;
		}
	}
}
