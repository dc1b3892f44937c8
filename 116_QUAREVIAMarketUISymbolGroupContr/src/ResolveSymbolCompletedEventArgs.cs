using System;
using System.ComponentModel;

namespace QUAREVIA.Market.UI.SymbolGroup.Controls
{
    /// <summary>
    /// Represents the event data used for asynchronous symbol resolution methods.
    /// </summary>
    public sealed class ResolveSymbolCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly string _proposedName;
        private readonly SymbolInfo _symbolInfo;
        private readonly string _errorMessage;
        private readonly bool _isResolved;

        /// <summary>
        /// Constructs the event data.
        /// </summary>
        /// <param name="proposedName">Initial symbol name.</param>
        /// <param name="displayInfo">Resulting symbol information which may be <see langword="null"/>.</param>
        /// <param name="errorMessage">Error message which should be displayed to a user.</param>
        /// <seealso cref="ProposedName"/>
        /// <seealso cref="Result"/>
        /// <seealso cref="IsResolved"/>
        /// <seealso cref="ErrorMessage"/>
        public ResolveSymbolCompletedEventArgs(string proposedName, SymbolInfo displayInfo, string errorMessage)
            : this(proposedName, displayInfo, null, false)
        {
            // This failure carries a message but no Exception, so Error stays null and the getters
            // do not throw. isResolved is false whatever displayInfo holds.
            _errorMessage = errorMessage;
        }

        /// <summary>
        /// Constructs the event data.
        /// </summary>
        /// <param name="proposedName">Initial symbol name.</param>
        /// <param name="symbolInfo">Symbol information for the initial symbol name.</param>
        /// <seealso cref="ProposedName"/>
        /// <seealso cref="Result"/>
        /// <seealso cref="IsResolved"/>
        public ResolveSymbolCompletedEventArgs(string proposedName, SymbolInfo symbolInfo)
            : this(proposedName, symbolInfo, null, true)
        {
        }

        /// <summary>
        /// Constructs the event data.
        /// </summary>
        /// <param name="proposedName">Initial symbol name. It cannot not be <see langword="null"/> or zero length.</param>
        /// <param name="symbolInfo">Symbol information for the initial symbol name.</param>
        /// <param name="error">An <see cref="Exception"/> instance representing occurred error or <see langword="null"/> if an error has not occurred.</param>
        /// <param name="isResolved">Indicates whether the specified symbol name has been successfully resolved.</param>
        /// <seealso cref="ProposedName"/>
        /// <seealso cref="Result"/>
        /// <seealso cref="IsResolved"/>
        public ResolveSymbolCompletedEventArgs(string proposedName, SymbolInfo symbolInfo, Exception error, bool isResolved)
            : base(error, false, null)
        {
            // A name is required even for failed resolutions, so ProposedName is never null or
            // empty.
            if (String.IsNullOrEmpty(proposedName))
                throw new ArgumentException("The proposed symbol name is null or empty.", "proposedName");
            _isResolved = isResolved;
            _proposedName = proposedName;
            _symbolInfo = symbolInfo;
        }

        /// <summary>
        /// An initial symbol name.
        /// </summary>
        /// <seealso cref="Result"/>
        /// <seealso cref="IsResolved"/>
        public string ProposedName
        {
            get
            {
                // When an Error was supplied, this throws a TargetInvocationException that wraps
                // it. Every getter here does the same, so a failed resolution exposes none of its
                // fields.
                RaiseExceptionIfNecessary();
                return _proposedName;
            }
        }

        /// <summary>
        /// Symbol information for the initial symbol name.
        /// </summary>
        /// <seealso cref="IsResolved"/>
        /// <seealso cref="ProposedName"/>
        public SymbolInfo Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _symbolInfo;
            }
        }

        /// <summary>
        /// Indicates whether the initial symbol name is resolved.
        /// </summary>
        /// <seealso cref="Result"/>
        /// <seealso cref="ProposedName"/>
        public bool IsResolved
        {
            get
            {
                RaiseExceptionIfNecessary();
                // A null symbol is never reported as resolved, even when isResolved was passed as
                // true.
                if (_symbolInfo == null)
                    return false;
                return _isResolved;
            }
        }

        /// <summary>
        /// Provides an error message which should be displayed to the trader.
        /// </summary>
        /// <seealso cref="Result"/>
        /// <seealso cref="ProposedName"/>
        public string ErrorMessage
        {
            get
            {
                RaiseExceptionIfNecessary();
                // The constructors without an error message leave the field null. An empty string
                // is returned instead, so callers never get null.
                return _errorMessage ?? string.Empty;
            }
        }
    }
}
