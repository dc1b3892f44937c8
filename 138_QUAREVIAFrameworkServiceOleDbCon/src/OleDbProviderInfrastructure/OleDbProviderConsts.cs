/*
 * Holds the numeric OLE DB property IDs, asynchronous phase codes, property-set GUIDs and null
 * chapter handle that the consumer code passes to or compares with provider calls.
 */
using System;

namespace QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure
{
    internal static class OleDbProviderConsts
    {
        #region Rowset properties

        /// <summary>
        /// A flag bit, so it is meant to be combined with other bits of the same property value.
        /// </summary>
        public const Int32 DBPROPVAL_ASYNCH_BACKGROUNDPOPULATION = 0x08;

        #endregion

        #region Initialization and authorization properties (DBPROPSET_DBINIT)

        /// <summary>
        /// These IDs are defined within the DBINIT property set, so they go together with
        /// DBPROPSET_DBINIT in one property set.
        /// </summary>
        public const Int32 DBPROP_AUTH_PASSWORD = 0x09;
        public const Int32 DBPROP_AUTH_USERID = 0x0c;
        public const Int32 DBPROP_INIT_DATASOURCE = 0x3b;
        public const Int32 DBPROP_INIT_PROVIDERSTRING = 0xa0;

        #endregion

        #region Asynchronous phases

        /// <summary>
        /// Phases an asynchronous operation reports through IDBAsynchStatus.GetStatus and
        /// IDBAsynchNotify.OnProgress (DBASYNCHPHASE_COMPLETE and DBASYNCHPHASE_CANCELED).
        /// </summary>
        public const UInt32 DB_ASYNCHPHASE_COMPLETE = 2;
        public const UInt32 DB_ASYNCHPHASE_ABORT = 3;

        #endregion

        #region Property GUIDs

        /// <summary>
        /// Guid has no constant form in C#, so the set identifiers are static readonly fields.
        /// </summary>
        public static readonly Guid DBPROPSET_DBINIT = new Guid(0xc8b522bcU, 0x5cf3, 0x11ce, 0xad, 0xe5, 0x00, 0xaa, 0x00,
                                                                0x44, 0x77, 0x3d);
        public static readonly Guid DBPROPSET_ROWSET = new Guid(0xc8b522beU, 0x5cf3, 0x11ce, 0xad, 0xe5, 0x00, 0xaa, 0x00,
                                                                0x44, 0x77, 0x3d);
        
        public static readonly Guid DBGUID_DEFAULT = new Guid(0xc8b521fbU, 0x5cf3, 0x11ce, 0xad, 0xe5, 0x00, 0xaa, 0x00,
                                                              0x44, 0x77, 0x3d);

        #endregion

        #region Constants

        /// <summary>
        /// A null chapter is the zero handle; IntPtr cannot be const here, hence readonly.
        /// </summary>
        public static readonly IntPtr DB_NULL_HCHAPTER = IntPtr.Zero;

        #endregion
    }
}
