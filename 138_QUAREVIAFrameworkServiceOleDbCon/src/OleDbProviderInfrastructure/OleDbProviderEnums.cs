using System;

namespace QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure
{
    /// <summary>
    /// The OLE DB enumerations and result codes the consumer uses, with the values of the native OLE DB headers
    /// (oledb.h, oledberr.h). Declared beside <see cref="OleDbProviderInterfaces"/> and <see cref="OleDbProviderStructs"/>.
    /// </summary>
    internal static class OleDbProviderEnums
    {
        #region Enums

        /// <summary>
        /// HRESULTs returned by the OLE DB interfaces (declared with PreserveSig).
        /// </summary>
        public enum OleDbHResult : int
        {
            S_OK = 0,
            DB_S_ENDOFROWSET = 0x00040EC6,
            DB_S_UNWANTEDOPERATION = 0x00040ECC,
            DB_S_ASYNCHRONOUS = 0x00040ED0,
            E_FAIL = unchecked((int)0x80004005),
            E_OUTOFMEMORY = unchecked((int)0x8007000E)
        }

        /***** DBTYPEENUM: data types of columns and bindings *****/
        public enum DBTYPEENUM : short
        {
            DBTYPE_I2 = 2,
            DBTYPE_I4 = 3,
            DBTYPE_R8 = 5,
            DBTYPE_DATE = 7,
            DBTYPE_BOOL = 11,
            DBTYPE_DECIMAL = 14,
            DBTYPE_I1 = 16,
            DBTYPE_I8 = 20,
            DBTYPE_UI8 = 21,
            DBTYPE_STR = 129
        }

        /***** DBACCESSORFLAGS *****/
        public enum DBACCESSOREnum : int
        {
            DBACCESSOR_ROWDATA = 0x2
        }

        /***** DBPART: parts of a binding *****/
        public enum DBPART : int
        {
            DBPART_VALUE = 0x1
        }

        /***** DBMEMOWNER: who owns the memory of a bound value *****/
        public enum DBMEMOWNER : int
        {
            DBMEMOWNER_CLIENTOWNED = 0
        }

        /***** DBPARAMIO: direction of a parameter binding *****/
        public enum DBPARAMIO : int
        {
            DBPARAMIO_NOTPARAM = 0
        }

        /***** DBPROPSTATUS: status of a property in a property set *****/
        public enum DBPROPSTATUSENUM : int
        {
            DBPROPSTATUS_OK = 0
        }

        /***** DBREASON: reasons of rowset notifications *****/
        public enum DBREASONENUM : int
        {
            DBREASON_ROW_DELETE = 6,
            DBREASON_ROW_INSERT = 8,
            DBREASON_ROW_UPDATE = 13
        }

        #endregion Enums
    }
}
