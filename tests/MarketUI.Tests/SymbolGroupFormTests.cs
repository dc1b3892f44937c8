/*
 * Drives the symbol group form through its own controls against an in-memory provider, checking
 * that a symbol resolved as a commodity replaces the group's contracts of that commodity.
 * Resolution is asynchronous: the Add button only records a request with the provider, and the
 * test itself raises ResolveSymbolCompleted with the answer. The order Show, SetExistingGroup,
 * Add, Resolve, Apply therefore matters, because each step needs the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Market.UI.SymbolGroup.Controls;

namespace MarketUI.Tests
{
    /// <summary>
    /// The symbol group editor (116): a symbol that resolves to a commodity takes the place of the
    /// group's contracts of that commodity, and Apply hands the edited group to the provider.
    /// </summary>
    [TestFixture]
    public class SymbolGroupFormTests
    {
        [Test]
        public void ResolvedCommodityReplacesItsContractsAndApplySavesTheGroup()
        {
            var provider = new GroupProvider();
            // Two of the three seeded contracts share the commodity CL and one is GC, so the
            // replacement has both something to remove and something to keep.
            provider.Groups["Energy"] = new[]
            {
                new SymbolInfo("F.US.CLEZ6", "CL", "Crude Oil Dec 16", false),
                new SymbolInfo("F.US.GCEG7", "GC", "Gold Feb 17", false),
                new SymbolInfo("F.US.CLEF7", "CL", "Crude Oil Jan 17", false),
            };

            using (var form = new SymbolGroupForm(provider))
            {
                // Button.PerformClick raises Click only when the button can be selected, which
                // needs a visible form, so the form is shown before any click.
                form.Show();
                form.SetExistingGroup(new GroupInfo("Energy"));
                Assert.AreEqual("Energy", form.GetCurrentSymbolGroupName());

                find<TextBox>(form, "_symbolTextBox").Text = "F.US.CLE";
                find<Button>(form, "_buttonAdd").PerformClick();
                // Add has not changed the group yet; it has only queued the typed name for
                // resolution.
                Assert.AreEqual(new[] { "F.US.CLE" }, provider.ResolveRequests.ToArray());

                provider.Resolve("F.US.CLE", new SymbolInfo("F.US.CLE", "CL", "Crude Oil", true));
                find<Button>(form, "_buttonApply").PerformClick();

                Assert.AreEqual("Energy", provider.ChangedFrom);
                // Traced from CLEZ6, GCEG7, CLEF7: both CL entries go, GCEG7 stays first and the
                // resolved commodity is appended after it.
                Assert.AreEqual(new[] { "F.US.GCEG7", "F.US.CLE" }, provider.Groups["Energy"].Select(s => s.Name).ToArray());
                Assert.IsTrue(provider.Groups["Energy"][1].IsCommodity);
                form.Close();
            }
        }

        /// <summary>
        /// Searches nested child controls too; Single throws if no control, or more than one,
        /// carries the name.
        /// </summary>
        private static T find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Groups kept in memory; symbol resolution answers when the test says.
        /// </summary>
        private sealed class GroupProvider : ISymbolGroupProvider
        {
            public readonly Dictionary<string, SymbolInfo[]> Groups = new Dictionary<string, SymbolInfo[]>();
            public readonly List<string> ResolveRequests = new List<string>();
            public string ChangedFrom;

            public event EventHandler<ResolveSymbolCompletedEventArgs> ResolveSymbolCompleted;

            public void Resolve(string proposedName, SymbolInfo result)
            {
                // Raises the event synchronously on the test thread, so the form must already have
                // subscribed; with no handler the null event throws.
                ResolveSymbolCompleted(this, new ResolveSymbolCompletedEventArgs(proposedName, result));
            }

            public void AddGroup(string groupName, SymbolInfo[] symbolNames)
            {
                Groups[groupName] = symbolNames;
            }

            public void DeleteGroup(string groupName)
            {
                Groups.Remove(groupName);
            }

            /// <summary>
            /// Removing the old key before setting the new one keeps a same-name change as a single
            /// entry.
            /// </summary>
            public void ChangeGroup(string groupNameOld, string groupNameNew, SymbolInfo[] symbolNames)
            {
                ChangedFrom = groupNameOld;
                Groups.Remove(groupNameOld);
                Groups[groupNameNew] = symbolNames;
            }

            public SymbolInfo[] GetGroupSymbols(string groupName)
            {
                // The dictionary indexer throws KeyNotFoundException for a group that was never
                // added.
                return Groups[groupName];
            }

            public GroupInfo[] GetGroups()
            {
                return Groups.Keys.Select(name => new GroupInfo(name)).ToArray();
            }

            public void ResolveSymbolAsync(bool isCommodity, string proposedName)
            {
                ResolveRequests.Add(proposedName);
            }

            public void LaunchTradeInterface(string symbolName)
            {
            }

            public void SymbolGroupFormClosed()
            {
            }
        }
    }
}
