/*
 * Records an instrument's volume and settlement through dbo.MAC_SetInstrumentVolume without
 * inspecting the procedure's return code.
 */
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBSetInstrumentVolume:DBParameterReturnStoredProcedure
	{
		#region Input class
		public class Input
		{
			public int InstrumentKey;
			public ulong Volume;
			/// <summary>
			/// A signed 64-bit value that is passed on unchanged.
			/// </summary>
			public long Settlement;

			public Input( int instrumentKey, ulong volume, long settlement )
			{
				InstrumentKey = instrumentKey;
				Volume = volume;
				Settlement = settlement;
			}
		}
		#endregion

		#region Constructor
		public DBSetInstrumentVolume( IDataAccess dataAccess )
			: base( dataAccess )
		{
		}
		#endregion


		#region Protected 
		#region DBStoredProcedure members
		protected override string cmdName
		{
			get { return "dbo.MAC_SetInstrumentVolume"; }
		}

		protected override SqlParameter[] getParameters( object inputData )
		{
		    Input input = (Input) inputData;

			// Volume is narrowed from ulong to long, while Settlement is already long. Each
			// parameter's type is inferred from these values.
			return new SqlParameter[]
					   {
						   new SqlParameter("@InstrumentKey", input.InstrumentKey), 
						   new SqlParameter("@Volume", (long) input.Volume), 
						   new SqlParameter("@Settlement", input.Settlement)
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
