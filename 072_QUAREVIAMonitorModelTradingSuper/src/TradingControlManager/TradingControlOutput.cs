using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.TradingControlManager
{
    /// <summary>
    /// Represents the output of an calculation due to a calculation request.
    /// </summary>
    /// <typeparam name="T"> value type </typeparam>
    public sealed class TradingControlOutput<T> : IValueOutput<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TradingControlOutput{T}"/> class.
        /// </summary>
        /// <param name="value"> The calculated value of the output.</param>
        public TradingControlOutput(T value)
        {
            // The value is stored as given, with no null check, so a null reference value is kept
            // and returned.
            this.Value = value;
        }

        #region IValueOutput<T> Members

        /// <summary>
        /// Gets the calculated value of the output.
        /// </summary>
        public T Value { get; internal set; }

        /// <summary>
        /// Gets the calculated value of the output.
        /// </summary>
        object IValueOutput.Value
        {
            get
            {
                // For a value type T this boxes the value on every read of the non-generic
                // property.
                return this.Value;
            }
        }

        #endregion
    }

}
