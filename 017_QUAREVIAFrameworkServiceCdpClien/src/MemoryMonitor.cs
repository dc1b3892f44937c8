/*
 * Builds short text summaries of memory for logging. One summary gives system-wide totals read
 * through the Win32 GlobalMemoryStatusEx call, and the other gives the current process's memory
 * counters. All figures are whole megabytes, truncated by integer division.
 */
namespace QUAREVIA.Framework.Service.CdpClient
{
    #region Using Directives

    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Text;

    #endregion

    /// <summary>
    /// Class represents memory monitor.
    /// </summary>
    internal sealed class MemoryMonitor
    {
        #region Constants

        /// <summary>
        /// Matches the struct's laid-out size of two 4-byte fields and seven 8-byte fields, 8 + 56
        /// = 64. GlobalMemoryStatusEx requires dwLength to hold this value before the call.
        /// </summary>
        private const int MEMORY_STATUS_EX_LENGTH = 64;
        private const string KERNEL32_DLL_NAME = "kernel32.dll";
        /// <summary>
        /// Obtained once in the static constructor and reused by every call.
        /// </summary>
        private static readonly Process _currentProcess;
        /// <summary>
        /// Equals 1024 × 1024, so for example 8589934592 bytes / MEGABYTE = 8192.
        /// </summary>
        private const int MEGABYTE = 1048576;

        #endregion

        #region Class Methods

        [DllImport(KERNEL32_DLL_NAME, EntryPoint = "GlobalMemoryStatusEx")]
        private static extern void globalMemoryStatusEx([In, Out] ref MemoryStatusEx dwErrCode);

        #endregion

        #region Constructors

        static MemoryMonitor()
        {
            _currentProcess = Process.GetCurrentProcess();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the information about  the total system memory.
        /// </summary>
        /// <returns>Some info.</returns>
        public static string GetTotalSystemMemoryInfo()
        {
            var memInfo = getGlobalMemoryStatus();

            var sb = new StringBuilder();
            sb.AppendFormat("TotalPhysMem - {0}Mb; ", memInfo.ullTotalPhys / MEGABYTE);
            sb.AppendFormat("TotalPFile - {0}Mb; ", memInfo.ullTotalPageFile / MEGABYTE);
            sb.AppendFormat("TotalVMem - {0}Mb.", memInfo.ullTotalVirtual / MEGABYTE);
            return sb.ToString();
        }

        /// <summary>
        /// Gets the information about the current process memory.
        /// </summary>
        /// <returns>Some info.</returns>
        public static string GetProcessMemoryInfo()
        {
            // Process caches its counters after the first read, so Refresh is needed for each
            // summary to show current values.
            _currentProcess.Refresh();

            var sb = new StringBuilder();
            sb.AppendFormat("PrMem - {0}Mb; ", _currentProcess.PrivateMemorySize64 / MEGABYTE);
            sb.AppendFormat("VMem - {0}Mb; ", _currentProcess.VirtualMemorySize64 / MEGABYTE);
            sb.AppendFormat("PeakVMem - {0}Mb; ", _currentProcess.PeakVirtualMemorySize64 / MEGABYTE);
            sb.AppendFormat("WSet - {0}Mb; ", _currentProcess.WorkingSet64 / MEGABYTE);
            sb.AppendFormat("PeakWSet - {0}Mb.", _currentProcess.PeakWorkingSet64 / MEGABYTE);
            return sb.ToString();
        }

        private static MemoryStatusEx getGlobalMemoryStatus()
        {
            // dwLength is set first because the native call reads it from the struct passed by
            // reference; the other fields are filled in on return.
            var memInfo = new MemoryStatusEx { dwLength = MEMORY_STATUS_EX_LENGTH };
            globalMemoryStatusEx(ref memInfo);

            return memInfo;
        }

        #endregion

        #region Structure MemoryStatusEx

        /// <summary>
        /// Structure represents memory status.
        /// </summary>
        private struct MemoryStatusEx
        {
            /// <summary>
            /// Field order and sizes must follow the native MEMORYSTATUSEX layout, because the
            /// struct is marshalled by reference with the default sequential layout.
            /// </summary>
            public uint dwLength;
            public uint dwMemoryLoad;
            public long ullTotalPhys;
            public long ullAvailPhys;
            public long ullTotalPageFile;
            public long ullAvailPageFile;
            public long ullTotalVirtual;
            public long ullAvailVirtual;
            public long ullAvailExtendedVirtual;
        }

        #endregion
    }
}
