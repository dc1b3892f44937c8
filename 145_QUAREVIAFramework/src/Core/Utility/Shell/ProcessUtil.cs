using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility.Shell
{
    /// <summary>
    /// Finds running processes by name, executable path or folder, and tells how the current
    /// process was started. Processes whose executable cannot be read (other users, exiting)
    /// are skipped.
    /// </summary>
    public static class ProcessUtil
    {
        /// <summary>The id that stands for "no process".</summary>
        public const uint INVALID_PROCESS_ID = 0;

        private const string SERVICE_CONTROL_MANAGER_PROCESS_NAME = "services";
        private const string EXE_EXTENSION = ".exe";
        private const string MONO_RUNTIME_NAME = "mono";

        /// <summary>
        /// The id of a running process started from <paramref name="executableFileFullPath"/>, or
        /// <see cref="INVALID_PROCESS_ID"/> when there is none.
        /// </summary>
        public static uint GetProcessId(string executableFileFullPath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(executableFileFullPath, "executableFileFullPath");

            string name = Path.GetFileName(executableFileFullPath);
            // Under Mono a .NET program runs in a process of the runtime, named after the first
            // program of its command line (which may be a program that runs it), so every process is looked at.
            Process[] processes = Environment.OSVersion.Platform == PlatformID.Unix
                ? Process.GetProcesses()
                : Process.GetProcessesByName(stripExe(name));
            foreach (Process process in processes)
            {
                using (process)
                {
                    string path = tryGetExecutablePath(process);
                    if (path != null && string.Equals(Path.GetFullPath(path), Path.GetFullPath(executableFileFullPath), StringComparison.OrdinalIgnoreCase))
                    {
                        return (uint)process.Id;
                    }
                }
            }
            return INVALID_PROCESS_ID;
        }

        /// <summary>Whether a process started from <paramref name="executableFileFullPath"/> is running.</summary>
        public static bool IsExeRunning(string executableFileFullPath)
        {
            return GetProcessId(executableFileFullPath) != INVALID_PROCESS_ID;
        }

        /// <summary>
        /// The running processes with the image name <paramref name="processName"/> (with or without
        /// ".exe", case-insensitive).
        /// </summary>
        public static List<ProcessInfo> GetProcessInfoListByName(string processName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(processName, "processName");

            var result = new List<ProcessInfo>();
            foreach (Process process in Process.GetProcessesByName(stripExe(processName)))
            {
                using (process)
                {
                    addProcessInfo(process, result);
                }
            }
            return result;
        }

        /// <summary>The running processes whose executable lies in <paramref name="directory"/>.</summary>
        public static List<ProcessInfo> GetProcessInfoListByDir(string directory)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(directory, "directory");

            string fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var result = new List<ProcessInfo>();
            foreach (Process process in Process.GetProcesses())
            {
                using (process)
                {
                    string path = tryGetExecutablePath(process);
                    if (path != null && string.Equals(Path.GetDirectoryName(Path.GetFullPath(path)), fullDirectory, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Add(new ProcessInfo(process.ProcessName, path));
                    }
                }
            }
            return result;
        }

        /// <summary>The process that started <paramref name="process"/>, or null when it no longer runs.</summary>
        public static Process GetParentProcess(Process process)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(process, "process");

            int parentId = getParentProcessId(process.Id);
            // An orphan is handed to init (process 1): its parent no longer runs.
            if (parentId <= 1)
            {
                return null;
            }

            try
            {
                Process parent = Process.GetProcessById(parentId);
                // An id can be reused: a parent must have started before its child.
                return parent.StartTime <= process.StartTime ? parent : null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>Whether the current process was started by the Windows service control manager.</summary>
        public static bool IsCurrentProcessRunningAsService()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }

            using (Process current = Process.GetCurrentProcess())
            using (Process parent = GetParentProcess(current))
            {
                return parent != null
                    && string.Equals(parent.ProcessName, SERVICE_CONTROL_MANAGER_PROCESS_NAME, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static int getParentProcessId(int processId)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // /proc/<pid>/stat: "pid (name) state ppid ..."; the name may hold spaces.
                string stat = File.ReadAllText("/proc/" + processId + "/stat");
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                return int.Parse(fields[1]);
            }

            using (var searcher = new ManagementObjectSearcher(
                "SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = " + processId))
            using (ManagementObjectCollection processes = searcher.Get())
            {
                foreach (ManagementBaseObject process in processes)
                {
                    return Convert.ToInt32(process["ParentProcessId"]);
                }
            }
            return 0;
        }

        private static void addProcessInfo(Process process, List<ProcessInfo> result)
        {
            string path = tryGetExecutablePath(process);
            if (path != null)
            {
                result.Add(new ProcessInfo(process.ProcessName, path));
            }
        }

        private static string tryGetExecutablePath(Process process)
        {
            try
            {
                string path = process.MainModule == null ? null : process.MainModule.FileName;
                return path != null && Environment.OSVersion.Platform == PlatformID.Unix && Path.GetFileName(path).StartsWith(MONO_RUNTIME_NAME, StringComparison.Ordinal)
                    ? getMonoProgramPath(process.Id) ?? path
                    : path;
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                return null;
            }
        }

        /// <summary>
        /// The .NET program a Mono process runs: after the runtime's options, the last of the
        /// programs its command line names in a row (a program that runs another in its own process
        /// names it next), full path; null when it runs none.
        /// </summary>
        private static string getMonoProgramPath(int processId)
        {
            string[] args = File.ReadAllText("/proc/" + processId + "/cmdline").Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            string program = null;
            for (int i = 1; i < args.Length; i++)
            {
                if (program == null && args[i].StartsWith("-", StringComparison.Ordinal))
                {
                    continue;
                }
                if (!args[i].EndsWith(EXE_EXTENSION, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                program = args[i];
            }
            if (program == null || Path.IsPathRooted(program))
            {
                return program;
            }

            // A relative path is relative to the process's folder.
            var folder = new byte[4096];
            int length = readlink("/proc/" + processId + "/cwd", folder, folder.Length);
            return length <= 0 ? null : Path.Combine(Encoding.UTF8.GetString(folder, 0, length), program);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string stripExe(string name)
        {
            return name.EndsWith(EXE_EXTENSION, StringComparison.OrdinalIgnoreCase)
                ? name.Substring(0, name.Length - EXE_EXTENSION.Length)
                : name;
        }
    }
}
