/*
 * Holds one immutable price cell value: the constructor is the only place the twelve properties
 * are set, since every setter is private. Equality and hashing cover every property, while
 * ordering looks only at NormalizedPrice, so two instances can compare as 0 yet not be equal.
 * Doubles go through DoubleUtility.Compare in Equals and are rounded to 8 fractional digits before
 * hashing.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public sealed class PriceData:
        IComparable<PriceData>,
        IEquatable<PriceData>
    {
        /// <summary>
        /// Digits after the decimal point kept by Math.Round in GetHashCode; e.g. 1.234567891
        /// hashes as 1.23456789.
        /// </summary>
        private const int NUMBER_OF_SIGNIFICANT_DIGITS = 8;

        /// <summary>
        /// Stores each argument as given, with no null or range checks; PlainTextPrice may
        /// therefore be null, and ToString then returns null.
        /// </summary>
        public PriceData(double decimalPrice,
            double? normalizedPrice,
            double? bestBidPrice,
            double? bestAskPrice,
            PriceTypeInfo priceTypeInfo,
            decimal positionQuantity,
            int? customPriceDistance,
            PriceType customPriceType,
            string plainTextPrice,
            bool isVolumeImplied,
            bool isPriceIncreasedWithDistance,
            bool isTradeSideHighlightingNeeded)
        {
            DecimalPrice = decimalPrice;
            NormalizedPrice = normalizedPrice;
            BestBidPrice = bestBidPrice;
            BestAskPrice = bestAskPrice;
            PriceTypeInfo = priceTypeInfo;
            PositionQuantity = positionQuantity;
            CustomPriceDistance = customPriceDistance;
            CustomPriceType = customPriceType;
            PlainTextPrice = plainTextPrice;
            IsVolumeImplied = isVolumeImplied;
            IsPriceIncreasedWithDistance = isPriceIncreasedWithDistance;
            IsTradeSideHighlightingNeeded = isTradeSideHighlightingNeeded;
        }

        public double DecimalPrice { get; private set; }

        public double? NormalizedPrice { get; private set; }

        public double? BestBidPrice { get; private set; }

        public double? BestAskPrice { get; private set; }

        public PriceTypeInfo PriceTypeInfo { get; private set; }

        public decimal PositionQuantity { get; private set; }

        public int? CustomPriceDistance { get; private set; }

        public PriceType CustomPriceType { get; private set; }

        public string PlainTextPrice { get; private set; }

        public bool IsVolumeImplied { get; private set; }

        public bool IsPriceIncreasedWithDistance { get; private set; }

        public bool IsTradeSideHighlightingNeeded { get; private set; }

        /// <summary>
        /// Returns the preformatted text, not a string built from the numeric fields.
        /// </summary>
        public override string ToString()
        {
            return PlainTextPrice;
        }

        /// <summary>
        /// Folds the fields into one hash by nesting HashCodeUtility.hash calls outward from SEED,
        /// in the order DecimalPrice, NormalizedPrice, BestAskPrice, BestBidPrice,
        /// PositionQuantity, then the remaining fields. Nullable prices are passed on as null
        /// instead of being rounded, and the decimal PositionQuantity is rounded to the same 8
        /// digits. Changing the order or the rounding changes every hash value.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(
                HashCodeUtility.hash(
                    HashCodeUtility.hash(
                        HashCodeUtility.hash(
                            HashCodeUtility.hash(
                                HashCodeUtility.hash(
                                    HashCodeUtility.hash(
                                        HashCodeUtility.hash(
                                            HashCodeUtility.hash(
                                                HashCodeUtility.hash(
                                                    HashCodeUtility.hash(
                                                        HashCodeUtility.hash(HashCodeUtility.SEED,
                                                            Math.Round(DecimalPrice, NUMBER_OF_SIGNIFICANT_DIGITS)),
                                                        NormalizedPrice == null
                                                        ? (double?)null
                                                        : Math.Round(NormalizedPrice.Value, NUMBER_OF_SIGNIFICANT_DIGITS)),
                                                    BestAskPrice == null
                                                    ? (double?)null
                                                    : Math.Round(BestAskPrice.Value, NUMBER_OF_SIGNIFICANT_DIGITS)),
                                                BestBidPrice == null
                                                ? (double?)null
                                                : Math.Round(BestBidPrice.Value, NUMBER_OF_SIGNIFICANT_DIGITS)),
                                            Math.Round(PositionQuantity, NUMBER_OF_SIGNIFICANT_DIGITS)),
                                        CustomPriceDistance),
                                    CustomPriceType),
                                PlainTextPrice),
                            PriceTypeInfo),
                        IsVolumeImplied),
                    IsPriceIncreasedWithDistance),
                IsTradeSideHighlightingNeeded);
        }

        /// <summary>
        /// An argument that is not a PriceData becomes null through the as cast, so the typed
        /// overload returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as PriceData);
        }

        #region IComparable<PriceData> Members

        /// <summary>
        /// Orders only by NormalizedPrice through DoubleUtility.Compare; other must not be null, as
        /// its property is read without a check.
        /// </summary>
        public int CompareTo(PriceData other)
        {
            return DoubleUtility.Compare(NormalizedPrice,
                other.NormalizedPrice);
        }

        #endregion

        #region IEquatable<PriceData> Members

        /// <summary>
        /// A null argument gives false and the same reference gives true before any field is read.
        /// The four doubles go through DoubleUtility.Compare, while the decimal, nullable int,
        /// enums, string and flags use ==, so PositionQuantity 1.0m equals 1.00m and strings
        /// compare by content.
        /// </summary>
        public bool Equals(PriceData other)
        {
            if (other == null) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }

            return DoubleUtility.Compare(DecimalPrice,
                       other.DecimalPrice) == 0 &&
                DoubleUtility.Compare(NormalizedPrice,
                    other.NormalizedPrice) == 0 &&
                DoubleUtility.Compare(BestAskPrice,
                    other.BestAskPrice) == 0 &&
                DoubleUtility.Compare(BestBidPrice,
                    other.BestBidPrice) == 0 &&
                PositionQuantity == other.PositionQuantity &&
                CustomPriceDistance == other.CustomPriceDistance &&
                CustomPriceType == other.CustomPriceType &&
                PlainTextPrice == other.PlainTextPrice &&
                PriceTypeInfo == other.PriceTypeInfo &&
                IsVolumeImplied == other.IsVolumeImplied &&
                IsPriceIncreasedWithDistance == other.IsPriceIncreasedWithDistance &&
                IsTradeSideHighlightingNeeded == other.IsTradeSideHighlightingNeeded;
        }

        #endregion
    }
}
