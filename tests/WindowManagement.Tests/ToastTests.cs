/*
 * Checks toast placement, stacking, lifetime polling, fading and body text by driving the toast
 * classes on the test thread. Tests that show toasts run inside withUser32 and pump messages with
 * Ui until the owner's recorded calls show the expected stage. Expected positions are worked out
 * from the screen's working area and CELL. TestParameters ends a toast at a clock deadline and
 * TestLifetime after a countdown, and both count the calls made to them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.IM.UI.Widgets.ToastBox;

namespace WindowManagement.Tests
{
    /// <summary>
    /// The messenger's toasts (001): a toast slides in at the bottom right of the working area,
    /// stays while its owner says so and fades out; toasts share a grid of cells.
    /// </summary>
    /// <remarks>
    /// A toast tags its window and finds the other toasts through user32 (SetProp, GetProp,
    /// RemoveProp, FindWindowEx, GetWindowInfo, ShowWindow); where the Win32 stand-in does not give
    /// these, the tests that show toasts are skipped with the name of the missing function.
    /// </remarks>
    [TestFixture]
    public class ToastTests
    {
        /// <summary>
        /// Size of one toast cell; every expected position below is an offset from the working
        /// area's bottom-right corner by this size.
        /// </summary>
        private static readonly Size CELL = new Size(210, 125);

        [Test]
        public void ToastSlidesInAtTheBottomRightAndFadesOutWhenItsTimeIsUp()
        {
            withUser32(() =>
            {
                var parameters = new TestParameters(TimeSpan.FromSeconds(1));
                var toast = new Toast("Message", "Hello", null, parameters, SystemIcons.Information, true, null);
                var tops = new List<int>();
                // Records each Top the toast passes through, so the slide-in path can be checked
                // step by step.
                toast.LocationChanged += (s, e) => tops.Add(toast.Top);

                // ShowForm returns without waiting; the pump below lets the timers run the slide,
                // the polling and the fade.
                FormAnimator.Instance.ShowForm(toast);
                Assert.IsTrue(Ui.PumpUntil(() => parameters.Calls.Contains("AfterClosed"), 5000), "closed");

                Rectangle area = SystemInformation.WorkingArea;
                var corner = new Point(area.Right - CELL.Width, area.Bottom - CELL.Height);
                // Placed in its cell, it starts one height lower and rises 10 pixels a step (13
                // steps overshoot by 5) before it is put in its cell again.
                Assert.AreEqual(corner.Y, tops.First());
                // Distinct removes repeated reports of the same Top. With a height of 125, the
                // values run from corner.Y + 125 down to corner.Y - 5 at step 13, and none of them
                // equals corner.Y.
                CollectionAssert.AreEqual(Enumerable.Range(0, 14).Select(step => corner.Y + CELL.Height - 10 * step), tops.Skip(1).Distinct().Take(14));
                Assert.AreEqual(corner.Y, tops.Last());
                Assert.AreEqual(corner.X, toast.Left);
                // CheckTime is called on every poll, so Distinct reduces the calls to the order of
                // the three stages.
                CollectionAssert.AreEqual(new[] { "BeforeOpen", "CheckTime", "AfterClosed" }, parameters.Calls.Distinct());
                Assert.LessOrEqual(toast.Opacity, 0, "faded out before closing");
            });
        }

        [Test]
        public void NextToastTakesTheCellAboveAndMovesDownWhenTheFirstCloses()
        {
            withUser32(() =>
            {
                var firstParameters = new TestParameters(TimeSpan.FromMilliseconds(600));
                // The long lifetime keeps the second toast open while the first closes after 600
                // ms, which fixes the order of the two closes.
                var secondParameters = new TestParameters(TimeSpan.FromSeconds(10));
                var first = new Toast("First", "Hello", null, firstParameters, SystemIcons.Information, true, null);
                var second = new Toast("Second", "Hello", null, secondParameters, SystemIcons.Information, true, null);
                Rectangle area = SystemInformation.WorkingArea;
                var bottomCell = new Point(area.Right - CELL.Width, area.Bottom - CELL.Height);

                FormAnimator.Instance.ShowForm(first);
                FormAnimator.Instance.ShowForm(second);
                Assert.IsTrue(Ui.PumpUntil(() => secondParameters.Calls.Contains("CheckTime"), 3000), "second shown");
                // The bottom cell is taken, so the second toast sits one cell height (125) higher.
                Assert.AreEqual(new Point(bottomCell.X, bottomCell.Y - CELL.Height), second.Location);

                Assert.IsTrue(Ui.PumpUntil(() => firstParameters.Calls.Contains("AfterClosed"), 5000), "first closed");
                Assert.AreEqual(bottomCell, second.Location);

                // Ends the second toast early instead of waiting out its 10 seconds.
                second.Shutdown();
                Assert.IsTrue(Ui.PumpUntil(() => secondParameters.Calls.Contains("AfterClosed"), 5000), "second closed");
            });
        }

        [Test]
        public void GovernorShutsDownAToastOnceItsOwnerSaysItsTimeIsUp()
        {
            var expired = new TestLifetime { IsAlive = false };
            // CheckTime decrements TimeLeft from 3 to 2, 1 and 0, each returning true; the fourth
            // call takes it to -1 and returns false, which gives the 4 checks and 1 shutdown
            // asserted below.
            var live = new TestLifetime { IsAlive = true, TimeLeft = 3 };

            LifetimeGovernor.Instance.AddItem(expired);
            LifetimeGovernor.Instance.AddItem(live);
            Assert.IsTrue(Ui.PumpUntil(() => live.ShutdownCount > 0, 2000));
            // Extra pumping gives a governor that kept polling the chance to show up in the
            // counts.
            Ui.Pump(300);

            Assert.AreEqual(1, live.ShutdownCount, "shut down once, then no longer polled");
            Assert.AreEqual(4, live.CheckCount, "polled until the check failed");
            Assert.AreEqual(0, expired.CheckCount + expired.ShutdownCount, "an expired toast is never tracked");
        }

        [Test]
        public void FadeOutLowersTheOpacityToZeroThenClosesTheWindow()
        {
            var window = new Form { ShowInTaskbar = false };
            window.Show();
            var opacities = new List<double>();
            bool closedAfterFade = false;
            // Records whether the opacity had already reached zero when the window closed.
            window.FormClosed += (s, e) => closedAfterFade = window.Opacity <= 0;
            var fade = new FadeOutAnimation(window, (s, e) => opacities.Add(window.Opacity), (s, e) => opacities.Add(window.Opacity));

            // The assertions follow without any pumping, so the fade and the close are expected to
            // be done when Animate returns.
            fade.Animate();

            Assert.AreEqual(1.0, opacities.First());
            Assert.LessOrEqual(opacities.Last(), 0);
            Assert.IsTrue(closedAfterFade);
            window.Dispose();
        }

        [Test]
        public void BodyIsOneLineOfAtMost256Characters()
        {
            using (var control = new ToastBoxControl())
            {
                // The raw text is 23 characters plus 300 dots, 323 in all.
                control.Body = "Order filled\r\n\tESZ3 x 2" + new string('.', 300);

                Assert.AreEqual(256, control.Body.Length);
                // Each of \r, \n and \t becomes one space, which gives the three spaces between
                // the two parts.
                StringAssert.StartsWith("Order filled   ESZ3 x 2...", control.Body);
            }
        }

        /// <summary>
        /// Runs a test that shows toasts; skips it where user32 is missing.
        /// </summary>
        private static void withUser32(Action test)
        {
            try
            {
                test();
            }
            catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
            {
                // Assert.Ignore throws, so the test is reported as ignored rather than failed; any
                // other exception still fails it.
                Assert.Ignore("Waits for user32 in the Win32 stand-in: " + ex.Message);
            }
        }

        /// <summary>
        /// The owner of a toast: it lets the toast live until a deadline and records the calls.
        /// </summary>
        private sealed class TestParameters : IToastDialogParameters
        {
            private readonly TimeSpan _lifetime;
            /// <summary>
            /// Stays at its default value until BeforeOpen runs, so a CheckTime before that returns
            /// false.
            /// </summary>
            private DateTime _deadline;

            public readonly List<string> Calls = new List<string>();

            public TestParameters(TimeSpan lifetime)
            {
                _lifetime = lifetime;
            }

            public void BeforeOpen()
            {
                Calls.Add("BeforeOpen");
                // The deadline is counted from opening, not from construction, so time spent
                // before the toast opens does not shorten its life.
                _deadline = DateTime.Now + _lifetime;
            }

            public bool CheckTime()
            {
                Calls.Add("CheckTime");
                return DateTime.Now < _deadline;
            }

            public void AfterClosed()
            {
                Calls.Add("AfterClosed");
            }
        }

        private sealed class TestLifetime : IControllableLifetime
        {
            public int TimeLeft;
            public int CheckCount;
            public int ShutdownCount;

            public bool IsAlive { get; set; }

            public bool CheckTime()
            {
                CheckCount++;
                // Decrements before comparing, so a TimeLeft of n allows n passing checks and
                // fails the next one.
                return --TimeLeft >= 0;
            }

            public void Shutdown()
            {
                ShutdownCount++;
            }
        }
    }
}
