// Replacement of ADODB, Microsoft's record-set library (what part 017 calls). A connection to a provider
// named by the connection string ("Provider=name; ..."). Providers are registered by name; a provider
// answers each command text by filling the recordset that asked for it.
using System;
using System.Collections.Generic;

namespace ADODB
{
    /// <summary>
    /// Answers a command sent through a connection: appends the fields and adds the rows to the recordset.
    /// Returns null on success, or the error of the command.
    /// </summary>
    public delegate Error ProviderCommandHandler(string commandText, Recordset recordset);

    /// <summary>Connection to a provider.</summary>
    public interface _Connection
    {
        /// <summary>Seconds a command may take.</summary>
        int CommandTimeout { get; set; }

        /// <summary>Opens the connection to the provider the connection string names.</summary>
        void Open(string connectionString, string userId, string password, int options);

        void Close();
    }

    /// <summary>The connection class.</summary>
    public class ConnectionClass : _Connection
    {
        private static readonly Dictionary<string, ProviderCommandHandler> _providers =
            new Dictionary<string, ProviderCommandHandler>(StringComparer.OrdinalIgnoreCase);

        private ProviderCommandHandler _provider;

        /// <summary>Registers (or, with null, removes) the provider of the given name.</summary>
        public static void RegisterProvider(string name, ProviderCommandHandler provider)
        {
            lock (_providers)
            {
                if (provider == null)
                    _providers.Remove(name);
                else
                    _providers[name] = provider;
            }
        }

        public int CommandTimeout { get; set; }

        public void Open(string connectionString, string userId, string password, int options)
        {
            if (_provider != null)
                throw new InvalidOperationException("The connection is already open.");

            string name = getProviderName(connectionString);
            ProviderCommandHandler provider;
            lock (_providers)
            {
                _providers.TryGetValue(name ?? string.Empty, out provider);
            }
            if (provider == null)
                throw new InvalidOperationException(string.Format("No provider '{0}' is registered.", name));
            _provider = provider;
        }

        public void Close()
        {
            if (_provider == null)
                throw new InvalidOperationException("The connection is not open.");
            _provider = null;
        }

        /// <summary>Sends the command text to the provider, which fills the recordset.</summary>
        internal Error Execute(string commandText, Recordset recordset)
        {
            var provider = _provider;
            if (provider == null)
                throw new InvalidOperationException("The connection is not open.");
            return provider(commandText, recordset);
        }

        /// <summary>The value of "Provider=" in a connection string of "key=value" pairs separated by ';'.</summary>
        private static string getProviderName(string connectionString)
        {
            foreach (var part in (connectionString ?? string.Empty).Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals > 0 && part.Substring(0, equals).Trim().Equals("Provider", StringComparison.OrdinalIgnoreCase))
                    return part.Substring(equals + 1).Trim();
            }
            return null;
        }
    }
}
