namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// Result of a PAC import.
    /// </summary>
    public class DIOPacImportResult
    {
        /// <summary>Whether the import succeeded.</summary>
        public bool Success { get; set; }

        /// <summary>Why the import failed.</summary>
        public string ErrorMessage { get; set; }
    }
}
