using NUnit.Framework;
using QUAREVIA.Monitor.Domain.Data;

namespace TradingComponents.Tests
{
    /// <summary>
    /// 113's first specification of a symbol typed into the monitor grid, as the symbol
    /// supervisor (084) creates it from the typed text alone.
    /// </summary>
    [TestFixture]
    public class SymbolSpecificationTests
    {
        [Test]
        public void TypedSymbol_StartsNotResolved()
        {
            SymbolSpecification specification = SymbolSpecification.CreateInitial("EP");

            Assert.AreEqual(ResolveState.NotStarted, specification.ResolveState);
            Assert.AreEqual("EP", specification.ProposedSymbol);
            Assert.IsEmpty(specification.QFormulaSegmentsIds);
            Assert.IsFalse(specification.IsSymbolEnabledForTrading());
        }

        [Test]
        public void PrefixedText_IsUnresolvableAndShownWithoutThePrefix()
        {
            SymbolSpecification specification = SymbolSpecification.CreateInitial("'Notes");

            Assert.AreEqual(ResolveState.Unresolvable, specification.ResolveState);
            Assert.AreEqual("Notes", specification.DisplaySymbol);
            Assert.AreEqual("'Notes", specification.FullSymbol);
        }
    }
}
