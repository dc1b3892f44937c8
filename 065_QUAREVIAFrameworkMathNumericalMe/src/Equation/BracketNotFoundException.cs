using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Represents exceptions have been thrown because of bracket was not found within current bounds.
    /// </summary>
    public sealed class BracketNotFoundException : ArithmeticException
    {
        /// <summary>
        /// HResult of exception.
        /// </summary>
        /// <remarks>
        /// The constant is an analog of E_BRACKET_NOT_FOUND from ErrorCode.h of Core.Utility module. 
        /// It's hard to extract it to the shared sources because of they are compiled into Core.Utility
        /// and Math.NumericalMethods assemblies and it can probably cause troubles with the strong
        /// naming of the Core.Utility assembly.
        /// </remarks>
        private const int BRACKET_NOT_FOUND_HRESULT = unchecked((int)0xA0070216);

        /// <summary>
        /// Initializes a new instance of the <see cref="BracketNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BracketNotFoundException(string message)
            : base(message)
        {
            // Callers can tell this failure apart from other ArithmeticExceptions by HResult as
            // well as by type.
            HResult = BRACKET_NOT_FOUND_HRESULT;
        }
    }
}
