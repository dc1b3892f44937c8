/*
 * Turns the shared at-the-money strike output into a yes/no answer for one strike. State,
 * Subscribe and Unsubscribe pass straight through to the wrapped output, and GetValue compares
 * that output's value with the strike given at construction.
 */
using System;

using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Options.OptionWindow.Model.Contract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <summary>
    /// Link to output of "is at the money strike" information.
    /// </summary>
    internal sealed class IsAtTheMoneyStrikeOutput : IOptionValueOutput<bool>
    {
        public IsAtTheMoneyStrikeOutput(IOptionValueOutput<int?> atTheMoneyStrikeOutput, int strike)
        {
            _atTheMoneyStrikeOutput = atTheMoneyStrikeOutput;
            _strike = strike;
        }

        public ValueRequestState State
        {
            get { return _atTheMoneyStrikeOutput.State; }
        }

        public bool GetValue()
        {
            if (State == ValueRequestState.HaveValue)
            {
                // This is a nullable comparison, so a null at-the-money strike gives false. With a
                // strike of 105, a value of 105 gives true and 110 gives false.
                return _atTheMoneyStrikeOutput.GetValue() == _strike;
            }

            return false;
        }

        public void Subscribe()
        {
            _atTheMoneyStrikeOutput.Subscribe();
        }

        public void Unsubscribe()
        {
            _atTheMoneyStrikeOutput.Unsubscribe();
        }

        #region Private members

        private readonly IOptionValueOutput<int?> _atTheMoneyStrikeOutput;
        private readonly int _strike;

        #endregion

    }

}
