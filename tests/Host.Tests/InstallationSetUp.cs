using NUnit.Framework;

namespace Host.Tests
{
    /// <summary>
    /// The host tests run on their own copy of the client installation.
    /// </summary>
    [SetUpFixture]
    public class InstallationSetUp : ClientInstallationCopy
    {
    }
}
