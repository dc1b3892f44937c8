/*
 * Maps a data row to a UTC DateTime read from column 0, with QUAREVIAEpoch.EARLIEST_TIME as the
 * Empty value.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Framework.Service.Enablements.DataMapper
{
	internal sealed class EnablementDateTimeMapper : IDataMapper<DateTime>
	{
		public DateTime Create(IDataRow dataRow)
		{
			return dataRow.AsUtcDateTime(0);
		}

		public DateTime Empty
		{
			get { return QUAREVIAEpoch.EARLIEST_TIME; }
		}
	}
}
