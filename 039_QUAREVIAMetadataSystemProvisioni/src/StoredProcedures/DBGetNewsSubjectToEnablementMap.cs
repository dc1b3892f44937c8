/*
 * Builds the news subject map from dbo.PRV_GetNewsSubjectToEnablementMap and writes it into an
 * XmlAttribute instead of returning it. getParameters only stores the attribute passed as input,
 * so it must run before checkResult.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBGetNewsSubjectToEnablementMap : DBCursorStoredProcedure
	{
		private XmlAttribute _input;

		protected override string cmdName { get { return "dbo.PRV_GetNewsSubjectToEnablementMap"; } }

		public DBGetNewsSubjectToEnablementMap( IDataAccess dataAccess ) : base( dataAccess )
		{
		}

		protected override SqlParameter[] getParameters( object inputData )
		{
			_input = (XmlAttribute)inputData;
			return new SqlParameter[ 0 ];
		}

		protected override object checkResult( IDataReader reader )
		{
			StringBuilder groupedSubjects = new StringBuilder();
			while ( reader.Read() )
			{
				groupedSubjects.AppendFormat(
					"{0},{1},{2};" ,
					reader[ "SubjectCode" ] ,
					reader[ "NewsEnablement" ] ,
					reader[ "ProviderName" ]
				);
			}

			// Removes the trailing semicolon, so rows S1,E1,P1 and S2,E2,P2 give
			// "S1,E1,P1;S2,E2,P2". With no rows the attribute gets an empty string.
			if ( groupedSubjects.Length > 0 )
			{
				groupedSubjects.Length -= 1;
			}

			_input.Value = groupedSubjects.ToString();

			return null;
		}
	}
}
