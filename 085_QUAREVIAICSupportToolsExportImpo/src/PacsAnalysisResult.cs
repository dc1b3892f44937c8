/*
 * Result holders for queue analysis. PacAnalysisResult records, for one pac, whether it is new and
 * whether its import is blocked or touches running components. PacsAnalysisResult collects the new
 * pacs and ORs their in-use flags across the whole batch.
 */
using System.Collections.Generic;

using QUAREVIA.Framework.Core.DIOContract;

namespace QUAREVIA.ICSupportTools.ExportImport
{
    internal sealed class PacAnalysisResult
    {
        public PacAnalysisResult(DIOPacGeneralInfo pacGeneralInfo)
        {
            PacGeneralInfo = pacGeneralInfo;
        }

        public bool IsNew { get; set; }

        public DIOPacGeneralInfo PacGeneralInfo { get; private set; }

        public bool HasComponentsInUse { get; set; }

        public bool HasTradingSystemsIsUse { get; set; }

        public bool HasMissingDependentComponents { get; set; }
    }

    internal sealed class PacsAnalysisResult
    {
        public PacsAnalysisResult()
        {
            PacsForImport = new List<PacAnalysisResult>();
        }

        /// <summary>
        /// Created empty in the constructor, so callers can add pacs without a null check.
        /// </summary>
        public ICollection<PacAnalysisResult> PacsForImport { get; private set; }

        public bool AnyPacsWithComponentsInUse { get; set; }

        public bool AnyPacsWithTradingSystemsIsUse { get; set; }
    }
}
