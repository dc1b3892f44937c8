/*
 * Translates settings and trade records field by field between the COM contract types and the
 * control library types, so the ActiveX wrapper can pass them across. Enum values are mapped
 * explicitly: the contract's Symbol field matches the control's Contract field, and Buy and Sell
 * sides match Bid and Ask. The time resolution is instead matched by member name. GetProperties
 * and GetCOMProperties mirror each other, so a change to one mapping needs the same change in the
 * other.
 */
namespace QUAREVIA.Market.UI.SymbolGroupTS.COM
{
    using System;
    using QUAREVIA.Market.UI.SymbolGroupTS.Controls;

    /// <summary>
    /// Conversion of parameters and types between QUAREVIA.Market.UI.SymbolGroupTS.Controls and 
    /// QUAREVIA.Market.UI.SymbolGroupTS.COMContract
    /// </summary>
    internal static class SymbolGroupTSCOMTypesConverter
    {
        public static Controls.TradeInfo[] GetTrades(COMContract.TradeInfo[] comTrades)
        {
            // Array.ConvertAll returns a new array of the same length, with one converted trade
            // per input element, and throws ArgumentNullException when comTrades is null.
            return Array.ConvertAll<COMContract.TradeInfo, Controls.TradeInfo>(comTrades,
                delegate(COMContract.TradeInfo comTrade)
                    {
                        Controls.TradeInfo trade = new Controls.TradeInfo();
                        trade.Contract = comTrade.Contract;
                        trade.DisplayPrice = comTrade.DisplayPrice;
                        trade.DisplayVolume = comTrade.DisplayVolume;
                        trade.Time = comTrade.Time;

                        // A side value with no case here leaves trade.Side as whatever the new
                        // TradeInfo already holds.
                        switch(comTrade.Side)
                        {
                            case COMContract.TradeSide.Buy:
                                trade.Side = Controls.TradeSide.Bid;
                                break;
                            case COMContract.TradeSide.Sell:
                                trade.Side = Controls.TradeSide.Ask;
                                break;
                            case COMContract.TradeSide.Undefined:
                                trade.Side = Controls.TradeSide.Unknown;
                                break;
                        }
                        return trade;
                    });
        }
        
        public static Controls.SymbolGroupTSProperties GetProperties(
            COMContract.SymbolGroupTSProperties comProperties)
        {
            Controls.SymbolGroupTSProperties properties = new Controls.SymbolGroupTSProperties();

            // When the contract carries no field list, properties.Fields keeps whatever the
            // freshly built object set, rather than becoming an empty array.
            if (comProperties.Fields != null)
            {
                properties.Fields = 
                    new Controls.SymbolGroupTSField[comProperties.Fields.Length];

                for (int i = 0; i < comProperties.Fields.Length; i++)
                {
                    // The output array keeps the input order, so the column order chosen by the
                    // COM client carries over. An unmatched value leaves that slot at the enum's
                    // zero value.
                    switch (comProperties.Fields[i])
                    {
                        case COMContract.SymbolGroupTSField.Price:
                            properties.Fields[i] = Controls.SymbolGroupTSField.Price;
                            break;
                        case COMContract.SymbolGroupTSField.Volume:
                            properties.Fields[i] = Controls.SymbolGroupTSField.Volume;
                            break;
                        case COMContract.SymbolGroupTSField.Symbol:
                            properties.Fields[i] = Controls.SymbolGroupTSField.Contract;
                            break;
                        case COMContract.SymbolGroupTSField.Time:
                            properties.Fields[i] = Controls.SymbolGroupTSField.Time;
                            break;
                    }
                }
            }
            properties.ShowTradesFromTop = comProperties.ShowTradesFromTop;
            properties.MaxItemsCount = comProperties.MaxItemsCount;
            properties.UpdateGridInterval = comProperties.UpdateGridInterval;
            // Resolution is converted through its name, so both enums need members with the same
            // names. A name the control enum lacks makes Enum.Parse throw ArgumentException.
            properties.TimeDisplayResolution = (Controls.TimeResolution)Enum.Parse(typeof(Controls.TimeResolution), comProperties.TimeDisplayResolution.ToString());
            return properties;
        }

        public static COMContract.SymbolGroupTSProperties GetCOMProperties(
            Controls.SymbolGroupTSProperties properties)
        {
            COMContract.SymbolGroupTSProperties comProperties = new COMContract.SymbolGroupTSProperties();

            if (properties.Fields != null)
            {
                comProperties.Fields =
                    new COMContract.SymbolGroupTSField[properties.Fields.Length];

                for (int i = 0; i < properties.Fields.Length; i++)
                {
                    // Contract here corresponds to Symbol on the COM side, the one name among
                    // these cases that differs between the two field enums.
                    switch (properties.Fields[i])
                    {
                        case Controls.SymbolGroupTSField.Price:
                            comProperties.Fields[i] = COMContract.SymbolGroupTSField.Price;
                            break;
                        case Controls.SymbolGroupTSField.Volume:
                            comProperties.Fields[i] = COMContract.SymbolGroupTSField.Volume;
                            break;
                        case Controls.SymbolGroupTSField.Contract:
                            comProperties.Fields[i] = COMContract.SymbolGroupTSField.Symbol;
                            break;
                        case Controls.SymbolGroupTSField.Time:
                            comProperties.Fields[i] = COMContract.SymbolGroupTSField.Time;
                            break;
                    }
                }
            }
            // Scalar settings are copied unchanged, so ranges such as MaxItemsCount are not
            // checked here.
            comProperties.ShowTradesFromTop = properties.ShowTradesFromTop;
            comProperties.MaxItemsCount = properties.MaxItemsCount;
            comProperties.UpdateGridInterval = properties.UpdateGridInterval;
            // This is the same name-based conversion as in GetProperties, in the other direction.
            comProperties.TimeDisplayResolution = (COMContract.TimeResolution)Enum.Parse(typeof(COMContract.TimeResolution), properties.TimeDisplayResolution.ToString());

            return comProperties;
        }
    }
}
