/*
 * Immutable identity of an option pricing context holder: a Guid paired with a year code, month
 * code and option type.
 */
using QUAREVIA.Options.Domain.Data;
using System;

namespace QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract
{
    public sealed class OptionPricingContextHolderIdData
    {
        public OptionPricingContextHolderIdData(
            Guid id,
            Int32 yearCode,
            String monthCode,
            OptionType optionType)
        {
            // No argument is checked, so a null or empty month code is kept as given.
            Id = id;
            YearCode = yearCode;
            MonthCode = monthCode;
            OptionType = optionType;
        }

        public Guid Id { get; private set; }

        public Int32 YearCode { get; private set; }

        public String MonthCode { get; private set; }

        public OptionType OptionType { get; private set; }
    }
}
