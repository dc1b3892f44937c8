/*
 * Defines the value types passed to the price formatter, laid out with marshaling attributes so
 * they can cross into unmanaged code. FormatInfoParams nests the price scale, volume scale and
 * display specification, and Create fills one from plain arguments. These are structs, so
 * assigning or passing them copies every field, and a caller's later edits do not reach a stored
 * copy.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Service.PriceFormattingContract
{
    public struct PriceScale
    {
        public Int32 Scale;

        public Int32 Fraction;

        public Int32 Base;
    }

    public struct VolumeScale
    {
        public Int32 ExtraResolution;

        public Int32 ExtraResolutionForHighPrecision;
    }

    public struct PriceDisplaySpecification
    {
        /// <summary>
        /// VariantBool marshals each flag as a 16-bit VARIANT_BOOL, where true is -1 and false is
        /// 0, not as a one-byte or four-byte bool.
        /// </summary>
        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean IsPadded;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean ForceSign;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean EliminateDec0;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean PureText;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean LimitedFractions;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean AllowPlusesForHalves;

        public Int32 NumberOfChars;

        public Byte DisplayMode;

        public Byte FractionDisplayMode;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean RoundDecimal;

        public Byte DecimalSeparator;

        public Int32 NumberExtraResolution;

        public Int32 DecimalPlaces;

        public Int32 AuxDecimalPlaces;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean UseAuxDecimalPlaces;

        [MarshalAs(UnmanagedType.VariantBool)]
        public Boolean UserDefinedDecimalPlaces;
    }

    public struct FormatInfoParams
    {
        public Int32 InfoClassification;

        [MarshalAs(UnmanagedType.Struct)]
        public PriceScale PriceScale;

        [MarshalAs(UnmanagedType.Struct)]
        public VolumeScale VolumeScale;

        [MarshalAs(UnmanagedType.Struct)]
        public PriceDisplaySpecification PriceDisplaySpecification;

        /// <summary>
        /// Only Scale is set on PriceScale, so Fraction and Base keep their default of zero. For
        /// example, Create(1, 2, 0, 0, spec) yields PriceScale {Scale = 2, Fraction = 0, Base = 0}.
        /// </summary>
        public static FormatInfoParams Create(int expressionInfoClass, int priceScale, int volumeExtraResolution, int volumeExtraResolutionForHighPrecision, PriceDisplaySpecification priceDisplaySpecification)
        {
            FormatInfoParams result = new FormatInfoParams();
            result.InfoClassification = expressionInfoClass;
            result.PriceScale.Scale = priceScale;
            result.VolumeScale.ExtraResolution = volumeExtraResolution;
            result.VolumeScale.ExtraResolutionForHighPrecision = volumeExtraResolutionForHighPrecision;
            // The specification is copied in by value, so later changes to the caller's variable
            // do not alter the result.
            result.PriceDisplaySpecification = priceDisplaySpecification;
            return result;
        }
    }
}
