using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.SymbolSearch.Client.Layout
{

    /// <summary>
    /// Base layout configuration
    /// </summary>
    public abstract class BaseLayoutConfiguration
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, which XML deserialization needs;
        /// such an instance must not touch SymbolSearchControl.
        /// </summary>
        private readonly SymbolSearchControl _symbolSearchControl;

        /// <summary>
        /// Get particular layout from SymbolSearchControl
        /// </summary>
        public abstract void GetLayoutFromControl();

        /// <summary>
        /// Apply particular layout to SymbolSearchControl
        /// </summary>
        public abstract void ApplyLayoutToControl();

        /// <summary>
        /// Serialize particular layout
        /// </summary>
        public abstract string Serialize();

        /// <summary>
        /// Deserialize particular layout
        /// </summary>
        /// <param name="xml">XML for deserialization</param>
        public abstract void Deserialize(string xml);

        /// <summary>
        /// Initialize object of <see cref="BaseLayoutConfiguration"/>
        /// </summary>
        public BaseLayoutConfiguration()
        {
        }

        /// <summary>
        /// Initialize object of <see cref="BaseLayoutConfiguration"/>
        /// </summary>
        /// <param name="symbolSearchControl">Symbol search control for associating</param>
        public BaseLayoutConfiguration(SymbolSearchControl symbolSearchControl)
        {
            // Throws on a null control, so every instance built by this constructor has a usable
            // SymbolSearchControl.
            QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchControl, "symbolSearchControl");
            _symbolSearchControl = symbolSearchControl;
        }

        /// <summary>
        /// Access to the Symbol Search control
        /// </summary>
        protected SymbolSearchControl SymbolSearchControl
        {
            get { return _symbolSearchControl; }
        }
    }
}
