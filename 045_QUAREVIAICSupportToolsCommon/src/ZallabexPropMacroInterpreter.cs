using QUAREVIA.Framework.Core.Utility;

using System;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Provides macro values read from the ZALLABEX settings.
    /// </summary>
    public class ZallabexPropMacroInterpreter : MacroInterpreterPrimitive
    {
        public override string SectionName
        {
            get { return "ZallabexProp"; }
        }

        /// <summary>
        /// Only QuareviaDataServerHost is supported, and it always returns exactly one value. Any
        /// other name throws.
        /// </summary>
        public override string[] GetMacroValues(string valueName)
        {
            if (valueName == "QuareviaDataServerHost")
            {
                // This is the HostName key of the Network section of the QUAREVIA ini file.
                string dataHost = ICUtil.GetQuareviaIniValue("Network", "HostName", null);
                return new[] { dataHost };
            }
            throw new ArgumentException("Unsupported macro value", "valueName");
        }
    }
}
