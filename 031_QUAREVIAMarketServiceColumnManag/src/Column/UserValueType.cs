#region using



#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region UserValueType

	public enum UserValueType
	{
		/// <summary>
		/// Stored in archives as Int32. The default value 0 is not a named member.
		/// </summary>
		SimpleText = 1,
		/// <summary>A user value of text; named so by 143's DataSourceManager.</summary>
		UserString = SimpleText
	}

	#endregion
}
