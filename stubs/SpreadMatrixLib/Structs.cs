// Stand-in for SpreadMatrixLib, the host application's type library of the spread matrix (a COM type
// library of the native host). Structures; the library's booleans are ints (non-zero is true).
using System;
using System.Runtime.InteropServices;

namespace SpreadMatrixLib
{
    /// <summary>Quote request of a contract or formula.</summary>
    public struct STickRequest
    {
        public string contractStr;
        /// <summary>An <see cref="ETickFilter"/> value.</summary>
        public int filter;
    }

    /// <summary>One tick of a request; the host passes them as a block of consecutive structures.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct STick
    {
        public int requestID;
        public ETickType type;
        public double price;
        public decimal combinedDOM;
        public decimal explicitDOM;
        public decimal impliedDOM;
        public decimal totalTradedVolume;
    }

    /// <summary>Price scale of a request.</summary>
    public struct PriceScaleCOM
    {
        public int scale;
        public int fraction;
        public int @base;
    }

    /// <summary>Volume scale of a request.</summary>
    public struct VolumeScaleCOM
    {
        public int nExtraResolution;
        public int nExtraResolutionForHighPrecision;
    }

    /// <summary>How prices of a request are displayed.</summary>
    public struct PriceDisplaySpecCOM
    {
        public int bPadded;
        public int bForceSign;
        public int bEliminateDec0;
        public int bPureText;
        public int bLimitedFractions;
        public int bAllowPlusesForHalves;
        public int nChars;
        public byte displayMode;
        public byte fractionDisplayMode;
        public int roundDecimal;
        public int decimalSeparator;
        public int nExtraResolution;
        public int decimalPlaces;
        public int auxDecimalPlaces;
        public int useAuxDecimalPlaces;
        public int userDefinedDecimalPlaces;
    }

    /// <summary>Price format parameters of a request.</summary>
    public struct FormatInfoParamsCOM
    {
        public int infoClassification;
        public PriceScaleCOM priceScale;
        public VolumeScaleCOM volumeScale;
        public PriceDisplaySpecCOM priceDisplaySpec;
    }

    /// <summary>Position and working orders of a contract in the trading account.</summary>
    public struct SStatistic
    {
        public decimal openPositionSize;
        public string openPositionShortDescription;
        public string openPositionDescriptionForTooltip;
        public string openPositionTitleForTooltip;
        public string outrightClearingPositionDescriptionForTooltip;
        public string outrightClearingPositionTitleForTooltip;
        public string manualPositionNoticeForTooltip;
        public decimal workingOrdersBuyLots;
        public double[] buyOrderPrices;
        public decimal workingOrdersSellLots;
        public double[] sellOrderPrices;
    }

    /// <summary>Trading enablements of a contract.</summary>
    public struct SSpreadMatrixTREnablements
    {
        public int isContractSelectable;
        public int isMarketOrdersAllowed;
        public int isLimitOrdersAllowed;
    }

    /// <summary>One leg of a spread expression.</summary>
    public struct LegInfo
    {
        public string Commodity;
        public string RawName;
        public string RootSymbol;
        public EContractType ContractType;
        public int IsPitContract;
        public double TradeRatio;
        public double PriceMultiplier;
        public string CommodityDescription;
        public string CommodityDisplayShort;
        public string CommodityDisplayLong;
        public string ContractDescription;
        public string OperatorName;
        /// <summary>Study string of the leg with a placeholder for the symbol.</summary>
        public string StudyStringTemplate;
    }
}
