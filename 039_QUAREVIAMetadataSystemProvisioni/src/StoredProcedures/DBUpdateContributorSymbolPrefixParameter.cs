/*
 * Updates a contributor's symbol-prefix adjustment parameters through
 * dbo.CQGWS_UpdateContributorSymbolPrefixParameter and returns the affected MCR cache numbers as a
 * string. All inputs come in through the constructor, so getParameters does not use its inputData
 * argument. The output parameter created there is kept in _affectedMCRs for extractResults.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using Microsoft.SqlServer.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBUpdateContributorSymbolPrefixParameter : DBParameterReturnStoredProcedure
	{
		private readonly int _contributorKey;
		private readonly int _symbolPrefixKey;
		private readonly string _adjustmentParams;
		private readonly string _userName;
		private readonly int _requestorSystemKey;
		private SqlParameter _affectedMCRs;

		public DBUpdateContributorSymbolPrefixParameter( IDataAccess dataAccess
			, int contributorKey
			, int symbolPrefixKey
			, string adjustmentParams
			, string userName
			, int requestorSystemKey)
			: base( dataAccess )
		{
			_contributorKey = contributorKey;
			_symbolPrefixKey = symbolPrefixKey;
			_adjustmentParams = adjustmentParams;
			_userName = userName;
			_requestorSystemKey = requestorSystemKey;
		}

		protected override string cmdName { get { return "dbo.CQGWS_UpdateContributorSymbolPrefixParameter"; } }

		protected override SqlParameter[] getParameters( object inputData )
		{
			var result = new List<SqlParameter>
			{
				new SqlParameter( "@ContributorKey" , _contributorKey ) ,
				new SqlParameter( "@SymbolPrefixKey" , _symbolPrefixKey ) ,
				new SqlParameter( "@UserName" , _userName ) ,
			};

			// SqlMetaData.Max is -1, which declares NVarChar(max), so long adjustment strings are
			// sent whole.
			var parAdjustmentParams = new SqlParameter
			{
				ParameterName = "@AdjustmentParams" ,
				SqlDbType = SqlDbType.NVarChar ,
				Size = (int) SqlMetaData.Max,
				Value = _adjustmentParams
			};

			result.Add(  parAdjustmentParams  );

			if ( _requestorSystemKey != int.MinValue )
			{
				result.Add( new SqlParameter( "@RequestorSystemKey" , _requestorSystemKey ) );
			}

			// An output of at most 2048 characters, initialised to an empty string.
			_affectedMCRs = new SqlParameter( "@AffectedMCRCacheNumbers" , SqlDbType.VarChar , 2048 ) {Direction = ParameterDirection.Output, Value = string.Empty };
		    result.Add( _affectedMCRs );

			return result.ToArray();
		}

		/// <summary>
		/// A DBNull output becomes an empty string; otherwise the output's text is returned as it
		/// is.
		/// </summary>
		protected override object extractResults()
		{
			if ( _affectedMCRs.Value == global::System.DBNull.Value )
			{
				return string.Empty;
			}

			return _affectedMCRs.Value.ToString();
		}
	}
}
