/*
 * Holds one symbol's position for tooltip display (size, display strings and working-orders text)
 * and can merge two such values into a summarized one. The getters turn null fields into empty
 * strings, which covers instances made by default struct initialization. A null size means the
 * position is unknown, and the position string then carries an error message.
 * SetAdditionalDescription fills SymbolName and WorkingOrdersDescription from a dispatcher, and
 * SummarizePositions drops any value whose SymbolName is empty. BuildToolTip splits the text
 * fields into lines, and Compare reports whether any displayed field differs.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public struct OrdersPositionData
    {
        private string _positionString;
        private string _positionDescription;
        private decimal? _positionSize;
        private string _positionTitle;
        private string _outrightClearingPositionDescription;
        private string _outrightClearingPositionTitle;
        private string _manualPositionNoticeForTooltip;
        /// <summary>
        /// Number of positions merged into this value, 1 for a single position. A default struct
        /// holds 0, which SummarizationCount reports as 1.
        /// </summary>
        private int _summarizationCount;

        #region Constructors

        public OrdersPositionData(
            decimal positionSize,
            string positionString,
            string positionDescription,
            string positionTitle = null,
            string outrightClearingPositionDescription = null,
            string outrightClearingPositionTitle = null,
            string manualPositionNoticeForTooltip = null)
            : this()
        {
            // Reset clears the text fields to empty, leaves the size null and sets the count to 1.
            // The assignments below then overwrite the fields this constructor receives.
            Reset();

            _positionSize = positionSize;
            _positionString = positionString;
            _positionDescription = positionDescription;
            _positionTitle = positionTitle;
            _outrightClearingPositionDescription = outrightClearingPositionDescription;
            _outrightClearingPositionTitle = outrightClearingPositionTitle;
            _manualPositionNoticeForTooltip = manualPositionNoticeForTooltip;
        }

        /// <summary>
        /// Builds an unknown position. The size stays null from Reset, so PositionType is Unknown
        /// and ErrorMessage returns this description.
        /// </summary>
        private OrdersPositionData(string errorDescription)
            : this()
        {
            Reset();

            _positionString = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(errorDescription, "errorDescription");
        }

        #endregion

        #region Properties

        // "_positionString" & "_positionDescription" fields cannot be readonly, because struct final
        // object could be created withot "default ctor", with default ctor all fields intialized to 0.
        public string PositionString
        {
            get { return _positionString ?? string.Empty; }
            set { _positionString = value; }
        }

        public string PositionDescription
        {
            get { return _positionDescription ?? string.Empty; }
            set { _positionDescription = value; }
        }

        public string PositionTitle
        {
            get { return _positionTitle ?? string.Empty; }
            set { _positionTitle = value; }
        }

        public string OutrightClearingPositionDescription
        {
            get { return _outrightClearingPositionDescription ?? string.Empty; }
            set { _outrightClearingPositionDescription = value; }
        }

        public string OutrightClearingPositionTitle
        {
            get { return _outrightClearingPositionTitle ?? string.Empty; }
            set { _outrightClearingPositionTitle = value; }
        }

        public string ManualPositionNoticeForToolTip
        {
            get { return _manualPositionNoticeForTooltip ?? string.Empty; }
            set { _manualPositionNoticeForTooltip = value; }
        }

        public OrdersPositionType PositionType
        {
            // Derived from the size on every read, so setting PositionSize changes the type at
            // once.
            get { return getPositionType(_positionSize); }
        }

        public decimal? PositionSize
        {
            get { return _positionSize; }
            set { _positionSize = value; }
        }

        public string ErrorMessage
        {
            // Empty unless the size is null, so a known position never shows its position string
            // as an error.
            get { return PositionType == OrdersPositionType.Unknown ? PositionString : string.Empty; }
        }

        public static OrdersPositionData UnknownPosition
        {
            get
            {
                return new OrdersPositionData(errorDescription: "Orders position is unknown.");
            }
        }

        public string WorkingOrdersDescription { get; private set; }

        public string SymbolName { get; private set; }

        public bool IsSummarizedData
        {
            // True only for values produced by SummarizePositions from two values that both have
            // symbol names. A count of 0 from a default struct counts as not summarized.
            get { return _summarizationCount > 1; }
        }

        internal int SummarizationCount
        {
            get { return IsSummarizedData ? _summarizationCount : 1; }
        }

        #endregion

        #region Public

        /// <summary>
        /// Builds the tooltip lines in a fixed order: title, description, then working orders, then
        /// the outright clearing block, then the manual notice. Working orders are left out for
        /// summarized data, because each part's working orders text is already inside the merged
        /// description. dividerLine may be null, in which case a null entry is inserted.
        /// </summary>
        public List<string> BuildToolTip(string dividerLine = null, StringSplitOptions stringSplitOptions = StringSplitOptions.None)
        {
            var result = new List<string>();

            addLines(result, PositionTitle, stringSplitOptions);
            addLines(result, PositionDescription, stringSplitOptions);

            if (IsSummarizedData == false)
                addLines(result, WorkingOrdersDescription, stringSplitOptions);

            var countBefore = result.Count;

            addLines(result, OutrightClearingPositionTitle, stringSplitOptions);
            addLines(result, OutrightClearingPositionDescription, stringSplitOptions);

            // The divider goes in front of the block only when the block added lines. For example,
            // title "T", description "D", no working orders and outright title "O" give "T", "D",
            // divider, "O".
            if (result.Count > countBefore)
                result.Insert(countBefore, dividerLine);

            countBefore = result.Count;

            addLines(result, ManualPositionNoticeForToolTip, stringSplitOptions);

            if (result.Count > countBefore)
                result.Insert(countBefore, dividerLine);

            return result;
        }

        /// <summary>
        /// When working-orders data is not known, both sides use WorkingOrdersData.Unknown, so the
        /// text reads, for example, "WrkgB: Unavailable" then "WrkgS: Unavailable" on two lines.
        /// This mutates the struct, so call it on the stored variable, not on a copy.
        /// </summary>
        public void SetAdditionalDescription(IQuoteDispatcher dispatcher, bool isWorkingOrdersDataKnown)
        {
            var buyOrders = isWorkingOrdersDataKnown ? dispatcher.WorkingBuyOrdersData : WorkingOrdersData.Unknown;
            var sellOrders = isWorkingOrdersDataKnown ? dispatcher.WorkingSellOrdersData : WorkingOrdersData.Unknown;

            SymbolName = dispatcher.LaunchSymbol ?? string.Empty;
            WorkingOrdersDescription =
                buyOrders.GetDescriptionForTooltip(isBuyOrder: true, dispatcher: dispatcher) +
                Environment.NewLine +
                sellOrders.GetDescriptionForTooltip(isBuyOrder: false, dispatcher: dispatcher);
        }

        /// <summary>
        /// A side with an empty SymbolName counts as missing. If both are missing the result is
        /// UnknownPosition; if one is missing the other is returned unchanged. Otherwise sizes add,
        /// strings join as "first | second", descriptions join with a blank line between them, and
        /// the other text fields merge their lines without repeating non-empty lines. Counts add,
        /// so repeated merges keep the total.
        /// </summary>
        public static OrdersPositionData SummarizePositions(OrdersPositionData firstPositionData, OrdersPositionData secondPositionData)
        {
            var firstNameIsEmpty = string.IsNullOrEmpty(firstPositionData.SymbolName);
            var secondNameIsEmpty = string.IsNullOrEmpty(secondPositionData.SymbolName);

            if (firstNameIsEmpty && secondNameIsEmpty)
                return UnknownPosition;

            if (firstNameIsEmpty)
                return secondPositionData;

            if (secondNameIsEmpty)
                return firstPositionData;

            // Position string and description use each side's summarized-tooltip form, which
            // already embeds its working orders. That is why WorkingOrdersDescription is left
            // empty here.
            return new OrdersPositionData
            {
                _positionSize = summarizePositionSize(firstPositionData.PositionSize, secondPositionData.PositionSize),
                _positionString = summarizePositionString(firstPositionData: ref firstPositionData, secondPositionData: ref secondPositionData),
                _positionTitle = summarizeTextLines(firstPositionData.PositionTitle, secondPositionData.PositionTitle),
                _positionDescription = summarizePositionDescription(firstPositionData: ref firstPositionData, secondPositionData: ref secondPositionData),
                _outrightClearingPositionTitle = summarizeTextLines(firstPositionData.OutrightClearingPositionTitle, secondPositionData.OutrightClearingPositionTitle),
                _outrightClearingPositionDescription = summarizeTextLines(firstPositionData.OutrightClearingPositionDescription, secondPositionData.OutrightClearingPositionDescription),
                _manualPositionNoticeForTooltip = summarizeTextLines(firstPositionData.ManualPositionNoticeForToolTip, secondPositionData.ManualPositionNoticeForToolTip),

                _summarizationCount = firstPositionData.SummarizationCount + secondPositionData.SummarizationCount,
                SymbolName = summarizeTextLines(firstPositionData.SymbolName, secondPositionData.SymbolName),
                WorkingOrdersDescription = string.Empty
            };
        }

        public void Reset()
        {
            _positionSize = null;
            _positionString = string.Empty;
            _positionDescription = string.Empty;
            _positionTitle = string.Empty;
            _outrightClearingPositionDescription = string.Empty;
            _outrightClearingPositionTitle = string.Empty;
            _manualPositionNoticeForTooltip = string.Empty;
            WorkingOrdersDescription = string.Empty;
            SymbolName = string.Empty;

            _summarizationCount = 1;
        }

        public MarketDataChangeType Compare(OrdersPositionData data)
        {
            // The getters are compared rather than the fields, so null and empty strings count as
            // equal, and a count of 0 equals a count of 1.
            if (PositionSize != data.PositionSize ||
                PositionString != data.PositionString ||
                PositionDescription != data.PositionDescription ||
                PositionTitle != data.PositionTitle ||
                OutrightClearingPositionTitle != data.OutrightClearingPositionTitle ||
                OutrightClearingPositionDescription != data.OutrightClearingPositionDescription ||
                ManualPositionNoticeForToolTip != data.ManualPositionNoticeForToolTip ||
                WorkingOrdersDescription != data.WorkingOrdersDescription ||
                SymbolName != data.SymbolName ||
                SummarizationCount != data.SummarizationCount)
            {
                return MarketDataChangeType.OrdersPosition;
            }

            return MarketDataChangeType.None;
        }

        #endregion Public

        #region Private

        /// <summary>
        /// A size of null gives Unknown, 0 gives Zero, 2 gives Long and -3 gives Short.
        /// </summary>
        private static OrdersPositionType getPositionType(decimal? positionSize)
        {
            if (positionSize == null)
                return OrdersPositionType.Unknown;

            if (positionSize == 0)
                return OrdersPositionType.Zero;

            return positionSize > 0 ? OrdersPositionType.Long : OrdersPositionType.Short;
        }

        /// <summary>
        /// A null size counts as absent: null with null gives null, null with 5 gives 5, and 2 with
        /// -3 gives -1. A merge is Unknown only when both sides are unknown.
        /// </summary>
        private static decimal? summarizePositionSize(decimal? firstSize, decimal? secondSize)
        {
            decimal? resultSize = firstSize == null ? (decimal?)null : firstSize.Value;

            if (secondSize != null)
                resultSize = resultSize == null ? secondSize.Value : (resultSize.Value + secondSize.Value);

            return resultSize;
        }

        internal const string UNVALABLE_DATA_LABEL = "N/A";
        internal const string NO_POSITION_TOOL_TIP = "No Position";

        /// <summary>
        /// For example, a zero side and a long side with string "+5" give "0 | +5"; an unknown side
        /// contributes "N/A".
        /// </summary>
        private static string summarizePositionString(ref OrdersPositionData firstPositionData, ref OrdersPositionData secondPositionData)
        {
            return string.Format(
                "{0} | {1}",
                firstPositionData.getPositionStringForSummarizedTooltip(),
                secondPositionData.getPositionStringForSummarizedTooltip());
        }

        private static string summarizePositionDescription(ref OrdersPositionData firstPositionData, ref OrdersPositionData secondPositionData)
        {
            return
                firstPositionData.getPositionDescriptionForSummarizedTooltip() +
                Environment.NewLine +
                Environment.NewLine +
                secondPositionData.getPositionDescriptionForSummarizedTooltip();
        }

        private string getPositionStringForSummarizedTooltip()
        {
            // An already summarized value keeps its joined string, so nested merges give, for
            // example, "0 | +5 | N/A".
            if (IsSummarizedData)
                return _positionString;

            switch (PositionType)
            {
                case OrdersPositionType.Zero:
                    return "0";

                case OrdersPositionType.Long:
                case OrdersPositionType.Short:
                    return _positionString;
                default:
                    return UNVALABLE_DATA_LABEL;
            }
        }

        /// <summary>
        /// Uses the stored description, or, when that is empty, a fallback chosen by type. It then
        /// puts the symbol name in front and the working orders text after it. A summarized value
        /// returns its combined description unchanged.
        /// </summary>
        private string getPositionDescriptionForSummarizedTooltip()
        {
            if (IsSummarizedData)
                return _positionDescription;

            var description = _positionDescription;

            if (string.IsNullOrEmpty(description))
            {
                switch (PositionType)
                {
                    case OrdersPositionType.Zero:
                        description = NO_POSITION_TOOL_TIP;
                        break;
                    case OrdersPositionType.Long:
                    case OrdersPositionType.Short:
                        // Gives the enum member name, "Long" or "Short".
                        description = PositionType.ToString();
                        break;
                    default:
                        description = "Unavailable";
                        break;
                }
            }

            if (string.IsNullOrEmpty(SymbolName) == false)
                description = SymbolName + Environment.NewLine + description;

            if (string.IsNullOrEmpty(WorkingOrdersDescription) == false)
                description = description + Environment.NewLine + WorkingOrdersDescription;

            return description;
        }

        /// <summary>
        /// Splits on Environment.NewLine and appends each piece; null or empty text adds nothing.
        /// With duplicates forbidden, a non-empty line already in the list is skipped, but empty
        /// lines are always kept.
        /// </summary>
        private static void addLines(
            List<string> lines,
            string text,
            StringSplitOptions splitOptions,
            bool areNotEmptyDuplicatesForbidden = false)
        {
            if (string.IsNullOrEmpty(text))
                return;

            var separatedLines = text.Split(new[] { Environment.NewLine }, splitOptions);

            foreach (var line in separatedLines)
            {
                if (areNotEmptyDuplicatesForbidden == false ||
                    string.IsNullOrEmpty(line) ||
                    lines.Contains(line) == false)
                {
                    lines.Add(line);
                }
            }
        }

        /// <summary>
        /// For example, "A" newline "B" merged with "B" newline "C" gives "A", "B", "C" joined by
        /// newlines.
        /// </summary>
        private static string summarizeTextLines(string firstString, string secondString, StringSplitOptions splitOptions = StringSplitOptions.None)
        {
            var allLines = new List<string>();
            addLines(allLines, firstString, splitOptions, areNotEmptyDuplicatesForbidden: true);
            addLines(allLines, secondString, splitOptions, areNotEmptyDuplicatesForbidden: true);

            return string.Join(Environment.NewLine, allLines.ToArray());
        }

        #endregion
    }
}
