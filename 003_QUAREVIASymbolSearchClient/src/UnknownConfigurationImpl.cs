/*
 * An IConfiguration implementation that reports system id 0 and the Unknown system type.
 * SetSystemId stores nothing, so GetSystemId returns 0 whatever value was set.
 */
namespace QUAREVIA.SymbolSearch.Client
{

    /// <summary>
    /// Unknown implementation of configuration interface for Symbols Grid
    /// </summary>
    public class UnknownConfigurationImpl : QUAREVIA.Framework.Core.ComponentsContract.IConfiguration
    {

        public string GetConfigurationXML()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public int GetSystemId()
        {
            return 0;
        }

        /// <summary>
        /// The argument is discarded, and no state changes.
        /// </summary>
        public void SetSystemId(int newSystemId)
        {
        }

        public QUAREVIA.Framework.Core.ComponentsContract.SystemTypeCode GetSystemType()
        {
            return QUAREVIA.Framework.Core.ComponentsContract.SystemTypeCode.Unknown;
        }

        public string GetSystemVersion()
        {
            throw new System.NotImplementedException();
        }
    }
}
