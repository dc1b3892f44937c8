// Stand-in for the native host application (not part of this code and not rebuilt): the property bag
// in which the host keeps a dialog's view settings (which rows are collapsed) between dialogs.

using System;
using System.Globalization;

using QUAREVIA.Trading.Parameters.COMInterop;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's property bag over one section of its ini settings: a value is kept as text and an
    /// empty value (or none) means "not set".
    /// </summary>
    internal sealed class HostPropertyBag : IPropertyBag
    {
        private const int S_OK = 0;
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly HostIniFile _iniFile;
        private readonly string _section;

        /// <summary>
        /// Creates the bag over <paramref name="section"/> of <paramref name="iniFile"/>.
        /// </summary>
        public HostPropertyBag(HostIniFile iniFile, string section)
        {
            _iniFile = iniFile;
            _section = section;
        }

        /// <inheritdoc />
        public int Read(string pszPropName, out object pVar, IErrorLog pErrorLog)
        {
            string value = _iniFile.GetValue(_section, pszPropName, null);
            pVar = string.IsNullOrEmpty(value) ? null : value;
            return pVar == null ? E_INVALIDARG : S_OK;
        }

        /// <inheritdoc />
        public int Write(string pszPropName, ref object pVar)
        {
            _iniFile.SetValue(_section, pszPropName, pVar == null ? string.Empty : Convert.ToString(pVar, CultureInfo.InvariantCulture));
            return S_OK;
        }
    }
}
