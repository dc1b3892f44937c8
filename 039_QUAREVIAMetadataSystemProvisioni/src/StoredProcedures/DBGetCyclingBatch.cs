/*
 * Fetches the next batch of objects to cycle for one system through a stored procedure. It returns
 * them as CyclingObject items, together with the procedure's last cycled number and object type.
 * Execute builds two inputs and two Int output parameters and reads the rows with checkResults
 * inside a using block. It reads the outputs only after the reader is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBGetCyclingBatch : DBStoredProcedure
    {
        private const string SP_NAME = "dbo.TPM_GetCyclingBatch";

        public class Input
        {
            public int QpSystemKey;
            public int BatchSize;
            public int LastCycledNumber;
            public int LastCycledObjectTypeCd;

            public Input(int qpSystemKey, int batchSize)
            {
                QpSystemKey = qpSystemKey;
                BatchSize = batchSize;
                LastCycledNumber = -1;
                LastCycledObjectTypeCd = -1;
            }
        }

        public DBGetCyclingBatch(IDataAccess dataAccess) : base(dataAccess)
        {
            
        }

        public List<CyclingObject> Execute(object inputData, out int lastCycledNumber, out ObjectType lastCycledObjectType)
        {
            base.Run(inputData);
            Input input = (Input)inputData;
	        SqlParameter pQpSystemKey = new SqlParameter("@QpSystemKey", input.QpSystemKey);
	        SqlParameter pBatchSize = new SqlParameter("@BatchSize", input.BatchSize);
	        // Starts as DBNull with an explicit Int type and Output direction, so the procedure
	        // supplies the value.
	        SqlParameter pLastCycledNumber = new SqlParameter("@LastCycledNumber", DBNull.Value); 
	                        pLastCycledNumber.SqlDbType = SqlDbType.Int;
	                        pLastCycledNumber.Direction = ParameterDirection.Output;
	        SqlParameter pLastCycledObjectTypeCd = new SqlParameter("@LastCycledObjectTypeCd", DBNull.Value); 
							pLastCycledObjectTypeCd.SqlDbType = SqlDbType.Int;
							pLastCycledObjectTypeCd.Direction = ParameterDirection.Output;
            SqlParameter[] parameters = new[] {pQpSystemKey, pBatchSize, pLastCycledNumber, pLastCycledObjectTypeCd};
	        List<CyclingObject> result;
	        using (IDataReader reader = DataAccess.ExecuteReader(SP_NAME, parameters))
	        {
		        result = checkResults(reader);
	        }
            // SqlClient fills output parameters only once the reader is closed, which is why these
            // reads come after the using block. A DBNull output makes the int cast throw.
            lastCycledNumber = (int)pLastCycledNumber.Value;
            // The code is turned into text and parsed, so a numeric value maps to the ObjectType
            // member with that value.
            lastCycledObjectType = (ObjectType)Enum.Parse(typeof(ObjectType), pLastCycledObjectTypeCd.Value.ToString());
				
	        return result;
        }

        /// <summary>
        /// Column 0 must hold an int and column 1 a byte, because unboxing needs the exact type; a
        /// row (42, 3) becomes CyclingObject(42, (ObjectType)3). An empty result gives an empty
        /// list, and any read or parse error is wrapped with the procedure name.
        /// </summary>
        protected List<CyclingObject> checkResults(IDataReader reader)
        {
	        List<CyclingObject> result = new List<CyclingObject>();

		    try
		    {
			    while(reader.Read())
			    {
				    Int32 key = (Int32)reader[0];
				    byte ObjectTypeCode = (byte)reader[1];
				    ObjectType objectType = (ObjectType) Enum.Parse(typeof (ObjectType),ObjectTypeCode.ToString());
				    CyclingObject cyclingObject = new CyclingObject(key, objectType);
				    result.Add(cyclingObject);
			    }

			    return result;
		    }
		    catch(Exception ex)
		    {
			    throw new Exception(string.Format("Error while loading output values as ints from sp {0}", SP_NAME), ex);
		    }
        }
    }
}
