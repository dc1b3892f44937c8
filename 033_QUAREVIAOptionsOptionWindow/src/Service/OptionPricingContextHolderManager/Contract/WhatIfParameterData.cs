/*
 * Immutable carrier for one set of what-if pricing inputs, identified by a group Guid, year code,
 * month code and option type. The underlying price, volatility, implied volatility shift, interest
 * rate and days to expiration arrive already formatted as strings. This type does no parsing or
 * validation and keeps whatever text it receives, including null or empty.
 */
using QUAREVIA.Options.Domain.Data;
using System;

namespace QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract
{
    public sealed class WhatIfParameterData
    {
        public WhatIfParameterData(
            Guid groupId,
            Int32 yearCode,
            String monthCode,
            OptionType optionType,
            String formattedUnderlyingPrice,
            String formattedVolatility,
            String formattedImpliedVolatilityShift,
            String formattedInterestRate,
            String formattedDaysToExpiration)
        {
            // Setters are private and assigned only here, so an instance never changes after
            // construction.
            GroupId = groupId;
            YearCode = yearCode;
            MonthCode = monthCode;
            OptionType = optionType;
            FormattedUnderlyingPrice = formattedUnderlyingPrice;
            FormattedVolatility = formattedVolatility;
            FormattedImpliedVolatilityShift = formattedImpliedVolatilityShift;
            FormattedInterestRate = formattedInterestRate;
            FormattedDaysToExpiration = formattedDaysToExpiration;
        }

        public Guid GroupId { get; private set; }

        public Int32 YearCode { get; private set; }

        public String MonthCode { get; private set; }

        public OptionType OptionType { get; private set; }

        /// <summary>
        /// Kept as display text rather than numbers; turning these strings back into values is left
        /// to the code that reads them.
        /// </summary>
        public String FormattedUnderlyingPrice { get; private set; }

        public String FormattedVolatility { get; private set; }

        public String FormattedImpliedVolatilityShift { get; private set; }

        public String FormattedInterestRate { get; private set; }

        public String FormattedDaysToExpiration { get; private set; }
    }
}
