/*
 * Tests place the splash control, docked to fill, in a borderless 650 by 425 form and drive it
 * only through ISplashView. SetUp builds a fresh form and control for each test, and TearDown
 * disposes the form. Branding is initialized once for the fixture, because the control and the
 * expected values both read colors and formats from the shared branding helper. Label texts are
 * read back through the accessibility tree. Drawn headlines are found by rendering the control to
 * a bitmap and counting exact-color pixels inside HEADLINE_AREA.
 */
namespace SplashScreen.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    using NUnit.Framework;

    using QUAREVIA.Framework.UI.Branding;
    using QUAREVIA.Framework.UI.BrandingContract;
    using QUAREVIA.News.System.SplashScreen.UI.Controls.Controls;
    using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;

    /// <summary>
    /// The splash screen's control (part 098) in a borderless form, as the splash program shows it,
    /// driven through <see cref="ISplashView"/> as the splash controller drives it.
    /// </summary>
    [TestFixture]
    [Apartment(ApartmentState.STA)]
    public class SplashScreenControlTests
    {
        /// <summary>
        /// Where the control draws the headlines.
        /// </summary>
        private static readonly Rectangle HEADLINE_AREA = new Rectangle(30, 155, 590, 203);

        private Form _form;
        private SplashScreenControl _control;
        /// <summary>
        /// This is the same object as _control, typed as the interface so the tests call it the way
        /// the controller does.
        /// </summary>
        private ISplashView _view;

        [OneTimeSetUp]
        public void InitializeBranding()
        {
            // Initialize runs only when the shared helper is not yet initialized, so a helper set
            // up earlier in the run is reused as it is.
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
        }

        [SetUp]
        public void SetUp()
        {
            // The client size must contain HEADLINE_AREA: its right edge is 30 + 590 = 620 < 650
            // and its bottom is 155 + 203 = 358 < 425. With this size countPixels never reads
            // outside the bitmap.
            _form = new Form { ClientSize = new Size(650, 425), FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false };
            // Fill docking gives the control the form's client size, so the bitmap in countPixels
            // is 650 by 425 as well.
            _control = new SplashScreenControl { Dock = DockStyle.Fill };
            _form.Controls.Add(_control);
            _view = _control;
        }

        [TearDown]
        public void TearDown()
        {
            // Disposing the form also disposes the child controls still attached to it.
            _form.Dispose();
        }

        [Test]
        public void StartUpProgressAppearsOnTheShownSplash()
        {
            _view.Show();
            _view.ShowCurrentHost("127.0.0.1");
            _view.ShowCurrentStatus("Logging in");
            // Of the two version arguments, only the second is checked below, under the "Revision"
            // label.
            _view.ShowCurrentZALLABEXVersion("21.12.8031", "(2026-12-13)");
            _view.ShowCopyrightYear(2026);

            Assert.IsTrue(_form.Visible);
            Dictionary<string, string> labels = readLabels();
            Assert.AreEqual("(2026-12-13)", labels["Revision"]);
            Assert.AreEqual(string.Format(BrandingHelper.Instance.CopyrightNoticeFormat, 2026), labels["Copyright"]);
            // Per the assertion message, this label shows its fixed caption, not the status text
            // passed in.
            Assert.AreEqual("Connecting to Host", labels["ConnectingTo"], "The status label is read out by its fixed caption.");
        }

        [Test]
        public void HeadlinesFadeInWhereTheLogoWas()
        {
            _view.Show();
            Color headlineColor = BrandingHelper.Instance.SplashScreenHeadlineTextColor;
            // Starting from zero headline-colored pixels means any later count can come only from
            // the headlines.
            Assert.AreEqual(0, countPixels(headlineColor));

            // This builds eight headlines, with time texts "10:01" through "10:08".
            _view.ShowHeadlines(Enumerable.Range(1, 8).Select(i => (IVisualHeadline)new Headline("10:0" + i, "Headline " + i)).ToList());

            int count = 0;
            var watch = Stopwatch.StartNew();
            // Headlines fade in over time, so messages are pumped 200 ms at a time for at most 8
            // s. The loop stops at the first nonzero count.
            while (count == 0 && watch.ElapsedMilliseconds < 8000)
            {
                pump(200);
                count = countPixels(headlineColor);
            }
            Assert.Greater(count, 0, "No headline was drawn.");
            Assert.Greater(_view.MaxNumOfHeadlines, 0);
        }

        [Test]
        public void CloseClosesTheSplashForm()
        {
            _view.Show();

            _view.Close();

            Assert.IsFalse(_form.Visible);
        }

        [Test]
        public void ShowAndCloseOutsideAFormAreIgnored()
        {
            // With the control taken out of its form, Show and Close have no form to act on and
            // must return without throwing.
            _form.Controls.Remove(_control);

            Assert.DoesNotThrow(() => _view.Show());
            Assert.DoesNotThrow(() => _view.Close());
        }

        [Test]
        public void MissingValuesAreRefused()
        {
            // Null arguments must raise ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => _view.ShowCurrentStatus(null));
            Assert.Throws<ArgumentNullException>(() => _view.ShowHeadlines(null));
            Assert.Throws<ArgumentNullException>(() => _view.ShowCurrentZALLABEXVersion("21.12.8031", null));
            // Assert.Throws checks the exact type, so an empty advertisement must raise
            // ArgumentException itself, not a subclass of it.
            Assert.Throws<ArgumentException>(() => _view.ShowAdvertisement(string.Empty));
        }

        /// <summary>
        /// The texts of the control's labels by their accessible description.
        /// </summary>
        private Dictionary<string, string> readLabels()
        {
            AccessibleObject accessible = _control.AccessibilityObject;
            var labels = new Dictionary<string, string>();
            for (int i = 0; i < accessible.GetChildCount(); i++)
            {
                AccessibleObject child = accessible.GetChild(i);
                // Only static-text children with a description are kept. A later child with the
                // same description overwrites an earlier one.
                if (child.Role == AccessibleRole.StaticText && !string.IsNullOrEmpty(child.Description))
                    labels[child.Description] = child.Name;
            }
            return labels;
        }

        private int countPixels(Color color)
        {
            using (var bitmap = new Bitmap(_control.Width, _control.Height))
            {
                // DrawToBitmap renders the control with its children, without the form having to
                // be painted on screen.
                _control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, _control.Size));
                int count = 0;
                // This checks 590 × 203 = 119,770 pixels. Comparing ARGB values counts exact color
                // matches only, so blended edge pixels are not counted.
                for (int x = HEADLINE_AREA.Left; x < HEADLINE_AREA.Right; x++)
                {
                    for (int y = HEADLINE_AREA.Top; y < HEADLINE_AREA.Bottom; y++)
                    {
                        if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                            count++;
                    }
                }
                return count;
            }
        }

        private static void pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                // DoEvents runs queued messages on this STA thread, such as timer ticks and
                // paints, which the fade-in needs in order to progress.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// This is a minimal headline whose texts are set only by its constructor.
        /// </summary>
        private sealed class Headline : IVisualHeadline
        {
            public Headline(string timeText, string headlineText)
            {
                TimeText = timeText;
                HeadlineText = headlineText;
            }

            public string HeadlineText { get; private set; }

            public string TimeText { get; private set; }
        }
    }
}
