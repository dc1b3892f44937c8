/*
 * Updates the status of one retransmission request for a system by calling
 * dbo.PRV_UpdateRetransmissionStatus through the return-value base. The Input constructor gathers
 * the request key, system key, status code, optional completion time and result text.
 * getParameters turns these into parameters whose SQL types are inferred from the values. Code
 * -809 becomes RetransmissionRequestNotFoundException.
 */
using System;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBUpdateRetransmissionStatus : DBParameterReturnStoredProcedure
	{
		protected override string cmdName
		{
			get { return "dbo.PRV_UpdateRetransmissionStatus"; }
		}

		public DBUpdateRetransmissionStatus(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		public class Input
		{
			public int RetransmissionRequestKey;
			public int QPSystemKey;
			public RetransmissionStatusCode RetransmissionStatusCode;
			public Nullable<DateTime> CompletedDateTime;
			public string Result;

			public Input(int requestKey, int systemKey, RetransmissionStatusCode code, Nullable<DateTime> completedDateTime, string result)
			{
				RetransmissionRequestKey = requestKey;
				QPSystemKey = systemKey;
				RetransmissionStatusCode = code;
				CompletedDateTime = completedDateTime;
				Result = result;
			}
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			Input args = (Input)inputData;
			return new SqlParameter[]
			{
				new SqlParameter("@RetransmissionRequestKey", args.RetransmissionRequestKey),
				new SqlParameter("@QPSystemKey", args.QPSystemKey),
				new SqlParameter("@RetransmissionStatusCode", (int)args.RetransmissionStatusCode),
				new SqlParameter("@CompletedDateTime", args.CompletedDateTime),
				new SqlParameter("@Result", args.Result)
			};
		}

		protected override void checkError(int nError)
		{
			if (nError == -809)
				throw new RetransmissionRequestNotFoundException();

			base.checkError(nError);
		}
	}
}
