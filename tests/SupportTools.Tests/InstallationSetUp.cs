namespace SupportTools.Tests
{
    using Host.Tests;

    using NUnit.Framework;

    /// <summary>
    /// The support tools' tests run on their own copy of the client installation.
    /// </summary>
    [SetUpFixture]
    public class InstallationSetUp : ClientInstallationCopy
    {
    }
}
