namespace SupportTools.Tests.OleDbConsumer
{
    using NUnit.Framework;

    using OLEDBPRVLib;

    using QUAREVIA.Framework.Service.OleDbConsumer;

    /// <summary>
    /// The OLE DB consumer (part 138) opening the provider as the market-data client (part 017) does:
    /// the host's provider coclass is handed to <see cref="OleDbConnection.Create"/>. The provider is
    /// the host's native COM server; its stand-in here offers none of the OLE DB interfaces.
    /// </summary>
    [TestFixture]
    public class OleDbConnectionTests
    {
        [Test]
        public void ConnectionIsRefusedWhenTheProviderOffersNoOleDbInterfaces()
        {
            OleDbConnection connection = OleDbConnection.Create(new QUAREVIAOleDBProviderClass(), "localhost", "password", "user", 30, "MemoryLimitation=500");

            Assert.IsNull(connection);
            OleDbConnection.Release(ref connection);
        }
    }
}
