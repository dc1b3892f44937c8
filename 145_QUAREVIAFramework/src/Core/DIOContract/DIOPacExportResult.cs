namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// Result of a PAC export.
    /// </summary>
    public class DIOPacExportResult
    {
        /// <summary>Whether the export succeeded.</summary>
        public bool Success { get; set; }

        /// <summary>Why the export failed.</summary>
        public string ErrorMessage { get; set; }
    }
}
