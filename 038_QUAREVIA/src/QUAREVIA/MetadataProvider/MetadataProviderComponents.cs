/*
 * Holds the IMS data access and INI file that MetadataProvider uses for configuration and
 * requests; the constructor rejects a null argument for either.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Client.ImsConnection;

namespace QUAREVIA.MetadataProvider
{
    internal class MetadataProviderComponents
    {
        public readonly IImsDataAccess ImsDataAccess;
        public readonly IIniFile IniFile;

        public MetadataProviderComponents(IImsDataAccess imsDataAccess, IIniFile iniFile)
        {
            ImsDataAccess = imsDataAccess.EnsureArgumentNotNull(nameof(imsDataAccess));
            IniFile = iniFile.EnsureArgumentNotNull(nameof(iniFile));
        }
    }
}
