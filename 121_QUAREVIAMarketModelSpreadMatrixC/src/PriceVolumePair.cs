/*
 * Models one side of a quote (a price with combined, explicit and implied volumes) and a bid/ask
 * quote built from two such sides plus a traded volume. PRICE_NOT_SET and VOLUME_NOT_INITIALIZED
 * mean that a field carries no update. So ApplyPair merges only the fields an incoming value
 * carries, and the change checks skip the rest. PRICE_INVALID_VALUE is stored as a price but
 * clears all volumes. Both types are mutable structs, so their Apply and Reset methods must run on
 * the stored variable, not on a copy.
 */
using System.Diagnostics;

using static QUAREVIA.Market.Model.SpreadMatrixContract.PriceVolumePair;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    [DebuggerDisplay(
        "Price: {Price} | " +
        "CombinedVolume: {CombinedVolume} | " +
        "ExplicitVolume: {ExplicitVolume} | " +
        "ImpliedVolume: {ImpliedVolume}")]
    public struct PriceVolumePair
    {
        /// <summary>
        /// Marks a price that was never received. ApplyPrice and ApplyPair never copy it over a
        /// stored price, and only ClearPrice stores it.
        /// </summary>
        public const double PRICE_NOT_SET = 2147483648d;
        /// <summary>
        /// Unlike PRICE_NOT_SET, this value is stored as the price and wipes all three volumes.
        /// </summary>
        public const double PRICE_INVALID_VALUE = int.MinValue;
        public const decimal VOLUME_NOT_INITIALIZED = decimal.MinValue;
        public const double InvalidPrice = PRICE_INVALID_VALUE;
        public const decimal InvalidVolume = VOLUME_NOT_INITIALIZED;

        public static bool IsInvalidPrice(double price)
        {
            return IsValidPrice(price) == false;
        }

        public static bool IsValidPrice(double price)
        {
            // Both sentinels count as invalid; every other value is valid.
            return price != PRICE_NOT_SET && price != PRICE_INVALID_VALUE;
        }

        /// <summary>
        /// Sets only the price and leaves the volumes at the not-initialized sentinel, so applying
        /// this pair changes nothing but the price.
        /// </summary>
        public PriceVolumePair(double price) : this()
        {
            Price = price;
            CombinedVolume = VOLUME_NOT_INITIALIZED;
            ExplicitVolume = VOLUME_NOT_INITIALIZED;
            ImpliedVolume = VOLUME_NOT_INITIALIZED;
        }

        public PriceVolumePair(double price, decimal combinedVolume, decimal explicitVolume, decimal impliedVolume)
            : this()
        {
            Price = price;
            CombinedVolume = combinedVolume;
            ExplicitVolume = explicitVolume;
            ImpliedVolume = impliedVolume;
        }

        public static PriceVolumePair Uninitialized
        {
            get
            {
                return new PriceVolumePair(PRICE_NOT_SET, VOLUME_NOT_INITIALIZED, VOLUME_NOT_INITIALIZED, VOLUME_NOT_INITIALIZED);
            }
        }

        public double Price { get; private set; }
        public decimal CombinedVolume { get; private set; }
        public decimal ExplicitVolume { get; private set; }
        public decimal ImpliedVolume { get; private set; }

        public void ApplyPair(PriceVolumePair pair)
        {
            ApplyPair(pair.Price, pair.CombinedVolume, pair.ExplicitVolume, pair.ImpliedVolume);
        }

        public void ApplyPrice(double price)
        {
            // An invalid price clears the volumes and is then stored. PRICE_NOT_SET leaves
            // everything unchanged.
            if (price == PRICE_INVALID_VALUE)
                ClearVolumes();

            if (price != PRICE_NOT_SET)
                Price = price;
        }

        public void ApplyPair(double price, decimal combinedVolume, decimal explicitVolume, decimal impliedVolume)
        {
            // Each field is copied only when it is not its sentinel. For example, applying (101.5,
            // unset, 7, unset) to (100, 3, 2, 1) gives (101.5, 3, 7, 1).
            if(price != PRICE_NOT_SET)
                Price = price;

            if (combinedVolume != VOLUME_NOT_INITIALIZED)
                CombinedVolume = combinedVolume;

            if (explicitVolume != VOLUME_NOT_INITIALIZED)
                ExplicitVolume = explicitVolume;

            if (impliedVolume != VOLUME_NOT_INITIALIZED)
                ImpliedVolume = impliedVolume;
            
            // This check runs last, so an invalid price also clears volumes that this same call
            // has just copied in.
            if (price == PRICE_INVALID_VALUE)
                ClearVolumes();
        }

        public void ClearVolumes()
        {
            CombinedVolume = VOLUME_NOT_INITIALIZED;
            ExplicitVolume = VOLUME_NOT_INITIALIZED;
            ImpliedVolume = VOLUME_NOT_INITIALIZED;
        }

        public void ClearPrice()
        {
            Price = PRICE_NOT_SET;
        }

        public bool IsPriceChanged(PriceVolumePair pair)
        {
            // True when the incoming price is set and differs from the stored one. An incoming
            // invalid price over a valid one counts as a change.
            return pair.Price != PRICE_NOT_SET && pair.Price != Price;
        }

        public bool AreVolumesChanged(PriceVolumePair pair)
        {
            // Checks all three volumes and skips any that are at the sentinel in pair, so a pair
            // carrying no volumes never reports a change.
            var changed = false;

            if (pair.CombinedVolume != VOLUME_NOT_INITIALIZED &&
                pair.CombinedVolume != CombinedVolume)
            {
                changed = true;
            }

            if (pair.ExplicitVolume != VOLUME_NOT_INITIALIZED &&
                pair.ExplicitVolume != ExplicitVolume)
            {
                changed = true;
            }

            if (pair.ImpliedVolume != VOLUME_NOT_INITIALIZED &&
                pair.ImpliedVolume != ImpliedVolume)
            {
                changed = true;
            }

            return changed;
        }
    }

    /// <summary>
    /// Bid and ask sides are private and exposed only through getters, so every update goes through
    /// the Apply methods and their sentinel rules.
    /// </summary>
    [DebuggerDisplay("Bid: p {BidPrice} cv {BidCombinedVolume} | Ask: p {AskPrice} cv {AskCombinedVolume}")]
    public struct QuoteData
    {
        private PriceVolumePair _bidPair;
        private PriceVolumePair _askPair;

        public QuoteData(
            PriceVolumePair bid,
            PriceVolumePair ask,
            decimal tradedVolume)
            : this()
        {
            _bidPair = bid;
            _askPair = ask;
            TradeVolume = tradedVolume;
        }

        public QuoteData(
            PriceVolumePair bid,
            PriceVolumePair ask)
            : this()
        {
            _bidPair = bid;
            _askPair = ask;
            // With no traded volume given, the sentinel is used, so applying this quote leaves the
            // stored traded volume unchanged.
            TradeVolume = VOLUME_NOT_INITIALIZED;
        }

        public static QuoteData Uninitialized
        {
            get
            {
                return new QuoteData(PriceVolumePair.Uninitialized, PriceVolumePair.Uninitialized, VOLUME_NOT_INITIALIZED);
            }
        }

        #region Ask values

        public double AskPrice { get { return _askPair.Price; } }
        public decimal AskCombinedVolume { get { return _askPair.CombinedVolume; } }
        public decimal AskExplicitVolume { get { return _askPair.ExplicitVolume; } }
        public decimal AskImpliedVolume { get { return _askPair.ImpliedVolume; } }

        #endregion Ask values

        #region Bid values

        public double BidPrice { get { return _bidPair.Price; } }
        public decimal BidCombinedVolume { get { return _bidPair.CombinedVolume; } }
        public decimal BidExplicitVolume { get { return _bidPair.ExplicitVolume; } }
        public decimal BidImpliedVolume { get { return _bidPair.ImpliedVolume; } }

        #endregion Bid values

        public decimal TradeVolume { get; private set; }

        public void ApplyQuoteData(QuoteData quoteData)
        {
            // Merges field by field; sentinels in quoteData keep the current values.
            _askPair.ApplyPair(quoteData._askPair);
            _bidPair.ApplyPair(quoteData._bidPair);
            ApplyTradedVolume(quoteData.TradeVolume);
        }

        public void ApplyAskPrice(double price)
        {
            _askPair.ApplyPrice(price);
        }

        public void ApplyBidPrice(double price)
        {
            _bidPair.ApplyPrice(price);
        }

        public void ApplyAsk(PriceVolumePair pair)
        {
            _askPair.ApplyPair(pair);
        }

        public void ApplyBid(PriceVolumePair pair)
        {
            _bidPair.ApplyPair(pair);
        }

        public void ApplyTradedVolume(decimal tradeVolume)
        {
            if (tradeVolume != VOLUME_NOT_INITIALIZED)
                TradeVolume = tradeVolume;
        }

        /// <summary>
        /// Leaves the traded volume untouched; ResetTradedVolume clears it separately.
        /// </summary>
        public void ResetVolumes()
        {
            _bidPair.ClearVolumes();
            _askPair.ClearVolumes();
        }

        public void ResetTradedVolume()
        {
            TradeVolume = VOLUME_NOT_INITIALIZED;
        }

        public void ResetPrices()
        {
            _bidPair.ClearPrice();
            _askPair.ClearPrice();
        }

        public MarketDataChangeType Compare(QuoteData quoteData)
        {
            // Flags are combined with OR, so a new ask price plus a new bid volume gives BestAsk |
            // BestBidVolume. This compares against the incoming quote, so it shows what
            // ApplyQuoteData would change only if it runs before that call.
            var result = MarketDataChangeType.None;

            if (_askPair.IsPriceChanged(quoteData._askPair))
                result = result | MarketDataChangeType.BestAsk;

            if (_bidPair.IsPriceChanged(quoteData._bidPair))
                result = result | MarketDataChangeType.BestBid;

            if (_askPair.AreVolumesChanged(quoteData._askPair))
                result = result | MarketDataChangeType.BestAskVolume;

            if (_bidPair.AreVolumesChanged(quoteData._bidPair))
                result = result | MarketDataChangeType.BestBidVolume;

            // A traded volume at the sentinel in quoteData is ignored, as the price and volume
            // checks do.
            if (quoteData.TradeVolume != VOLUME_NOT_INITIALIZED &&
                quoteData.TradeVolume != TradeVolume)
            {
                result = result | MarketDataChangeType.TradedVolume;
            }

            return result;
        }
    }
}
