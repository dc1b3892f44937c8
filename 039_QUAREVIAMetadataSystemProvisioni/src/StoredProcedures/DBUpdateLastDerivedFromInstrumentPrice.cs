/*
 * Writes the last derived-from-instrument price for an instrument key through
 * dbo.MAC_UpdateLastDerivedFromInstrumentPrice.
 */
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBUpdateLastDerivedFromInstrumentPrice:DBParameterReturnStoredProcedure
	{
		#region Input class
		public class Input
		{
			public int InstrumentKey;
			/// <summary>
			/// The decimal is bound as a SQL decimal parameter, with its precision and scale
			/// inferred from the value.
			/// </summary>
			public decimal LastDerivedFromInstrumentPrice;

			public Input(int instrumentKey, decimal lastDerivedFromInstrumentPrice )
			{
				InstrumentKey = instrumentKey;
				LastDerivedFromInstrumentPrice = lastDerivedFromInstrumentPrice;
			}
		}
		#endregion

		#region Constructor
		public DBUpdateLastDerivedFromInstrumentPrice( IDataAccess dataAccess )
			: base( dataAccess )
		{
		}

		#endregion


		#region Protected 
		#region DBStoredProcedure members
		protected override string cmdName
		{
			get { return "dbo.MAC_UpdateLastDerivedFromInstrumentPrice"; }
		}

		protected override SqlParameter[] getParameters( object inputData )
		{
		    Input input = (Input) inputData;

			return new SqlParameter[]
					   {
						   new SqlParameter("@InstrumentKey", input.InstrumentKey), 
						   new SqlParameter("@LastDerivedFromInstrumentPrice", input.LastDerivedFromInstrumentPrice), 
					   };
		}

		/// <summary>
		/// This override only forwards to the base class, so return codes are handled as the base
		/// handles them. The volume setters, by contrast, ignore their return codes.
		/// </summary>
		protected override void checkError( int nError )
		{
			base.checkError( nError );
		}

		#endregion
		#endregion Protected
	}
}
