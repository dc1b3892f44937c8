namespace Framework.Tests.Core
{
    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>The command line the agent launcher builds for the agent it starts.</summary>
    [TestFixture]
    public class StringUtilTests
    {
        [Test]
        public void ArgumentsWithBlanksOrQuotesAreQuotedForTheStartedProgram()
        {
            string commandLine = StringUtil.ArgumentsToString(new[] { "/console", @"/home=C:\Program Files\CE\", "say \"hi\"", "" });

            Assert.That(commandLine, Is.EqualTo(@"/console ""/home=C:\Program Files\CE\\"" ""say \""hi\"""" """""));
        }
    }
}
