/*
 * Hosts a preferences target selector on a shown form, names the view, then finds its radio
 * buttons by walking the control tree and checks both directions of the link between the buttons
 * and the PreferencesTarget value. Checking a button sets the value and raises ValueChanged once;
 * setting the value checks the matching button and clears the one checked before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Market.UI.Accessories.Preferences;
using RadioButton = QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton;

namespace Monitor.Tests
{
    /// <summary>
    /// 136's preferences target selector as the monitor's preferences page hosts it: the options name
    /// the view, and the chosen option is the target the page applies its settings to.
    /// </summary>
    [TestFixture]
    public class PreferencesTargetSelectorTests
    {
        [Test]
        public void Selector_NamesTheViewAndReportsTheChosenTarget()
        {
            using (var form = new Form())
            using (var selector = new PreferencesTargetSelector())
            {
                form.Controls.Add(selector);
                // The selector is placed on a form and shown before any button is touched, so its
                // buttons behave as they do inside a window.
                form.Show();
                int changes = 0;
                selector.PreferencesTarget.ValueChanged += (sender, e) => changes++;

                // The button texts include this name, which the lookup by full text below depends
                // on.
                selector.SetViewName("Portfolio Monitor");

                List<RadioButton> buttons = radioButtons(selector).ToList();
                Assert.AreEqual(4, buttons.Count);
                RadioButton onThisPage = buttons.Single(b => b.Text == "All Portfolio Monitor windows on this page");
                onThisPage.Checked = true;

                Assert.AreEqual(PreferencesTarget.AllWindowsOfTypeOnThisPage, selector.PreferencesTarget.Value);
                // Exactly one change: checking one button leads to a single value update.
                Assert.AreEqual(1, changes);

                selector.PreferencesTarget.Value = PreferencesTarget.ThisTabOnly;

                // Setting the value directly moves the check: the earlier choice is cleared and
                // This tab only is checked.
                Assert.IsFalse(onThisPage.Checked);
                Assert.IsTrue(buttons.Single(b => b.Text == "This tab only").Checked);
            }
        }

        /// <summary>
        /// Depth-first over the whole tree, each control before its children, so buttons inside
        /// nested containers are found; the result follows the order of each Controls collection.
        /// </summary>
        private static IEnumerable<RadioButton> radioButtons(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is RadioButton)
                {
                    yield return (RadioButton)child;
                }
                foreach (RadioButton nested in radioButtons(child))
                {
                    yield return nested;
                }
            }
        }
    }
}
