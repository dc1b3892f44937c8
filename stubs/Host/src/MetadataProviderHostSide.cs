// Stand-in for the native host application (not part of this code and not rebuilt): the host's use of
// the instrument metadata provider (038's MetadataProvider) through its COM interfaces.

using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Calls a created metadata provider as the host does: hands it its callback (connection
    /// status), starts it, asks it for exchanges and instruments, and shuts it down when disposed.
    /// </summary>
    /// <remarks>
    /// The provider declares the host's type library interfaces itself (embedded interop types,
    /// which the compiler hides from other assemblies), so the host calls them by name.
    /// </remarks>
    public sealed class MetadataProviderHostSide : IDisposable
    {
        private const string LIBRARY_NAMESPACE = "DotNetComponentsLib.";

        private readonly object _provider;
        private readonly Assembly _library;
        private int _lastRequestId;
        private bool _disposed;

        /// <summary>
        /// Hands <paramref name="provider"/> the host's callback and starts it.
        /// </summary>
        public MetadataProviderHostSide(object provider)
        {
            _provider = QUAREVIAUtils.EnsureArgumentNotNull(provider, "provider");
            _library = provider.GetType().Assembly;

            Call(_provider, "SetCallback", HostComCallback.Create(LibraryType("IMetadataProviderCallback"), (method, arguments) =>
            {
                Log.Info("[MetadataProviderHostSide] IMS connected: {0}.", arguments[0]);
                EventsHelper.InvokeEventHandler(ConnectionStatusChanged, this, EventArgs.Empty);
            }));
            Call(_provider, "Start");
        }

        /// <summary>Raised on the provider's thread when the IMS connection comes or goes.</summary>
        public event EventHandler ConnectionStatusChanged;

        /// <summary>Whether the provider is connected to the IMS.</summary>
        public bool IsConnected
        {
            get { return (bool)Call(_provider, "IsConnected"); }
        }

        /// <summary>Asks for the exchanges; the data are the library's <c>ExchangeInfo</c>.</summary>
        public HostMetadataRequest GetExchangeList()
        {
            return new HostMetadataRequest(this, Call(_provider, "GetExchangeList", ++_lastRequestId), LibraryType("ExchangeInfo"));
        }

        /// <summary>
        /// Asks for the futures of a symbol prefix (and country, none for any); the data are the
        /// library's <c>InstrumentInfo</c>.
        /// </summary>
        public HostMetadataRequest GetInstrumentsByPrefix(string prefix, string countryCode)
        {
            object parameters = Activator.CreateInstance(LibraryType("InstrumentsByPrefixRequestParams"));
            setField(parameters, "Prefix", prefix);
            setField(parameters, "CountryCode", countryCode);
            setField(parameters, "InstrumentListType", (byte)Market.Domain.Metadata.Instrument.InstrumentListType.Futures);
            return new HostMetadataRequest(this, Call(_provider, "GetInstrumentsByPrefix", ++_lastRequestId, parameters), LibraryType("InstrumentInfo"));
        }

        /// <summary>Shuts the provider down.</summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                Call(_provider, "Shutdown");
            }
        }

        /// <summary>A type of the provider's declaration of the host's type library.</summary>
        public Type LibraryType(string name)
        {
            return _library.GetType(LIBRARY_NAMESPACE + name, true);
        }

        /// <summary>A field of a structure of the host's type library.</summary>
        public static object Field(object structure, string name)
        {
            return structure.GetType().GetField(name).GetValue(structure);
        }

        /// <summary>
        /// Calls <paramref name="method"/> of the COM interface of <paramref name="target"/> that
        /// declares it; out arguments come back in <paramref name="arguments"/>.
        /// </summary>
        internal static object Call(object target, string method, params object[] arguments)
        {
            MethodInfo info = target.GetType().GetInterfaces()
                .Where(type => type.IsImport)
                .Select(type => type.GetMethod(method))
                .First(candidate => candidate != null);
            try
            {
                return info.Invoke(target, arguments);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static void setField(object structure, string name, object value)
        {
            structure.GetType().GetField(name).SetValue(structure, value);
        }
    }
}
