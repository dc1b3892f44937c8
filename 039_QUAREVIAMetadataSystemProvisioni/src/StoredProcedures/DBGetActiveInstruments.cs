/*
 * Lists active instruments from dbo.PRV_GetActiveInstruments. The integer input is sent as
 * @InstrumentsCount, and each returned row becomes a DBProcessing.InstrumentInfo.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBGetActiveInstruments : DBCursorStoredProcedure
	{
		public DBGetActiveInstruments(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		protected override string cmdName { get { return "dbo.PRV_GetActiveInstruments"; } }

		protected override SqlParameter[] getParameters( object inputData )
		{
			SqlParameter paramInstrumentCount = new SqlParameter("@InstrumentsCount", SqlDbType.Int) { Value = (int)inputData };

			return new SqlParameter[] { paramInstrumentCount };
		}

		/// <summary>
		/// Rows are added in the order they are returned, so the list keeps the procedure's order,
		/// and an empty result gives an empty list. Each InstrumentInfo starts from its default
		/// value and gets only the id and the name.
		/// </summary>
		protected override object checkResult( IDataReader reader )
		{
			List<DBProcessing.InstrumentInfo> iolist = new List<DBProcessing.InstrumentInfo>();

			while ( reader.Read() )
			{
				DBProcessing.InstrumentInfo instrument = default(DBProcessing.InstrumentInfo);

				instrument.InstrumentId = (int)reader[ "InstrumentId" ];
				instrument.InstrumentName = (string)reader[ "InstrumentName" ];

				iolist.Add( instrument );
			}

			return iolist;
		}
	}
}
