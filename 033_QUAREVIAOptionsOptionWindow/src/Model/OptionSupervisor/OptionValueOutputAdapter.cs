/*
 * Adapts a generic subscribable output to the string-valued option output contract. It passes
 * State through and returns the formatted value.
 */
using System;

using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Options.OptionWindow.Model.Contract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    internal sealed class OptionValueOutputAdapter<T> : IOptionValueOutput<string> where T : IComparable<T>, IEquatable<T>
    {
        private readonly ISubscribableValueOutput<T> _output;

        public OptionValueOutputAdapter(ISubscribableValueOutput<T> output)
        {
            _output = output;
        }

        public ValueRequestState State
        {
            get { return _output.State; }
        }

        public string GetValue()
        {
            if (State != ValueRequestState.HaveValue)
            {
                // Null signals no value yet. The empty string below means a value state with no
                // data object, so callers can tell the two cases apart.
                return null;
            }

            OutputData<T> outputData = _output.Value;
            if (outputData != null)
            {
                return outputData.FormattedValue;
            }

            return string.Empty;
        }

        public void Subscribe()
        {
            // Subscribes only from NotSubscribed, so repeated calls do not stack. Unsubscribe, by
            // contrast, always forwards.
            if (State != ValueRequestState.NotSubscribed)
            {
                return;
            }

            _output.Subscribe();
        }

        public void Unsubscribe()
        {
            _output.Unsubscribe();
        }

    }

}
