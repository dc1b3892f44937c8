using System;
using System.Diagnostics;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility.Shell
{
    /// <summary>Runs a console program without a window and captures what it writes.</summary>
    public sealed class ConsoleProcess
    {
        private readonly string _fileName;
        private readonly string _arguments;

        /// <summary>Prepares the run of <paramref name="fileName"/> with <paramref name="arguments"/>.</summary>
        public ConsoleProcess(string fileName, string arguments)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
            _arguments = arguments ?? string.Empty;
        }

        /// <summary>
        /// Runs the program and waits at most <paramref name="timeout"/> for it; a program still
        /// running then is killed. The result is never an exception thrown: a program that cannot be
        /// started or times out gives a failed result holding the exception.
        /// </summary>
        public ConsoleProcessResult Execute(TimeSpan timeout)
        {
            var output = new StringBuilder();
            var error = new StringBuilder();
            var startInfo = new ProcessStartInfo(_fileName, _arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };

            try
            {
                using (var process = new Process { StartInfo = startInfo })
                {
                    process.OutputDataReceived += (sender, e) => append(output, e.Data);
                    process.ErrorDataReceived += (sender, e) => append(error, e.Data);
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    if (!process.WaitForExit((int)Math.Min(int.MaxValue, Math.Max(0, timeout.TotalMilliseconds))))
                    {
                        process.Kill();
                        process.WaitForExit();
                        return new ConsoleProcessResult(false, text(output), text(error),
                            new ConsoleProcessException(SafeFormatter.SafeFormat("Process '{0}' did not finish within {1}.", this, timeout)));
                    }

                    // The parameterless wait also waits for the redirected streams to be read to the end.
                    process.WaitForExit();
                    return new ConsoleProcessResult(process.ExitCode == 0, text(output), text(error), null);
                }
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Warn(ex, "[ConsoleProcess.Execute] Failed to run '{0}'.", this);
                return new ConsoleProcessResult(false, text(output), text(error), ex);
            }
        }

        /// <summary>The command line: program and arguments.</summary>
        public override string ToString()
        {
            return (_fileName + " " + _arguments).Trim();
        }

        private static void append(StringBuilder builder, string line)
        {
            if (line != null)
            {
                lock (builder)
                {
                    builder.AppendLine(line);
                }
            }
        }

        private static string text(StringBuilder builder)
        {
            lock (builder)
            {
                return builder.ToString();
            }
        }
    }
}
