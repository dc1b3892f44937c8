/*
 * Column display texts tied to a UserValueType; the base constructor checks the texts, and
 * DebuggerStepThrough makes the debugger step over this class.
 */
#region using

using System.Diagnostics;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region UserValueEntityData

	[DebuggerStepThrough]
	public sealed class UserValueEntityData : RawColumnData
	{
		public UserValueEntityData(string name, string shortName, string longName, string description, UserValueType userValueType)
			: base(name, shortName, longName, description)
		{
			UserValueType = userValueType;
		}

		public UserValueType UserValueType { get; private set; }
	}

	#endregion
}
