/*
 * Display texts for a column: the name, short name and long name must be non-empty, while the
 * description is only passed through StringUtil.Trim.
 */
#region using

using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region RawColumnData

	/// <summary>
	/// Not sealed; TradingEntityData and UserValueEntityData derive from it, and each adds the enum
	/// value it describes.
	/// </summary>
	public class RawColumnData
	{
		#region Public members

		public RawColumnData(string name, string shortName, string longName, string description)
		{
			Name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
			ShortName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(shortName, "shortName");
			LongName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(longName, "longName");
			Description = StringUtil.Trim(description);
		}

		public string Name { get; private set; }
		public string ShortName { get; private set; }
		public string LongName { get; private set; }
		public string Description { get; private set; }

		#endregion
	}

	#endregion
}
