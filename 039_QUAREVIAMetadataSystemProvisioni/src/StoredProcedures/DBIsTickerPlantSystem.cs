/*
 * Asks dbo.PRV_IsTickerPlantSystem whether a system key belongs to a ticker plant system.
 */
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBIsTickerPlantSystem : DBParameterReturnStoredProcedure
	{
		#region Input & Output classes
		internal class Input
		{
			public int SystemKey;
		}
		#endregion

		#region Constructor
		public DBIsTickerPlantSystem( IDataAccess dataAccess ) : base( dataAccess )
		{
		}
		#endregion Constructor

		#region Protected 
		#region DBStoredProcedure members
		protected override string cmdName { get { return "dbo.PRV_IsTickerPlantSystem"; } }

		protected override SqlParameter[] getParameters( object inputData )
		{
			Input input = (Input)inputData;

			return new SqlParameter[] {
										new SqlParameter("@SystemKey", input.SystemKey),
			};
		}

		/// <summary>
		/// Here the return code is the answer, not an error. 0 sets the result to false and 1 sets
		/// it to true; any other code goes to the base class.
		/// </summary>
		protected override void checkError( int nError )
		{
			switch ( nError )
			{
				case 0: SetResult( false ); break;
				case 1: SetResult( true ); break;
				default:
					base.checkError( nError );
					break;
			}
		}
		#endregion
		#endregion Protected
	}
}
