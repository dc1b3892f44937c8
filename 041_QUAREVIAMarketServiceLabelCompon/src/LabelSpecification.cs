/*
 * Immutable description of a label: its names and description, its output type and label class,
 * and flags for market indications, price and volume formatting, and price alerts. LabelUtility
 * builds it from LabelData or from legacy archives. It uses Type and Class to choose the output
 * and data mapper, and the formatting flags to tell mappers whether rows arrive with text.
 * DebuggerStepThrough makes the debugger step over its members.
 */
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.LabelComponents
{
    [global::System.Diagnostics.DebuggerStepThrough]
    public sealed class LabelSpecification
    {
        private readonly string _name;
        private readonly string _fullName;
        private readonly string _shortName;
        private readonly LabelOutputType _type;
        private readonly bool _isFastMarketIndicationNeeded;
        private readonly bool _isNewHighIndicationNeeded;
        private readonly bool _isNewLowIndicationNeeded;
        private readonly bool _isPriceFormattingPossible;
        private readonly bool _isPriceAlertSupported;
        private readonly LabelClass _class;
        private readonly string _description;
        private readonly bool _isVolumeFormattingPossible;

        /// <summary>
        /// Name-only form, with type Undefined, class None and every flag false. Legacy
        /// deserialization builds specifications this way, and CreateLabelOutput routes Undefined
        /// to its default branch.
        /// </summary>
        public LabelSpecification(string name, string fullName, string shortName, string description) :
            this(name, fullName, shortName, description, LabelOutputType.Undefined, false, false, false, false, false, LabelClass.None, false)
        { }

        /// <summary>
        /// Stores the arguments as given, without validation. LabelUtility.CreateLabelSpecification
        /// always passes false for isPriceAlertSupported.
        /// </summary>
        public LabelSpecification(
            string name, string fullName, string shortName, string description, LabelOutputType type,
            bool isFastMarketIndicationNeeded, bool isNewHighIndicationNeeded, bool isNewLowIndicationNeeded,
            bool isPriceFormattingPossible, bool isPriceAlertSupported, LabelClass @class, bool isVolumeFormattingPossible)
        {
            _name = name;
            _fullName = fullName;
            _shortName = shortName;
            _description = description;
            _type = type;
            _isFastMarketIndicationNeeded = isFastMarketIndicationNeeded;
            _isNewHighIndicationNeeded = isNewHighIndicationNeeded;
            _isNewLowIndicationNeeded = isNewLowIndicationNeeded;
            _isPriceFormattingPossible = isPriceFormattingPossible;
            _isPriceAlertSupported = isPriceAlertSupported;
            _class = @class;
            _isVolumeFormattingPossible = isVolumeFormattingPossible;
        }

        public string Name { get { return _name; } }

        public string FullName { get { return _fullName; } }

        public string ShortName { get { return _shortName; } }

        public string Description { get { return _description; } }

        public LabelOutputType Type { get { return _type; } }

        public bool IsFastMarketIndicationNeeded { get { return _isFastMarketIndicationNeeded; } }

        public bool IsNewHighIndicationNeeded { get { return _isNewHighIndicationNeeded; } }

        public bool IsNewLowIndicationNeeded { get { return _isNewLowIndicationNeeded; } }

        /// <summary>
        /// LabelUtility passes this as isValueFormatted to the bool, double, int and long mappers;
        /// decimal mappers get IsVolumeFormattingPossible instead.
        /// </summary>
        public bool IsPriceFormattingPossible { get { return _isPriceFormattingPossible; } }

        public LabelClass Class { get { return _class; } }

        public bool IsVolumeFormattingPossible { get { return _isVolumeFormattingPossible; } }

        public bool IsPriceAlertSupported { get { return _isPriceAlertSupported; } }
    }
}
