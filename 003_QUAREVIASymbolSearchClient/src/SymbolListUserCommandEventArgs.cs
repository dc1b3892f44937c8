using System;

namespace QUAREVIA.SymbolSearch.Client
{
    /// <summary>
    /// Event arguments passed to SymbolListUserCommand event.
    /// </summary>
    public class SymbolListUserCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Command from user.
        /// </summary>
        public readonly SymbolListCommand Command;

        /// <summary>
        /// Symbol selected.
        /// </summary>
        public readonly String QuareviaFullSymbolName;

        /// <summary>
        /// Exchange name for exchange to stream.
        /// </summary>
        public readonly String ExchangeName;

        /// <summary>
        /// Is exchange enabled for the <see cref="ExchangeName"/>.
        /// </summary>
        public readonly Boolean? IsExchangeEnabled;

        /// <summary/>
        public SymbolListUserCommandEventArgs(SymbolListCommand command, String quareviaFullSymbolName, String exchangeName, Boolean isExchangeEnabled)
        {
            Command = command;
            QuareviaFullSymbolName = quareviaFullSymbolName;
            ExchangeName = exchangeName;
            // The constructor always takes a non-null bool, so this nullable field is never null
            // when set here.
            IsExchangeEnabled = isExchangeEnabled;
        }

        /// <summary/>
        public override String ToString()
        {
            // The symbol comes first, for example "ABC@Trade" for symbol ABC and command Trade.
            return String.Format("{1}@{0}", Command, QuareviaFullSymbolName);
        }
    }
}
