using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure
{
    internal static class OleDbProviderStructs
    {
        #region Structs

        /*****    DBPROPIDSET structure    *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct tagDBPROPIDSET
        {
            /// <summary>
            /// This is a pointer to the unmanaged array built by ConvertToPtr; ReleasePropertySet
            /// frees it.
            /// </summary>
            public IntPtr rgPropertyIDs;        // Array of property IDs, as specified in Remarks
            public Int32 cPropertyIDs;          // Number of properties in the array
            public Guid guidPropertySet;        // Property set ID (GUID) of the member in rgPropertyIDs

            public tagDBPROPIDSET(IntPtr propertyIds, Int32 propertyQuantity, Guid propertySetId)
            {
                rgPropertyIDs = propertyIds;
                cPropertyIDs = propertyQuantity;
                guidPropertySet = propertySetId;
            }
        }

        /***** DBCOLUMNINFO structure *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public sealed class tagDBCOLUMNINFO
        {
            /// <summary>
            /// The pointer points into the names buffer from GetColumnInfo and is only valid until
            /// that buffer is freed.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public String pwszName;           // Name of the column
            public IntPtr pTypeInfo;          // Column's ITypeInfo representation
            public IntPtr iOrdinal;           // Column position in the the Rowset
            public Int32 dwFlags;             // DBCOLUMNFLAGSENUM bits that indicate special information about the column
            /// <summary>
            /// Used both as cbMaxLen and as the slot width in the row buffer, so it sets the buffer
            /// layout.
            /// </summary>
            public IntPtr ulColumnSize;           // The number of characters or bytes that are used to express the maximum-size
            /// <summary>
            /// A 16-bit DBTYPE; getData chooses how to read each slot by this value.
            /// </summary>
            public Int16 wType;               // The DBTYPEENUM value indicating the data type of the column
            public Byte bPrecision;           // Indicates the number of digits used to express numeric values
            public Byte bScale;               // If wType is set to DBTYPE_NUMERIC or DBTYPE_DBTIMESTAMP, bScale indicates the number of digits in
            public tagDBIDX columnid;         // DBID structure that identifies the column
        }

        /***** DBID structure *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public sealed class tagDBID
        {
            public Guid uGuid;        // Only valid if eKind is DBKIND_GUID_NAME, DBKIND_GUID_PROPID, or DBKIND_GUID. Otherwise, should be GUID_NULL.
            public Int32 eKind;       // One of DBKINDENUM values indicating what kind of identifier is provided for this column
            public IntPtr ulPropid;       // This member is valid only if eKind is DBKIND_PROPID or DBKIND_GUID_PROPID and should be zero,
        }

        /***** DBBINDING structure *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct tagDBBINDING
        {
            /// <summary>
            /// Field order, types and Pack = 8 must match the native DBBINDING. IntPtr fields
            /// change size between 32-bit and 64-bit processes.
            /// </summary>
            public IntPtr iOrdinal;        // Ordinal of the column associated with this binding
            public IntPtr obValue;         // Offset of Value
            public IntPtr obLength;        // Offset of the length value
            public IntPtr obStatus;        // Offset of status value
            public IntPtr pTypeInfo;       // ITypeInfo* for this column - only required for binding UDTs and used to validate that all
            public IntPtr pObject;         // Pointer to DBOBJECT if wType contains DBTYPE_IDISPATCH, etc.
            public IntPtr pBindExt;        // Extended binding info (always NULL)
            public Int32 part;            // Binding parts: Value/Length/Status/Type etc.
            public Int32 memOwner;        // Binding memory management flags
            public Int32 eParamIO;        // Parameter direction (always DBPARAMIO_NOTPARAM)
            /// <summary>
            /// Set from the column size; for strings this limits how many bytes the provider
            /// writes.
            /// </summary>
            public IntPtr cbMaxLen;       // Maximum length of this accessor buffer element
            public Int32 dwFlags;         // Bindings flags (for providers)
            public Int16 wType;           // Type indicator of bound member
            public Byte bPrecision;       // Precision for the data in the buffer (always qero)
            public Byte bScale;           // Scale for the data in the buffer (always qero)
        }

        /***** DBIDX structure *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct tagDBIDX
        {
            public Guid uGuid;
            public Int32 eKind;
            public IntPtr ulPropid;
        }

        /***** DBPARAMS structure *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct tagDBPARAMS
        {
            public IntPtr pData;                // [IN] Pointer to the accessor data.
            public IntPtr cParamSets;           // [IN] Count of parameter sets.
            public IntPtr hAccessor;            // [IN] Handle of the parameter accessor.
        }

        /***** DBPROP structure   *****/
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct tagDBPROP
        {
            /// <summary>
            /// The layout must match native DBPROP, and vValue is marshalled as a VARIANT.
            /// InitializeProperty fills in the status as OK and leaves the column ID empty.
            /// </summary>
            public Int32 dwPropertyID;                              // [IN]     Property ID (DBPROP_*)
            public Int32 dwOptions;                                 // [IN]     Required or optional
            public OleDbProviderEnums.DBPROPSTATUSENUM dwStatus;    // [IN/OUT] DBPROPSTATUS_OK or failure code
            public OleDbProviderStructs.tagDBIDX columnid;          // [IN/OUT] Seed column ID On IN, member of a property set
                                                                    // On OUT, property selected from the pPropSet IN array.
            [MarshalAs(UnmanagedType.Struct)]
            public Object vValue;                                   // [IN/OUT] Property value

        }

        #endregion Structs 
    }
}
