using System;

namespace QUAREVIA.Framework.Core.Utility.Shell
{
    /// <summary>The outcome of a <see cref="ConsoleProcess"/> run.</summary>
    public sealed class ConsoleProcessResult
    {
        /// <summary>Creates the result.</summary>
        public ConsoleProcessResult(bool success, string standardOutput, string standardError, Exception exception)
        {
            Success = success;
            StandardOutput = standardOutput ?? string.Empty;
            StandardError = standardError ?? string.Empty;
            Exception = exception;
        }

        /// <summary>Whether the program finished in time with exit code 0.</summary>
        public bool Success { get; private set; }

        /// <summary>What the program wrote to its standard output.</summary>
        public string StandardOutput { get; private set; }

        /// <summary>What the program wrote to its standard error.</summary>
        public string StandardError { get; private set; }

        /// <summary>Why the program could not be run or did not finish in time; null otherwise.</summary>
        public Exception Exception { get; private set; }
    }
}
