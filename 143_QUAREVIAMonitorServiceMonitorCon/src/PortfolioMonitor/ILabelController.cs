/*
 * Declares access to portfolio monitor labels. Label ids can be enumerated, and each label's
 * specification, column type id and enabled state can be read by id. A typed subscribable output
 * is returned per symbol and label. Subscriptions can be suspended and resumed around bulk
 * subscribing.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal interface ILabelController
    {
        /// <summary>
        /// Suspend subscriptions right after specified labels subscribing
        /// </summary>
        void SuspendSubscriptions();

        /// <summary>
        /// Resume subscriptions after suspending
        /// </summary>
        void ResumeSubscriptions();

        LabelSpecification GetLabelSpecification(LabelId labelId);
        ColumnTypeId GetLabelTypeId(LabelId labelId);
        IEnumerable<LabelId> GetLabelIds();

        bool IsLabelEnabled(LabelId labelId);
        /// <summary>
        /// T has the same comparable and equatable constraint used by the value cell comparisons.
        /// </summary>
        ISubscribableValueOutput<T> GetLabelOutput<T>(SymbolId symbolId, LabelId labelId) where T : IComparable<T>, IEquatable<T>;
    }
}
