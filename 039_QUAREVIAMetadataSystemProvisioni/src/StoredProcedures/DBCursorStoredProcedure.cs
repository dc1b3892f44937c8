/*
 * Base for stored procedures whose result is a row set. Run asks the subclass for the command name
 * and parameters, then runs the reader through the injected data access. It hands the open reader
 * to checkResult and stores whatever that returns with SetResult.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  public abstract class DBCursorStoredProcedure : DBStoredProcedure
  {
    protected abstract string cmdName { get; }

    public DBCursorStoredProcedure(IDataAccess dataAccess)
      : base(dataAccess)
    {
    }

    public override void Run(object inputData)
    {
      IDataAccess dataAccess = this.DataAccess;
      string cmdName = this.cmdName;
      DbParameter[] parameters = this.getParameters(inputData);
      // The using block disposes the reader as soon as checkResult returns, so subclasses must
      // read everything they need inside checkResult and must not keep the reader.
      using (IDataReader reader = dataAccess.ExecuteReader(cmdName, parameters))
        this.SetResult(this.checkResult(reader));
    }

    protected abstract object checkResult(IDataReader reader);

    protected abstract SqlParameter[] getParameters(object inputData);
  }
}
