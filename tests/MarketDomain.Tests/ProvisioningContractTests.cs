/*
 * Checks that every exception deriving from ProvisioningException, in that class's assembly, can
 * be built from a message alone, the way errors are turned back into exceptions by reflection. It
 * also checks PriceScaleConversion.RoundPrice with the Nearest rule on positive and negative
 * prices, including a value exactly halfway between two ticks.
 */
using System;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace MarketDomain.Tests
{
    /// <summary>
    /// The provisioning web service turns error codes back into exceptions by reflection: every
    /// provisioning exception needs a parameterless or a message constructor.
    /// </summary>
    [TestFixture]
    public class ProvisioningContractTests
    {
        [Test]
        public void EveryProvisioningExceptionCanBeRebuiltFromAnErrorCode()
        {
            // IsAssignableFrom includes ProvisioningException itself along with every type that
            // derives from it, at any depth.
            var exceptionTypes = typeof(ProvisioningException).Assembly.GetTypes()
                .Where(type => typeof(ProvisioningException).IsAssignableFrom(type)).ToList();

            // Requiring more than 30 types guards against the scan finding almost nothing, which
            // would make the loop below pass with no checks.
            Assert.Greater(exceptionTypes.Count, 30);
            foreach (Type type in exceptionTypes)
            {
                // Activator picks a constructor taking one string, and a type without one makes
                // CreateInstance throw, which fails the test.
                var message = (Exception)Activator.CreateInstance(type, "from the server");
                // The type name is the failure message, so a failure points at the exception type
                // that broke.
                Assert.AreEqual("from the server", message.Message, type.Name);
            }
        }

        [Test]
        public void PricesRoundToTheNearestTick()
        {
            // 1.23 / 0.05 = 24.6 ticks, which rounds to 25, giving 1.25; 0.29999 / 0.1 = 2.9999,
            // which rounds to 3, giving 0.3.
            Assert.AreEqual(1.25, PriceScaleConversion.RoundPrice(1.23, 0.05, PriceRoundingRule.Nearest));
            Assert.AreEqual(0.3, PriceScaleConversion.RoundPrice(0.29999, 0.1, PriceRoundingRule.Nearest));
            // -1.25 / 0.5 = -2.5 ticks, exactly halfway, and it rounds to -3 to give -1.5, so ties
            // go away from zero rather than to the even -2.
            Assert.AreEqual(-1.5, PriceScaleConversion.RoundPrice(-1.25, 0.5, PriceRoundingRule.Nearest));
        }
    }
}
