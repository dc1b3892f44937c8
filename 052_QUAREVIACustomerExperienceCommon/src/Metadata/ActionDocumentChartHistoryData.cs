/*
 * Serializable record holding an ID and two integer values; it carries no logic.
 */
using System;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    [Serializable]
    public class ActionDocumentChartHistoryData
    {
        public int ID { get; set; }
        public int SnapTraderOn { get; set; }
        public int SnapTraderVersion { get; set; }

    }
}
