/*
 * Stores a volume for a ticker plant commodity key through dbo.MAC_SetCommodityVolume.
 */
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBSetCommodityVolume:DBParameterReturnStoredProcedure
	{
		#region Input class
		public class Input
		{
			public int TickerPlantCommodityKey;
			/// <summary>
			/// Held as an unsigned value here, but sent as a signed 64-bit parameter.
			/// </summary>
			public ulong Volume;

			public Input( int tickerPlantCommodityKey, ulong volume )
			{
				TickerPlantCommodityKey = tickerPlantCommodityKey;
				Volume = volume;
			}
		}
		#endregion

		#region Constructor
		public DBSetCommodityVolume( IDataAccess dataAccess )
			: base( dataAccess )
		{
		}
		#endregion


		#region Protected 
		#region DBStoredProcedure members
		protected override string cmdName
		{
			get { return "dbo.MAC_SetCommodityVolume"; }
		}

		protected override SqlParameter[] getParameters( object inputData )
		{
		    Input input = (Input) inputData;

			// The ulong volume is cast to long because SqlClient has no mapping for unsigned
			// 64-bit values. In an unchecked context a volume above long.MaxValue wraps to a
			// negative number; for example, 2^63 becomes -2^63.
			return new SqlParameter[]
					   {
						   new SqlParameter("@TickerPlantCommodityKey", input.TickerPlantCommodityKey), 
						   new SqlParameter("@Volume", (long) input.Volume)
					   };
		}

        protected override void checkError(int nError)
        {
            //Do nothing here as we don't check error code as success/fail result
        }
		#endregion
		#endregion Protected

	}
}
