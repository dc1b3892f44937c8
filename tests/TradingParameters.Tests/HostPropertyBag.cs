using System.Collections.Generic;
using QUAREVIA.Trading.Parameters.COMInterop;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The property bag in which a host keeps the dialog's view settings.
    /// </summary>
    internal sealed class HostPropertyBag : IPropertyBag
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public int Read(string pszPropName, out object pVar, IErrorLog pErrorLog)
        {
            Values.TryGetValue(pszPropName, out pVar);
            return 0;
        }

        public int Write(string pszPropName, ref object pVar)
        {
            Values[pszPropName] = pVar;
            return 0;
        }
    }
}
