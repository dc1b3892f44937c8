using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Trading.FxQuoteboard.Controller;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.DeferredCommands
{
    /// <summary>
    /// Defines command types supported by the Quoteboard that can be issued by QUAREVIA Window where the Quoteboard is attached;
    /// for example, while open in a window, by adding a symbol from QUAREVIA one click trading panel, or the position window, etc.
    /// If the command is issued while the window is active, it is applied immediately; otherwise it is deferred until
    /// the window is activated. The concept was introduced for supporting deferred commands on context switch
    /// (e.g., on tab switch within QUAREVIA folder, if the window is docked) at Quote Skylight.
    /// </summary>
    internal enum CommandType
    {
        /// <summary>
        /// Each command reports one of these values through CommandType; adding a command type
        /// means adding a value here.
        /// </summary>
        AddSymbol,
        AddOrFocusSymbol,
        ApplyAccount,
    }

    /// <summary>
    /// Represents deferred FxQuoteboard command.
    /// </summary>
    internal interface IFxQuoteboardCommand : IArchiveSerializable
    {
        /// <summary>
        /// Tells which command this is, for example to pick the constructor when reading it back
        /// from an archive.
        /// </summary>
        CommandType CommandType { get; }
        /// <summary>
        /// Runs against the controller once the window is active; the command keeps all the data it
        /// needs.
        /// </summary>
        void Execute(FxQuoteboardController controller);
    }
}
