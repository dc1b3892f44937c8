using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.LabelSupervisorContract
{
    /// <summary>
    /// The monitor's label management: the labels (market data columns) a view shows, and for each of
    /// its symbols the subscribable output that feeds a label's cells. Serialized with the view.
    /// </summary>
    public interface ILabelSupervisor : IDisposable, IArchiveSerializable
    {
        /// <summary>Raised when labels are added or removed or the quote mode changes their specifications.</summary>
        event EventHandler<EventArgs> LabelSpecificationCollectionChanged;

        /// <summary>Starts supplying the labels of a symbol.</summary>
        void AddSymbol(SymbolId symbolId);

        /// <summary>Stops supplying the labels of a symbol and releases its outputs.</summary>
        void RemoveSymbol(SymbolId symbolId);

        /// <summary>Supplies the labels of a symbol whose specification was replaced.</summary>
        void ReplaceSymbol(SymbolId symbolId);

        /// <summary>Adds a label of the given label type; returns its new id.</summary>
        LabelId AddLabel(ColumnTypeId labelTypeId);

        /// <summary>Removes a label and its outputs.</summary>
        void RemoveLabel(LabelId labelId);

        /// <summary>The output that feeds the cell of a symbol and a label.</summary>
        ISubscribableValueOutput<T> GetLabelOutput<T>(SymbolId symbolId, LabelId labelId) where T : IEquatable<T>, IComparable<T>;

        /// <summary>The ids of all labels.</summary>
        ICollection<LabelId> GetLabelIds();

        /// <summary>The specification of a label.</summary>
        LabelSpecification GetLabelSpecification(LabelId labelId);

        /// <summary>The label type of a label.</summary>
        ColumnTypeId GetLabelTypeId(LabelId labelId);

        /// <summary>Sets the quote mode the price labels follow.</summary>
        void SetQuoteMode(QuoteMode quoteMode);

        /// <summary>Enables or disables the labels as a whole.</summary>
        void SetLabelsEnablement(Boolean isEnabled);

        /// <summary>Whether a label is enabled.</summary>
        Boolean IsLabelEnabled(LabelId labelId);

        /// <summary>Holds back the label subscriptions.</summary>
        void SuspendSubscriptions();

        /// <summary>Resumes the label subscriptions held back by <see cref="SuspendSubscriptions"/>.</summary>
        void ResumeSubscriptions();
    }
}
