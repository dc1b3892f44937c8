/*
 * Immutable value holding an option's full symbol, option type and integer strike; Empty pairs an
 * empty symbol with Call and int.MinValue as its no-value marker.
 */
namespace QUAREVIA.Options.OptionWindow.Domain
{
    using QUAREVIA.Options.Domain.Data;

    internal sealed class SymbolSpecification
    {
        public static readonly SymbolSpecification Empty = new SymbolSpecification(string.Empty, OptionType.Call, int.MinValue);

        public SymbolSpecification(string fullOptionSymbol, OptionType optionType, int strike)
        {
            this.FullSymbol = fullOptionSymbol;
            this.OptionType = optionType;
            this.Strike = strike;
        }

        public string FullSymbol { get; private set; }

        public OptionType OptionType { get; private set; }

        public int Strike { get; private set; }
    }
}
