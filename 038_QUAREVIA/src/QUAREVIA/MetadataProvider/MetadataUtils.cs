/*
 * Helpers shared by request code: they copy arrays of structures into one unmanaged block and back
 * again, check for a response and turn a missing one into a request error, and build the exception
 * for data that is not yet available.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.MetadataProvider
{
    public static class MetadataUtils
    {
        /// <summary>
        /// unchecked lets this hex value, which is above int.MaxValue, become a negative int as
        /// HRESULTs are.
        /// </summary>
        public const int PENDING_CALL_HRESULT = unchecked((int) 0x8000000A);
        public const int INVALID_INSTRUMENT_ID = -1;

        /// <summary>
        /// Allocates one contiguous block of elementSize times Length bytes and writes element i at
        /// offset i times elementSize; with 12-byte elements, three items fill 36 bytes. The caller
        /// owns the block and must free it, for example with UnpackAndFreeArray.
        /// </summary>
        public static IntPtr PackArray<T>(T[] array)
        {
            array.VerifyNotNull("Input array is null.");

            var elementSize = Marshal.SizeOf(typeof(T));
            var buffer = Marshal.AllocHGlobal(elementSize * array.Length);
            for (var i = 0; i < array.Length; ++i)
            {
                var currentPtr = buffer + i * elementSize;
                Marshal.StructureToPtr(array[i], currentPtr, false);
            }

            return buffer;
        }

        /// <summary>
        /// Copies each element back, destroys its unmanaged substructures, frees the block and sets
        /// the caller's pointer to IntPtr.Zero so it cannot be freed twice. When length is 0 it
        /// returns early and leaves the pointer as it is.
        /// </summary>
        public static T[] UnpackAndFreeArray<T>(ref IntPtr array, int length)
        {
            array.VerifyNotNull("Input array is null.");

            if (length == 0)
                return new T[] { };

            var elementSize = Marshal.SizeOf(typeof(T));
            var convertedArray = new T[length];
            for (var i = 0; i < length; ++i)
            {
                var currentPtr = array + i * elementSize;
                convertedArray[i] = (T) Marshal.PtrToStructure(currentPtr, typeof(T));
                Marshal.DestroyStructure(currentPtr, typeof(T));
            }

            Marshal.FreeHGlobal(array);
            array = IntPtr.Zero;

            return convertedArray;
        }

        /// <summary>
        /// Clears any earlier error first, so a success leaves the request without one. A null
        /// response logs when the description is empty, passes the description to OnError and
        /// returns false.
        /// </summary>
        public static bool CheckRequestSuccess<TRequest, TResponse>(TRequest request, TResponse response,
            string errorDescription) where TRequest : Request where TResponse : class
        {
            request.ResetError();
            if (response != null)
            {
                return true;
            }

            if (string.IsNullOrEmpty(errorDescription))
            {
                Log.Error("Empty error description upon {0}", request);
            }

            request.OnError(errorDescription);
            return false;
        }

        public static COMException GetPendingCallException()
        {
            return new COMException("The data necessary to complete this operation is not yet available.",
                PENDING_CALL_HRESULT);
        }
    }
}
