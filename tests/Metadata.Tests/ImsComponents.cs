using QUAREVIA.Market.Client.ImsConnection;

namespace Metadata.Tests
{
    /// <summary>The services bundle through which the tests take the IMS connection, as the windows take theirs.</summary>
    public sealed class ImsComponents
    {
        public readonly IImsDataAccess ImsDataAccess;

        public ImsComponents(IImsDataAccess imsDataAccess)
        {
            ImsDataAccess = imsDataAccess;
        }
    }
}
