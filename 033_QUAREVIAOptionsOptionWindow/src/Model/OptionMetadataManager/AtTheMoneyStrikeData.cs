/*
 * Holds one strike and whether the row flags it as the at-the-money strike; Empty uses
 * int.MinValue with false for "no strike found".
 */
namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager
{
    internal sealed class AtTheMoneyStrikeData
    {
        public static AtTheMoneyStrikeData Empty = new AtTheMoneyStrikeData(int.MinValue, false);

        public AtTheMoneyStrikeData(int strike, bool isAtTheMoneyStrike)
        {
            this.Strike = strike;
            this.IsAtTheMoneyStrike = isAtTheMoneyStrike;
        }

        public int Strike { get; private set; }

        public bool IsAtTheMoneyStrike { get; private set; }
    }
}
