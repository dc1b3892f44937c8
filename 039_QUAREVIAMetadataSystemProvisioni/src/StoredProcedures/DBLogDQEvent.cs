/*
 * Runs dbo.PRV_LogDQEvent through the return-value base. Run calls getParameters with an Input
 * holding a user name and an action note, executes the procedure, and passes the return code to
 * checkError. It then stores the output key that extractResults reads. The output parameter is
 * kept in a field between getParameters and extractResults, so one instance serves one call at a
 * time.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBLogDQEvent : DBParameterReturnStoredProcedure
	{
		public DBLogDQEvent(IDataAccess dataAccess) : base(dataAccess)
		{
		}

		private SqlParameter _prmDQEventHistoryKey;

		protected override string cmdName
		{
			get { return @"dbo.PRV_LogDQEvent"; }
		}

		internal class Input
		{
			public string UserName;
			public string ActionNote;
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			Input args = (Input)inputData;
			SqlParameter prmUserName = new SqlParameter(@"@UserName", SqlDbType.VarChar, 100);
			prmUserName.Value = args.UserName;
			SqlParameter prmActionNote = new SqlParameter(@"@ActionNote", SqlDbType.VarChar, 2000);
			prmActionNote.Value = args.ActionNote;
			_prmDQEventHistoryKey = new SqlParameter(@"@DQEventHistoryKey", SqlDbType.Int);
			_prmDQEventHistoryKey.Direction = ParameterDirection.Output;

			return new SqlParameter[] { prmUserName, prmActionNote, _prmDQEventHistoryKey };
		}

		public struct Output
		{
			public int DQEventHistoryKey;
		}

		protected override object extractResults()
		{
			return new Output { DQEventHistoryKey = (int)_prmDQEventHistoryKey.Value };
		}

		protected override void checkError(int nError)
		{
			// Positive codes are only logged here. The base throws only for negative codes, so a
			// positive code does not stop the result from being extracted.
			if (nError > 0)
			{
				Log.Error("Unable to log DQEvent. SQL Error: {0}", nError);
			}

			base.checkError(nError);
		}
	}
}
