/*
 * Drives the symbol-group COM objects through their contract interfaces, using an in-memory host
 * that implements both host contracts. The host keeps groups in a dictionary and records launched
 * symbols. It answers symbol resolution synchronously through the callback it is handed, failing
 * only the name stored in Unresolvable. The group editor wrapper is given the host with SetHost
 * before it reads groups or is asked to show itself. The tests check that groups and symbols come
 * back through the provider interface, that resolutions are raised as ResolveSymbolCompleted
 * events in call order, and that the time and sales control applies properties and counts trades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.SymbolGroup.COM;
using QUAREVIA.Market.UI.SymbolGroup.COMContract;
using QUAREVIA.Market.UI.SymbolGroup.Controls;
using QUAREVIA.Market.UI.SymbolGroupTS.COM;
using TS = QUAREVIA.Market.UI.SymbolGroupTS.COMContract;
using COMSymbolInfo = QUAREVIA.Market.UI.SymbolGroup.COMContract.SymbolInfo;
using COMGroupInfo = QUAREVIA.Market.UI.SymbolGroup.COMContract.GroupInfo;

namespace FrameworkUI.Tests.SymbolGroup
{
    /// <summary>
    /// The symbol-group COM objects as a host drives them: the group editor asks the host for
    /// groups and symbol resolutions through its COM contract, and the time and sales control
    /// takes the host's trades and properties.
    /// </summary>
    [TestFixture]
    public class SymbolGroupComTests
    {
        /// <summary>
        /// One instance serves both the group editor and the time and sales control; SetUp makes a
        /// fresh one per test, so groups and launches never carry over between tests.
        /// </summary>
        private sealed class Host : ISymbolGroupHost, TS.ISymbolGroupTSHost
        {
            /// <summary>
            /// Maps each group name to the symbol array it was given; the array itself is stored.
            /// </summary>
            public readonly Dictionary<string, COMSymbolInfo[]> Groups = new Dictionary<string, COMSymbolInfo[]>();
            public readonly List<string> Launched = new List<string>();
            /// <summary>
            /// The only proposed name that resolution fails; while null, every name resolves.
            /// </summary>
            public string Unresolvable;

            public void AddGroup(string groupName, COMSymbolInfo[] symbols) { Groups[groupName] = symbols; }
            public void DeleteGroup(string groupName) { Groups.Remove(groupName); }
            /// <summary>
            /// Removing then setting means renaming a group to its own name still keeps it, now
            /// with the new symbols.
            /// </summary>
            public void ChangeGroup(string groupNameOld, string groupNameNew, COMSymbolInfo[] symbols) { Groups.Remove(groupNameOld); Groups[groupNameNew] = symbols; }
            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for a group name the host does
            /// not hold.
            /// </summary>
            public void GetGroupSymbols(string groupName, ref COMSymbolInfo[] symbols) { symbols = Groups[groupName]; }
            /// <summary>
            /// Only the group named "System" is reported read-only, which the first test reads back
            /// as "System:True".
            /// </summary>
            public void GetGroups(ref COMGroupInfo[] groups) { groups = Groups.Keys.Select(k => new COMGroupInfo { Name = k, IsReadOnly = k == "System" }).ToArray(); }
            public void LaunchTradeInterface(string symbolName) { Launched.Add(symbolName); }
            public void SymbolGroupFormClosed() { }

            /// <summary>
            /// The callback runs before this method returns, so from the caller's side the
            /// resolution completes synchronously; the test counts results straight after its calls
            /// because of this.
            /// </summary>
            public void AsyncResolveSymbol(bool isCommodity, string proposedName, ISymbolResolutionCallback callback)
            {
                // Both callbacks receive the proposed name unchanged; the test still expects "NG"
                // back for "ng", so that change comes from the wrapper.
                var symbol = new COMSymbolInfo { Name = proposedName, DisplayName = proposedName, Description = "Crude Oil", IsCommodity = isCommodity };
                if (proposedName == Unresolvable)
                {
                    callback.OnSymbolResolutionFailed(proposedName, ref symbol, "Unknown symbol.");
                }
                else
                {
                    callback.OnSymbolResolved(proposedName, ref symbol);
                }
            }
        }

        private Host _host;

        [SetUp]
        public void SetUp()
        {
            // Initializes the shared branding singleton before any control is created in a test.
            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            _host = new Host();
        }

        [Test]
        public void GroupEditorReadsTheHostsGroupsAndResolvesSymbolsThroughIt()
        {
            using (var wrapper = new SymbolGroupFormWrapper())
            {
                ((ISymbolGroup)wrapper).SetHost(_host);
                // The groups are filled after SetHost, so the test expects the provider to ask the
                // host when GetGroups is called rather than when the host is set.
                _host.Groups["System"] = new COMSymbolInfo[0];
                _host.Groups["Energy"] = new[] { new COMSymbolInfo { Name = "cl", DisplayName = "cl", Description = "Crude Oil", IsCommodity = true } };
                var provider = (ISymbolGroupProvider)wrapper;

                CollectionAssert.AreEquivalent(new[] { "System:True", "Energy:False" },
                    provider.GetGroups().Select(g => g.Name + ":" + g.IsReadOnly));
                // The host holds "cl" in lower case, yet the provider is expected to return "CL".
                Assert.AreEqual("CL", provider.GetGroupSymbols("Energy").Single().Name);

                var results = new List<ResolveSymbolCompletedEventArgs>();
                provider.ResolveSymbolCompleted += (s, e) => results.Add(e);
                // Only "zz" fails, so the first call below resolves and the second reports the
                // host's message.
                _host.Unresolvable = "zz";
                provider.ResolveSymbolAsync(true, "ng");
                provider.ResolveSymbolAsync(false, "zz");

                // Both results are already present without any waiting, in the order of the calls,
                // because the host answers inside each call.
                Assert.AreEqual(2, results.Count);
                Assert.IsTrue(results[0].IsResolved);
                Assert.AreEqual("NG", results[0].Result.Name);
                Assert.IsFalse(results[1].IsResolved);
                Assert.AreEqual("Unknown symbol.", results[1].ErrorMessage);
            }
        }

        [Test]
        public void GroupEditorWillNotShowWithoutAHost()
        {
            using (var wrapper = new SymbolGroupFormWrapper())
            {
                // Without a host, asking the editor to show a new group throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => ((ISymbolGroup)wrapper).ShowNewGroup());
            }
        }

        [Test]
        public void TimeAndSalesControlTakesTheHostsTradesAndProperties()
        {
            using (var control = new SymbolGroupTSAxControl())
            {
                TS.ISymbolGroupTSAxControl ax = control;
                ax.SetHost(_host);
                TS.SymbolGroupTSProperties properties = ax.GetProperties();
                // The field order the control reports before any properties have been set.
                CollectionAssert.AreEqual(new[] { TS.SymbolGroupTSField.Volume, TS.SymbolGroupTSField.Symbol, TS.SymbolGroupTSField.Price, TS.SymbolGroupTSField.Time },
                    properties.Fields);

                // Changes made to the returned properties take effect through SetProperties; the
                // later GetProperties must report the new resolution and the new field order.
                properties.UpdateGridInterval = 0;
                properties.TimeDisplayResolution = TS.TimeResolution.Millisecond;
                properties.Fields = new[] { TS.SymbolGroupTSField.Price, TS.SymbolGroupTSField.Symbol, TS.SymbolGroupTSField.Time, TS.SymbolGroupTSField.Volume };
                ax.SetProperties(properties);
                // The count passed matches the two trades; the second, with an empty display
                // volume and an undefined side, is still counted.
                ax.AddTrades(new[]
                {
                    new TS.TradeInfo { Contract = "CLZ6", DisplayPrice = "71.25", DisplayVolume = "3", Time = DateTime.Now, Side = TS.TradeSide.Buy },
                    new TS.TradeInfo { Contract = "NGZ6", DisplayPrice = "3.412", DisplayVolume = "", Time = DateTime.Now, Side = TS.TradeSide.Undefined }
                }, 2);

                Assert.AreEqual(2, ax.GetTradesCount());
                TS.SymbolGroupTSProperties applied = ax.GetProperties();
                Assert.AreEqual(TS.TimeResolution.Millisecond, applied.TimeDisplayResolution);
                CollectionAssert.AreEqual(properties.Fields, applied.Fields);

                // Clearing brings the count back to zero.
                ax.ClearTrades();
                Assert.AreEqual(0, ax.GetTradesCount());
            }
        }
    }
}
