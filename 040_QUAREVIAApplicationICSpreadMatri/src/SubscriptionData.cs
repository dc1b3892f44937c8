/*
 * Holds one fixed subscription request: a tick filter level, a required quote handler and, through
 * the second constructor, a required format-parameters handler.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using SpreadMatrixLib;

using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    [DebuggerStepThrough]
    public sealed class SubscriptionData
    {
        public readonly ETickFilter Level;
        public readonly DataEventHandler<QuoteData> DataReceivedHandler;
        public readonly DataEventHandler<FormatInfoParamsCOM> FormatParametersReceived;

        /// <summary>
        /// FormatParametersReceived stays null when this constructor is used.
        /// </summary>
        public SubscriptionData(ETickFilter level, DataEventHandler<QuoteData> dataReceivedHandler)
        {
            DataReceivedHandler = QUAREVIAUtils.EnsureArgumentNotNull(dataReceivedHandler, "dataReceivedHandler");
            Level = level;
        }

        public SubscriptionData(ETickFilter level, DataEventHandler<QuoteData> dataReceivedHandler,
            DataEventHandler<FormatInfoParamsCOM> formatParametersReceivedHandler)
            : this(level, dataReceivedHandler)
        {
            FormatParametersReceived = QUAREVIAUtils.EnsureArgumentNotNull(formatParametersReceivedHandler,
                "dataRequestCompletedHandler");
        }

        /// <summary>
        /// Only the level is included in the text.
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(GetType()).Append("Level", Level).ToString();
        }

    }
}
