using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Wraps the C runtime _controlfp, which reads and writes the floating-point control word of
    /// the calling thread.
    /// </summary>
    static class FloatPrecisionControlHelper
    {
        private const string CPLUSPLUS_RUNTIME_DLL = "msvcrt.dll";
        private const string FPU_CONTROL_ENTRY_POINT = "_controlfp";
        private const uint MCW_PRECISION_CONTROL = 0x00030000; // this mask corresponds to _MCW_PC flag from FLOAT.H header file
        private const uint MCW_ROUNDING_CONTROL = 0x00000300; // this mask corresponds to _MCW_RC flag from FLOAT.H header file
        private const uint MCW_EXCEPTION_CONTROL = 0x0008001F; // this mask corresponds to _MCW_EM flag from FLOAT.H header file

        /// <summary>
        /// Retrieves or sets floating-point control word.
        /// </summary>
        /// <param name="newControl">Bit mask for FPU control word.</param>
        /// <remarks>
        /// Please remember to include FLOAT.H header file to get the list of available control word flags.
        /// Use _PC_24, _PC_53 and _PC_64 for the value of newControl parameter for changing FPU precision control.
        /// </remarks>
        [DllImport(CPLUSPLUS_RUNTIME_DLL, EntryPoint = FPU_CONTROL_ENTRY_POINT, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint controlFPS(uint newControl, uint mask);

        /// <summary>
        /// Retrieves the current floating-point control word.
        /// </summary>
        /// <param name="currentControlWord">The current floating-point control word.</param>
        /// <returns>True if call succeeded; false otherwise.</returns>
        public static bool GetCurrentFloatingPointControlWord(out uint currentControlWord)
        {
            // A mask of 0 changes no bits, so this call only reads the current word.
            currentControlWord = controlFPS(0, 0);
            // A word of 0 is treated as failure, although it is a value _controlfp can return.
            return currentControlWord != 0;
        }

        /// <summary>
        /// Sets the current floating-point control word.
        /// </summary>
        /// <param name="floatingPointControlWord">The floating-point control word to set.</param>
        /// <returns>True if call succeeded; false otherwise.</returns>
        public static bool SetCurrentFloatingPointControlWord(uint floatingPointControlWord)
        {
            // Only the precision, rounding and exception-mask bits are taken from the argument;
            // every other bit of the control word keeps its value.
            return controlFPS(floatingPointControlWord, MCW_PRECISION_CONTROL | MCW_ROUNDING_CONTROL | MCW_EXCEPTION_CONTROL) != 0;
        }
    }
}
