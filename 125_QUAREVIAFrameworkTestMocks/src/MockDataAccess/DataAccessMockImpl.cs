/*
 * Stands in for the stored-procedure data access layer in unit tests. Tests queue readers and
 * output-parameter values with SetNextResult, register expected calls with AddExpectedCall, run
 * the code under test, then call Verify. Each ExecuteReader, ExecuteScalar or ExecuteNonQuery call
 * is recorded and takes the oldest queued result, copying any matching output values into the
 * caller's parameters. Readers are built from named column schemas loaded from validated XML,
 * either from a compact "name=value" string or from a named dataset in a loaded XML document.
 * Schemas must be loaded before any reader is built from them, and datasets must be loaded before
 * GetReaderFromXml.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using NUnit.Framework;

namespace QUAREVIA.Framework.Test.Mocks.MockDataAccess
{
    /// <summary>
    /// Mock data access that records stored procedure calls and returns prepared results.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DataAccessMockImpl : IDataAccess
    {
        #region Fields

        /// <summary>
        /// Token that parseValue turns into DBNull.Value in both string data and XML attribute
        /// values, so a test can put a null into a field that has a default.
        /// </summary>
        public const string NULL_STRING = "[null]";

        /// <summary>
        /// Read once from embedded XSD resources in the constructor; LoadSchemas input is validated
        /// against the first and LoadDataSets input against the second.
        /// </summary>
        private readonly XmlSchema _schemaFileValidationSchema;
        private readonly XmlSchema _datasetsValidationSchema;
        /// <summary>
        /// Queue of prepared results consumed from the front by getNextResult, so results are
        /// handed out in the order SetNextResult was called.
        /// </summary>
        private readonly IList<Result> _results = new List<Result>();

        /// <summary>
        /// Calls registered by AddExpectedCall; Verify compares them by position with _actual.
        /// </summary>
        private readonly IList<Expectation> _expectations =
            new List<Expectation>();

        /// <summary>
        /// Executed calls in order, except ExecuteReader calls that throw because ThrowException is
        /// set, which are never recorded.
        /// </summary>
        private readonly IList<Expectation> _actual = new List<Expectation>();

        /// <summary>
        /// Column schemas keyed by schema name; loading a second schema with an existing name makes
        /// Dictionary.Add throw.
        /// </summary>
        private readonly IDictionary<string, Schema> _schemas =
            new Dictionary<string, Schema>();

        /// <summary>
        /// Assemblies whose schema resources have been read, so LoadSchemas(Assembly) reads each
        /// assembly once.
        /// </summary>
        private readonly IList<Assembly> _assembliesSchemasLoaded =
            new List<Assembly>();

        private bool _throwException;
        /// <summary>
        /// Starts with no root element, so GetReaderFromXml needs LoadDataSets to have run first.
        /// </summary>
        private XmlDocument _dataSets = new XmlDocument();

        #endregion

        #region DataAccessMockImpl Members

        public DataAccessMockImpl()
        {
            // GetManifestResourceStream(Type, string) scopes the resource name by the type's
            // namespace, so the XSD files must be embedded under this class's namespace;
            // XmlSchema.Read with a null handler throws on schema errors.
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(GetType(), "Schemas.xsd"))
            {
                _schemaFileValidationSchema = XmlSchema.Read(stream, null);
            }
            
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(GetType(), "DataSets.xsd"))
            {
                _datasetsValidationSchema = XmlSchema.Read(stream, null);
            }
        }

        public void LoadSchemas(Assembly assembly)
        {
            if (_assembliesSchemasLoaded.Contains(assembly))
            {
                return;
            }

            // Only resource names ending in "sch.xml" are read; for example "A.Orders.sch.xml" is
            // loaded and "A.Orders.xml" is skipped.
            foreach (String s in assembly.GetManifestResourceNames())
            {
                if (s.EndsWith("sch.xml"))
                {
                    using (Stream stream = assembly.GetManifestResourceStream(s))
                    {
                        LoadSchemas(stream);
                    }
                }
            }

            // Recorded only after every schema resource in the assembly has loaded.
            _assembliesSchemasLoaded.Add(assembly);
        }

        public void LoadSchemas(Stream stream)
        {
            XmlDocument doc;
            XmlNamespaceManager nsmgr;
            try
            {
                // Parse and validation errors are wrapped in one ApplicationException so callers
                // see a single exception type whatever went wrong.
                doc = readAndValidate(stream, _schemaFileValidationSchema);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to load schemas", ex);
            }

            nsmgr = new XmlNamespaceManager(doc.NameTable);
            // Binds the prefix "s" to the root element's own namespace, so the XPath queries match
            // whatever namespace the validated file declares.
            nsmgr.AddNamespace("s", doc.DocumentElement.NamespaceURI);
                
            foreach (XmlElement schemaNode in doc.SelectNodes("/s:schemas/s:schema", nsmgr)) 
            {
                loadSchema(schemaNode, nsmgr);        
            }
        }

        public void SetNextResult(IDataReader reader, IDictionary<string, object> outParamValues)
        {
            // A null dictionary is replaced with an empty one so getNextResult can look up
            // parameter names without a null check.
            _results.Add(new Result(reader, outParamValues ?? new Dictionary<string, object>()));
        }

        public void SetNextResult(object returnValue, IDictionary<string, object> outParamValues)
        {
            // Wraps the value in a one-row, one-column reader, the shape ExecuteScalar and
            // ExecuteNonQuery read back from column 0; for ExecuteNonQuery the value must be an
            // int.
            var reader = new DataReader();
            reader.AddRow(new [] { returnValue });
            SetNextResult(reader, outParamValues);
        }

        public DataReader GetEmptyReader(string schemaName)
        {
            // Columns carry the schema's field names in dictionary order and the reader has no
            // rows.
            var reader = new DataReader();
            var schema = getSchema(schemaName);
            initColumnNames(reader, schema);
            return reader;
        }

        /// <summary>
        /// Rows are separated by ';' and fields within a row by ',', each written as name=value;
        /// fields not named take the schema default or DBNull. For example "Id=1,Name=a;Id=2" gives
        /// two rows, the second with Name at its default.
        /// </summary>
        public DataReader GetReaderFromString(string schemaName, string dataString)
        {
            var reader = GetEmptyReader(schemaName);
            var schema = getSchema(schemaName);

            // A null or empty string yields one row of defaults rather than an empty reader;
            // GetEmptyReader gives no rows.
            if (String.IsNullOrEmpty(dataString))
            {
                reader.AddRow(initRowValues(schema.Fields.Values));
                return reader;
            }

            // Only the whole string is trimmed here; each name and value is trimmed separately
            // below.
            var fieldValuePairs = dataString.Trim().Split(';');
            for (var n = 0; n < fieldValuePairs.Length; n++)
            {
                var fieldValuePair = fieldValuePairs[n];
                // A trailing ';' leaves an empty last segment that is skipped, so "Id=1;" gives
                // one row, while an empty segment elsewhere, as in "Id=1;;Id=2", still adds a row
                // of defaults.
                if (n == fieldValuePairs.Length - 1 && fieldValuePair == String.Empty)
                {
                    break;
                }

                var values = initRowValues(schema.Fields.Values);
                if (fieldValuePair.Trim().Length > 0)
                {
                    foreach (var pair in fieldValuePair.Split(','))
                    {
                        // A pair without '=' or with more than one '=' is rejected; a comma inside
                        // a value splits the pair first, so "Name=a,b" fails too.
                        var fields = pair.Split('=');
                        if (fields.Length != 2)
                        {
                            throw new ApplicationException(
                                "Field value pairs should be separated by comma.");
                        }
                        var fieldName = fields[0].Trim();
                        var unparsedValue = fields[1].Trim();
                        if (!schema.Fields.ContainsKey(fieldName))
                        {
                            throw new ApplicationException(
                                String.Format(
                                    "Unknown field '{0}' in schema '{1}'",
                                    fieldName, schemaName));
                        }
                        // The ordinal comes from the reader so the value replaces the default that
                        // initRowValues put at the same position.
                        values[reader.GetOrdinal(fieldName)] =
                            parseValue(schema.Fields[fieldName].FieldType,
                                       unparsedValue);
                    }
                }

                reader.AddRow(values);
            }

            return reader;
        }

        /// <summary>
        /// Finds the dataset element by its name attribute, then uses its schema attribute to
        /// choose the column schema and parses each record into a row.
        /// </summary>
        public DataReader GetReaderFromXml(string dataSetName)
        {
            var nsmgr = new XmlNamespaceManager(_dataSets.NameTable);
            nsmgr.AddNamespace("d", _dataSets.DocumentElement.NamespaceURI);
            // The dataset name is placed between double quotes inside the XPath predicate.
            var xpath = String.Format("/d:datasets/d:dataset[@name=\"{0}\"]",
                                      dataSetName);
            var dataSet =
                (XmlElement) _dataSets.SelectSingleNode(xpath, nsmgr);
            if (dataSet == null)
            {
                throw new ApplicationException(
                    String.Format("Dataset '{0}' was not found.", dataSetName));
            }

            var reader = new DataReader();
            var schema = getSchema(dataSet.GetAttribute("schema"));

            initColumnNames(reader, schema);
            initRows(dataSet, dataSetName, nsmgr, reader, schema);
            return reader;
        }

        /// <summary>
        /// Expectations are checked in the order they are added, and only the parameters given here
        /// are compared; any other parameters on the actual call are ignored.
        /// </summary>
        public void AddExpectedCall(string spName, params IDataParameter[] prms)
        {
            _expectations.Add(new Expectation(spName, prms));
        }

        /// <summary>
        /// Gets or sets a value indicating whether the stored procedure readers
        /// throw a DataException.
        /// </summary>
        /// <value><c>true</c> if [throw exception]; otherwise, <c>false</c>.</value>
        public bool ThrowException
        {
            // Read only by the two stored-procedure ExecuteReader overloads; ExecuteScalar and
            // ExecuteNonQuery run normally whatever its value.
            get
            {
                return _throwException;
            }
            set
            {
                _throwException = value;
            }
        }

        #endregion
        
        #region DataAccessMockImpl Members
        
        /// <summary>
        /// Fixed string for code that reads the property; nothing here opens a connection, and
        /// CreateConnection returns null.
        /// </summary>
        public string ConnectionString { get { return "Network Library=DBMSSOCN;" +
                                                      "Data Source=test;Initial Catalog=test;" +
                                                      "User ID=test;Password=test"; } }

        public IDataReader ExecuteReader(string spName, DbParameter[] arParms = null, int? commandTimeOut = null)
        {
            // The check runs before the call is recorded, so a throwing call is absent from
            // _actual and does not consume a queued result.
            if (_throwException)
            {
                throw new DataException(
                    string.Format(
                        "Error occurred while executing the specified stored procedure {0}",
                        spName)
                  );
            } 
            // The recorded array holds the caller's parameter objects, and getNextResult writes
            // output values into those same objects, so Verify sees the values after any output
            // overwrite.
            _actual.Add(new Expectation(spName, arParms));

            // Each parameter is cast to SqlParameter, so another DbParameter type throws
            // InvalidCastException; the result is null when nothing is queued.
            return getNextResult(arParms == null
                                     ? new SqlParameter[0]
                                     : Array.ConvertAll(arParms, parameter => ((SqlParameter) parameter)));
        }

        public IDataReader ExecuteReader(string spName)
        {
            if (_throwException)
            {
                throw new DataException(
                    string.Format(
                        "Error occurred while executing the specified stored procedure {0}",
                        spName)
                  );
            } 
            // Recorded with an empty parameter array, so any parameters expected for this call are
            // reported as not passed.
            _actual.Add(new Expectation(spName,
                                        new IDataParameter[0]));

            return getNextResult(new SqlParameter[0]);
        }

        public IDataReader ExecuteReader(CommandType type, string sqlText, DbParameter[] parameterValues, int? commandTimeout = null)
        {
            throw new NotImplementedException();
        }

        public object ExecuteScalar(string spName, DbParameter[] parameterValues)
        {
            // Recorded with the parameters passed, so Verify can check them.
            _actual.Add(new Expectation(spName,
                                        parameterValues ?? new IDataParameter[0]));

            IDataReader reader = getNextResult(parameterValues == null
                                     ? new SqlParameter[0]
                                     : Array.ConvertAll(parameterValues,
                                         parameter =>
                                         ((SqlParameter) parameter)));
            // Takes the first column of the first row, the shape SetNextResult(object, ...)
            // builds.
            reader.Read();
            return reader[0];
        }

        public int ExecuteNonQuery(string spName, DbParameter[] parameterValues)
        {
            _actual.Add(new Expectation(spName, parameterValues));

            IDataReader reader = getNextResult(parameterValues == null
                                                   ? new SqlParameter[0]
                                                   : Array.ConvertAll(parameterValues,
                                                                      parameter => ((SqlParameter) parameter)));

            // Null means no result was queued for this call.
            if (reader == null)
            {
                throw new ApplicationException("Next result was not specified.");
            } 
            if (reader.Read())
            {
                // The first column of the first row must be an int and is returned as the
                // affected-row count; for example SetNextResult(3, null) makes this call return 3.
                return reader.GetInt32(0);
            } 
            throw new ApplicationException("No data was set up.");
        }

        public IDbConnection CreateConnection()
        {
            return null;
        }

        public void ExecuteBulkCopy(DataTable dataTable, string destinationTableName, int timeout = 0)
        {
        }

        public Boolean IsDBConnected() { return true; }

        /// <summary>
        /// Replaces the whole dataset document, so datasets from an earlier call are no longer
        /// available.
        /// </summary>
        public void LoadDataSets(Stream stream)
        {
            try
            {
                _dataSets = readAndValidate(stream, _datasetsValidationSchema);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Invalid xml data.", ex);
            }
        }

        /// <summary>
        /// Resets queued results and both call lists; loaded schemas, loaded datasets and
        /// ThrowException keep their values.
        /// </summary>
        public void Clear()
        {
            _results.Clear();
            _expectations.Clear();
            _actual.Clear();
        }
    
        /// <summary>
        /// The i-th expected call must match the i-th recorded call by name and parameters;
        /// recorded calls beyond the expected count are not compared. Each Assert failure throws,
        /// so checking stops at the first mismatch.
        /// </summary>
        public void Verify()
        {
            for (var i = 0; i < _expectations.Count; i++)
            {
                // Fewer recorded calls than expected fails on the first expected call with no
                // counterpart.
                if (i >= _actual.Count)
                {
                    Assert.Fail("Stored proc {0} was not called.", _expectations[i].SpName);
                }

                Assert.AreEqual(_expectations[i].SpName, _actual[i].SpName, "Unexpected stored proc was called.");
                verifyParams(_expectations[i].SpName, _expectations[i].Parameters, _actual[i].Parameters);
            }
        }

        #endregion

        #region Helper Functions
        

        /// <summary>
        /// Values are parsed with XmlConvert, which reads XML Schema lexical forms regardless of
        /// culture, so Bool takes "true", "false", "1" or "0" and Decimal takes "12.5" with a dot.
        /// </summary>
        private static object parseValue(FieldType type, string unparsedValue)
        {
          if (unparsedValue == NULL_STRING)
            return DBNull.Value;
          switch (type)
          {
            case FieldType.String:
              return unparsedValue;
            case FieldType.Byte:
              return XmlConvert.ToByte(unparsedValue);
            case FieldType.Int:
              return XmlConvert.ToInt32(unparsedValue);
            case FieldType.Decimal:
              return XmlConvert.ToDecimal(unparsedValue);
            case FieldType.Bool:
              return XmlConvert.ToBoolean(unparsedValue);
              case FieldType.Short:
              return XmlConvert.ToInt16(unparsedValue);
            case FieldType.DateTime:
              // Any offset in the text is applied and the result has DateTimeKind.Utc.
              return XmlConvert.ToDateTime(unparsedValue,
                                           XmlDateTimeSerializationMode.Utc);
            case FieldType.ByteArray:
              // The literal "null" gives a null reference rather than DBNull; "[null]" was handled
              // above and gives DBNull.Value.
              return unparsedValue == "null" ? null : convertHexStringToByteArray(unparsedValue);
            default:
              throw new ApplicationException(
                              String.Format("Unhandled type '{0}'.", type));
          }
        }
        
        // converts hex string to byte array
        private static byte[] convertHexStringToByteArray(string str)
        {
          // Each byte takes two hex digits, so the length must be even; an empty string gives an
          // empty array.
          QUAREVIAUtils.Verify((str.Length % 2) == 0,
            "The binary key cannot have an odd number of digits: {0}", str);
          
          int nBytes = str.Length / 2;
          byte[] key = new byte[nBytes];

          for (int i = 0; i < nBytes; i++)
          {
            string s = str.Substring(i * 2, 2);
            // For example "0AFF" becomes bytes 0x0A and 0xFF; NumberStyles.HexNumber accepts
            // either letter case, and a non-hex pair makes byte.Parse throw FormatException.
            key[i] = byte.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
          }
       
          return key;
        }
        
        /// <summary>
        /// Names follow the iteration order of schema.Fields.Values, the same order initRowValues
        /// uses, so default values line up with their columns.
        /// </summary>
        private static void initColumnNames(DataReader reader, Schema schema)
        {
            var names = new string[schema.Fields.Count];
            var index = 0;
            foreach (var field in schema.Fields.Values)
            {
                names[index++] = field.Name;
            }

            reader.SetColumnNames(names);
        }

        /// <summary>
        /// Takes the oldest queued result, writes each value whose key equals a parameter's name
        /// into that parameter, then removes the result; keys must therefore match the names
        /// exactly, including any '@' prefix. Returns null when nothing is queued.
        /// </summary>
        private IDataReader getNextResult(SqlParameter[] prms)
        {
            if (_results.Count > 0)
            {
              var result = _results[0];
              for (int i = 0; i < prms.Length; i++)
              {
                if (result.ParamValues.ContainsKey(prms[i].ParameterName))
                {
                  prms[i].Value = result.ParamValues[prms[i].ParameterName];
                }
              }
              _results.RemoveAt(0);
              return result.Reader;
            }
            return null;
        }

        /// <summary>
        /// Every expected parameter must appear among the actual ones with the same case-sensitive
        /// name and an equal value; the first actual parameter with that name is used and extra
        /// actual parameters are ignored.
        /// </summary>
        private static void verifyParams(string spName, IDataParameter[] expected, IDataParameter[] actual)
        {
            for (var i = 0; i < expected.Length; i++)
            {
                var found = false;
                for (var j = 0; j < actual.Length; j++)
                {
                    if (actual[j].ParameterName == expected[i].ParameterName)
                    {
                        Assert.AreEqual(expected[i].Value, actual[j].Value,
                                        "Parameter '{0}' had wrong value in call to '{1}'", expected[i].ParameterName,
                                        spName);

                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    Assert.Fail("Parameter '{0}' was not passed to sproc '{1}'",
                        expected[i].ParameterName, spName);
                }
            }
        }

        /// <summary>
        /// Each record element becomes one row; each attribute names a field by its local name, and
        /// fields with no attribute keep their default.
        /// </summary>
        private static void initRows(XmlElement dataset, string dataSetName, XmlNamespaceManager nsmgr, DataReader reader, Schema schema)
        {
            foreach (XmlElement recordTag in dataset.SelectNodes("d:record", nsmgr))
            {
                var values = initRowValues(schema.Fields.Values);
                foreach (XmlAttribute attr in recordTag.Attributes)
                {
                    var fieldName = attr.LocalName;
                    if (!schema.Fields.ContainsKey(fieldName))
                    {
                        throw new ApplicationException(
                            String.Format(
                                "Unknown field '{0}' in data set '{1}'",
                                fieldName, dataSetName));
                    }

                    values[reader.GetOrdinal(fieldName)] = parseValue(schema.Fields[fieldName].FieldType, attr.InnerText);
                }

                reader.AddRow(values);
            }
        }

        /// <summary>
        /// A field without a default gets DBNull.Value, so unset columns read as database nulls.
        /// </summary>
        private static object[] initRowValues(ICollection<Field> fields)
        {
            var values = new object[fields.Count];
            var index = 0;
            foreach (var field in fields)
            {
                values[index++] = field.DefaultValue != null
                                      ? field.DefaultValue
                                      : DBNull.Value;
            }
            return values;
        }

        private static FieldType parseFieldType(string s)
        {
            // Matching ignores case, so "int", "Int" and "INT" all map to FieldType.Int.
            return (FieldType)Enum.Parse(typeof(FieldType), s, true);
        }

        /// <summary>
        /// GetAttribute returns an empty string for a missing default, which means no default;
        /// otherwise the default is parsed with the field's type while the schema loads, so a bad
        /// default fails here. A repeated field name in one schema makes Dictionary.Add throw.
        /// </summary>
        private void loadSchema(XmlElement schemaNode, XmlNamespaceManager nsmgr)
        {
            var name = schemaNode.GetAttribute("name");
            IDictionary<String, Field> fields = new Dictionary<String, Field>();
            foreach (XmlElement fieldNode in schemaNode.SelectNodes("s:field", nsmgr))
            {
                var fieldName = fieldNode.GetAttribute("name");
                var fieldType = parseFieldType(fieldNode.GetAttribute("type"));
                var defaultValue = fieldNode.GetAttribute("default");
                fields.Add(
                    fieldName,
                    new Field(fieldName, fieldType,
                              defaultValue == String.Empty ? null : parseValue(fieldType, defaultValue)));
            }

            _schemas.Add(name, new Schema(name, fields));
        }

        /// <summary>
        /// Validation happens while the document loads; with no ValidationEventHandler set, the
        /// first validation error is thrown as XmlSchemaValidationException.
        /// </summary>
        private static XmlDocument readAndValidate(Stream stream, XmlSchema schema)
        {
            var settings = new XmlReaderSettings();
            settings.Schemas.Add(schema);
            settings.ValidationType = ValidationType.Schema;

            var doc = new XmlDocument();
            using (var reader = XmlReader.Create(stream, settings))
            {
                doc.Load(reader);
            }

            return doc;
        }

        /// <summary>
        /// Unknown names throw, so a schema must be loaded before any reader is built from it.
        /// </summary>
        private Schema getSchema(string schemaName)
        {
            if (!_schemas.ContainsKey(schemaName))
            {
                throw new ApplicationException(
                    String.Format("Schema '{0}' was not found.", schemaName));
            }

            return _schemas[schemaName];
        }

        /// <summary>
        /// Matched case-insensitively by parseFieldType; each member has its own branch in
        /// parseValue.
        /// </summary>
        private enum FieldType
        {
            // ReSharper disable UnusedMember.Local
            String,
            Byte,
            Int,
            Decimal,
            Bool,
            Short,
            DateTime,
            ByteArray
            // ReSharper restore UnusedMember.Local
        }
        
        /// <summary>
        /// The iteration order of Fields is the column order of every reader built from this
        /// schema.
        /// </summary>
        private class Schema
        {
            public readonly string Name;

            public readonly IDictionary<String, Field> Fields;

            public Schema(string name, IDictionary<String, Field> fields)
            {
                Name = name;
                Fields = fields;
            }
        }

        private class Field
        {
            public readonly string Name;

            public readonly FieldType FieldType;

            public readonly object DefaultValue;

            public Field(string name, FieldType fieldType, object defaultValue)
            {
                Name = name;
                FieldType = fieldType;
                DefaultValue = defaultValue;
            }
        }

        /// <summary>
        /// One queued response: the reader to return and output parameter values keyed by parameter
        /// name.
        /// </summary>
        private class Result
        {
            public Result(IDataReader reader, IDictionary<string, object> paramValues)
            {
                _reader = reader;
                _paramValues = paramValues;
            }
            private readonly IDataReader _reader;

            public IDataReader Reader { get { return _reader; } }

            private readonly IDictionary<string, object> _paramValues;

            public IDictionary<string, object> ParamValues { get { return _paramValues; } }
        }

        /// <summary>
        /// Used for both expected and recorded calls, which Verify compares by SpName and
        /// Parameters.
        /// </summary>
        private class Expectation
        {
            public Expectation(string spName, IDataParameter[] parameters)
            {
                _spName = spName;
                _parameters = parameters;
            }
            private readonly string _spName;

            public string SpName { get { return _spName; } }

            private readonly IDataParameter[] _parameters;

            public IDataParameter[] Parameters { get { return _parameters; } }
        }
        #endregion
    }
}
