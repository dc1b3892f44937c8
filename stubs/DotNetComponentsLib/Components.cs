// Stand-in for DotNetComponentsLib, the host application's type library of components it creates for the
// .NET side (through IComponentsFactory.CreateComponent<T>()) and of the callbacks it hands to .NET
// components. Only the types that parts 038 and 070 do not carry themselves.
namespace DotNetComponentsLib
{
    /// <summary>Writes a line to the host's trading log.</summary>
    public interface ITradingLogger
    {
        void Log(string logData);
    }

    /// <summary>Builds the real-time data link text of a symbol's label.</summary>
    public interface IRTDLinkBuilder
    {
        string BuildLink(string symbol, string labelName);
    }

    /// <summary>The host's side of <see cref="IImsAddressProviderAx"/>: asks the login server for a balance client.</summary>
    public interface IImsAddressProviderAxCallback
    {
        /// <returns>Whether the request was sent.</returns>
        bool TellLoginServerBalanceClient(bool bDifferentLocation);
    }
}
