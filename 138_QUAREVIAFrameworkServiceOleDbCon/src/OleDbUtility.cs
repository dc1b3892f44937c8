/*
 * Helpers for the COM and OLE DB interop layer: attaching and detaching sinks on connection
 * points, building and freeing unmanaged property arrays, and copying unmanaged structure arrays
 * into managed ones. It also maps HRESULTs to OleDbRequestResolutionState. InitializePropertySet
 * allocates COM task memory through ConvertToPtr, and the result has to be handed to
 * ReleasePropertySet to free it.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure;
using System.Runtime.InteropServices.ComTypes;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    internal static class OleDbUtility
    {
        /// <summary>
        /// These two codes are counted as success by ConvertToOleDbRequestResolutionState.
        /// </summary>
        private const Int32 CDP_HRESULT_BARS_TRUNCATED = 262669;
        private const Int32 CDP_HRESULT_BARS_EXCEEDED = 262670;
        /// <summary>
        /// The hex literal exceeds Int32.MaxValue, so unchecked is needed to store it as a negative
        /// Int32.
        /// </summary>
        private const Int32 DB_E_CANCELED = unchecked((Int32) 0x80040E4E);

        /// <summary>
        /// Advises a sink to a connection point.
        /// </summary>
        /// <param name="connPointContainer"> A managed object that exposes IConnectionPoint.</param>
        /// <param name="iid">IID of connection point to advise. </param>
        /// <param name="sink"> Sink.</param>
        /// <param name="cookie">Cookie.</param>
        /// <returns> true if advised successfully, false otherwise.</returns>
        public static Boolean AdviseConnectionPoint(Object connPointContainer, Guid iid, Object sink, out Int32 cookie)
        {
            // Set before any early return so the out parameter is 0 on every failure path.
            cookie = 0;
            var cpc = connPointContainer as IConnectionPointContainer;
            if (cpc == null)
                return false;

            IConnectionPoint cp = null;
            try
            {
                // Any exception here or from Advise, such as an unsupported IID, is turned into a
                // false result.
                cpc.FindConnectionPoint(ref iid, out cp);
                if (cp == null)
                    return false;
                cp.Advise(sink, out cookie);
            }
            catch (Exception)
            {
                cookie = 0;
                return false;
            }
            finally
            {
                // Runs on success too, so the connection point reference is dropped once Advise
                // has returned.
                RcwProxy.Release(cp);
            }

            // Reached only after Advise returned without throwing, with the cookie it produced.
            return true;
        }


        /// <summary>
        /// Unadvises a sink from a connection point.
        /// </summary>
        /// <param name="connPointContainer"> A managed object that exposes IConnectionPoint.</param>
        /// <param name="iid">IID of connection point to advise.</param>
        /// <param name="cookie"> A token that represents the connection.</param>
        /// <returns> true if unadvised successfully, false otherwise.</returns>
        public static Boolean UnadviseConnectionPoint(Object connPointContainer, Guid iid, Int32 cookie)
        {
            var cpc = connPointContainer as IConnectionPointContainer;
            if (cpc == null)
                return false;
            IConnectionPoint cp = null;
            try
            {
                cpc.FindConnectionPoint(ref iid, out cp);
                if (cp == null)
                    return false;
                // The cookie must be the one returned by AdviseConnectionPoint for the same
                // container and IID.
                cp.Unadvise(cookie);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                RcwProxy.Release(cp);
            }

            return true;
        }

        /// <summary>
        /// The returned set owns unmanaged memory for the property array. An empty array gives a
        /// zero pointer and a count of 0.
        /// </summary>
        public static OleDbProviderStructs.tagDBPROPIDSET InitializePropertySet(Guid propertySetId,
                                                                                OleDbProviderStructs.tagDBPROP[] properties)
        {
            QUAREVIAUtils.VerifyArgument(propertySetId != Guid.Empty, "Property set id can't be Guid.Empty.");
            QUAREVIAUtils.VerifyArgumentNotNull(properties, "properties");

            var set = new OleDbProviderStructs.tagDBPROPIDSET();
            set.rgPropertyIDs = ConvertToPtr(properties);
            set.guidPropertySet = propertySetId;
            set.cPropertyIDs = properties.Length;
            return set;
        }

        /// <summary>
        /// By ref so the caller's copy is cleared. A repeat call sees a zero pointer and frees
        /// nothing.
        /// </summary>
        public static void ReleasePropertySet(ref OleDbProviderStructs.tagDBPROPIDSET propertySet)
        {
            if (propertySet.rgPropertyIDs != IntPtr.Zero)
                Marshal.FreeCoTaskMem(propertySet.rgPropertyIDs);
            propertySet.rgPropertyIDs = IntPtr.Zero;
            propertySet.cPropertyIDs = 0;
            propertySet.guidPropertySet = Guid.Empty;
        }

        /// <summary>
        /// Builds a property with status OK, options 0 and an all-zero column id; the value is
        /// boxed into vValue.
        /// </summary>
        public static OleDbProviderStructs.tagDBPROP InitializeProperty<T>(Int32 propertyId, T value)
        {
            var property = new OleDbProviderStructs.tagDBPROP();
            property.dwPropertyID = propertyId;
            property.vValue = value;
            property.dwStatus = OleDbProviderEnums.DBPROPSTATUSENUM.DBPROPSTATUS_OK;
            property.dwOptions = 0;
            property.columnid.eKind = 0;
            property.columnid.uGuid = Guid.Empty;
            property.columnid.ulPropid = IntPtr.Zero;
            return property;
        }

        /// <summary>
        /// T is created with new and filled in place by Marshal.PtrToStructure, which needs a
        /// formatted class such as tagDBCOLUMNINFO. The source memory is not freed here.
        /// </summary>
        public static T[] ConvertToArrayOfStructures<T>(IntPtr arrayOfStructures, Int32 itemsCount) where T : new()
        {
            QUAREVIAUtils.VerifyArgument(arrayOfStructures != IntPtr.Zero, "arrayOfStructures can't be IntPtr.Zero");
            QUAREVIAUtils.VerifyArgument(itemsCount >= 0, "itemsCount can't be negative");

            var array = new T[itemsCount];
            IntPtr pointer = arrayOfStructures;
            for (Int32 i = 0; i < itemsCount; i++)
            {
                array[i] = new T();
                Marshal.PtrToStructure(pointer, array[i]);
                // Steps by the marshaled size. With a size of 40, item 1 is read at the base
                // address plus 40.
                pointer = (IntPtr) (pointer.ToInt64() + Marshal.SizeOf(array[i]));
            }
            return array;
        }

        /// <summary>
        /// Allocates size times count bytes of COM task memory and copies each element. Three
        /// 24-byte items land at offsets 0, 24 and 48; the caller frees the block with
        /// Marshal.FreeCoTaskMem.
        /// </summary>
        public static IntPtr ConvertToPtr<T>(T[] arrayOfStructures) where T : struct
        {
            QUAREVIAUtils.VerifyArgumentNotNull(arrayOfStructures, "arrayOfStructures");

            if (arrayOfStructures.Length == 0)
                return IntPtr.Zero;

            Int32 binding1Size = Marshal.SizeOf(typeof (T));
            var unmanagedArrayOfStructures = Marshal.AllocCoTaskMem(binding1Size*arrayOfStructures.Length);
            Int64 address = unmanagedArrayOfStructures.ToInt64();
            for (Int32 index = 0; index < arrayOfStructures.Length; index++)
            {
                var pAddress = new IntPtr(address);
                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // structure to free.
                Marshal.StructureToPtr(arrayOfStructures[index], pAddress, false);
                address += binding1Size;
            }
            return unmanagedArrayOfStructures;
        }

        /// <summary>
        /// Truncated and exceeded results count as success, and any code not listed falls through
        /// to Fail.
        /// </summary>
        public static OleDbRequestResolutionState ConvertToOleDbRequestResolutionState(Int32 hrStatus)
        {
            switch (hrStatus)
            {
                case (Int32) OleDbProviderEnums.OleDbHResult.S_OK:
                case CDP_HRESULT_BARS_TRUNCATED:
                case CDP_HRESULT_BARS_EXCEEDED:
                    return OleDbRequestResolutionState.Success;
                case DB_E_CANCELED:
                    return OleDbRequestResolutionState.Cancelled;
                case (Int32) OleDbProviderEnums.OleDbHResult.E_OUTOFMEMORY:
                    return OleDbRequestResolutionState.OutOfMemory;
                case (Int32) OleDbProviderEnums.OleDbHResult.E_FAIL:
                    return OleDbRequestResolutionState.Fail;
                default:
                    return OleDbRequestResolutionState.Fail;
            }
        }
    }
}
