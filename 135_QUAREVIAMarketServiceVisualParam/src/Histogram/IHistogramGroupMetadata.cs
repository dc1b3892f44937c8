/*
 * Declares histogram group metadata: the shared group contract, context help, and captions paired
 * with the bar thickness choices.
 */
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.Service.VisualParametersContract.Histogram
{
   public  interface IHistogramGroupMetadata
       : IVisualParametersGroupMetadata<HistogramGroup, HistogramGroupParameters>,
           IContextHelpProvider
    {
        IReadOnlyDualMap<string, HistogramBarsThickness> BarsThicknessCaptions { get; }
    }
}
