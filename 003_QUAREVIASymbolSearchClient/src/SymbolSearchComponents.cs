/*
 * Holds the IMS data access object and rejects null at construction, so other code can use
 * ImsDataAccess without checking it.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata;

namespace QUAREVIA.SymbolSearch.Client
{
    /// <summary>
    /// Class for keeping components
    /// </summary>
    internal class SymbolSearchComponents
    {
        public readonly IImsDataAccess ImsDataAccess;

        /// <summary/>
        public SymbolSearchComponents(IImsDataAccess imsDataAccess)
        {
            ImsDataAccess = QUAREVIAUtils.EnsureArgumentNotNull(imsDataAccess, "imsDataAccess");
        }
    }
}
