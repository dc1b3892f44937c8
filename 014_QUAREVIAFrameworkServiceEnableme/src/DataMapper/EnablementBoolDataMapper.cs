/*
 * Maps a data row to an enablement flag by reading column 0 as bool; Empty is false.
 */
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Framework.Service.Enablements.DataMapper
{
	internal sealed class EnablementBoolDataMapper : IDataMapper<bool>
	{
		bool IDataMapper<bool>.Create(IDataRow dataRow)
		{
			return dataRow.AsBool(0);
		}

		public bool Empty
		{
			get { return false; }
		}
	}
}
