/*
 * Checks that Guard hands back the value it checked, so the check and the assignment can be one
 * expression, and that null or empty arguments are rejected with the parameter name attached.
 */
namespace SupportTools.Tests.SplashScreen
{
    using System;

    using NUnit.Framework;

    using QUAREVIA.News.Utility;

    /// <summary>
    /// The argument checks of the news parts, which hand the checked value back for assignment.
    /// </summary>
    [TestFixture]
    public class GuardTests
    {
        [Test]
        public void CheckedArgumentIsReturned()
        {
            object value = new object();
            // AreSame needs the very same reference back, not an equal one.
            Assert.AreSame(value, Guard.ArgumentNotNull(value, "value"));
            Assert.AreEqual("text", Guard.ArgumentNotNullOrEmpty("text", "text"));
        }

        [Test]
        public void NullOrEmptyArgumentIsRejectedWithItsName()
        {
            // The generic form is called with string as its type argument; the exception's
            // ParamName must be the name passed in.
            ArgumentNullException nullException = Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNull<string>(null, "filter"));
            Assert.AreEqual("filter", nullException.ParamName);
            Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNullOrEmpty(null, "name"));
            // Assert.Throws matches the exact type, so an empty string must give ArgumentException
            // itself and not ArgumentNullException.
            ArgumentException emptyException = Assert.Throws<ArgumentException>(() => Guard.ArgumentNotNullOrEmpty(string.Empty, "name"));
            Assert.AreEqual("name", emptyException.ParamName);
        }
    }
}
