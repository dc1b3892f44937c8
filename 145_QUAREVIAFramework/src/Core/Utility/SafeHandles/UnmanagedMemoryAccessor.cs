using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace QUAREVIA.Framework.Core.Utility.SafeHandles
{
    /// <summary>
    /// A zero-filled block of unmanaged memory, owned by a SafeHandle so that native code can fill
    /// it (the handle keeps it alive during the call) and freed when the handle is released; its
    /// content is read by byte offset.
    /// </summary>
    public sealed class UnmanagedMemoryAccessor : SafeHandleZeroOrMinusOneIsInvalid
    {
        private readonly int _length;

        /// <summary>Allocates <paramref name="length"/> bytes.</summary>
        public UnmanagedMemoryAccessor(int length)
            : base(true)
        {
            QUAREVIAUtils.VerifyArgument(length > 0, "Length must be positive: {0}.", length);
            _length = length;
            SetHandle(Marshal.AllocHGlobal(length));
            for (int offset = 0; offset < length; offset++)
            {
                Marshal.WriteByte(handle, offset, 0);
            }
        }

        /// <summary>The byte at <paramref name="offset"/>.</summary>
        public byte ReadByte(int offset)
        {
            verifyOffset(offset, sizeof(byte));
            return Marshal.ReadByte(handle, offset);
        }

        /// <summary>The 16-bit integer at <paramref name="offset"/>.</summary>
        public short ReadInt16(int offset)
        {
            verifyOffset(offset, sizeof(short));
            return Marshal.ReadInt16(handle, offset);
        }

        /// <summary>The 32-bit integer at <paramref name="offset"/>.</summary>
        public int ReadInt32(int offset)
        {
            verifyOffset(offset, sizeof(int));
            return Marshal.ReadInt32(handle, offset);
        }

        /// <summary>The 64-bit integer at <paramref name="offset"/>.</summary>
        public long ReadInt64(int offset)
        {
            verifyOffset(offset, sizeof(long));
            return Marshal.ReadInt64(handle, offset);
        }

        /// <summary>The unsigned 64-bit integer at <paramref name="offset"/>.</summary>
        public ulong ReadUInt64(int offset)
        {
            return unchecked((ulong)ReadInt64(offset));
        }

        /// <summary>The double at <paramref name="offset"/>.</summary>
        public double ReadDouble(int offset)
        {
            return BitConverter.Int64BitsToDouble(ReadInt64(offset));
        }

        /// <summary>
        /// The OLE DECIMAL at <paramref name="offset"/>: reserved (2 bytes), scale, sign (0x80 when
        /// negative), the high 32 bits and the low 64 bits of the 96-bit value.
        /// </summary>
        public decimal ReadDecimal(int offset)
        {
            verifyOffset(offset, 16);
            byte scale = Marshal.ReadByte(handle, offset + 2);
            bool isNegative = (Marshal.ReadByte(handle, offset + 3) & 0x80) != 0;
            int high = Marshal.ReadInt32(handle, offset + 4);
            int low = Marshal.ReadInt32(handle, offset + 8);
            int middle = Marshal.ReadInt32(handle, offset + 12);
            return new decimal(low, middle, high, isNegative, scale);
        }

        /// <summary>The zero-terminated ANSI string that starts at <paramref name="offset"/>.</summary>
        public string ReadString(int offset)
        {
            verifyOffset(offset, 1);
            return Marshal.PtrToStringAnsi(IntPtr.Add(handle, offset));
        }

        /// <inheritdoc />
        protected override bool ReleaseHandle()
        {
            Marshal.FreeHGlobal(handle);
            return true;
        }

        private void verifyOffset(int offset, int size)
        {
            QUAREVIAUtils.Verify(!IsClosed, "The memory is released.");
            if (offset < 0 || offset + size > _length)
            {
                throw new ArgumentOutOfRangeException("offset", offset, SafeFormatter.SafeFormat("{0} bytes at offset {1} exceed the {2} bytes of the block.", size, offset, _length));
            }
        }
    }
}
