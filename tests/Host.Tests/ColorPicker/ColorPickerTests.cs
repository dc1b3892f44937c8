using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.HostStandIn;

namespace Host.Tests.ColorPicker
{
    /// <summary>
    /// The colour picker COM object (020) as the host uses it: the host opens it over its window,
    /// a click on a swatch of the picker's window closes it, and its event brings the colour back
    /// to the host.
    /// </summary>
    [TestFixture]
    public class ColorPickerTests
    {
        private string _dataDirectory;
        private HostApplication _host;
        private ColorPickerHostWindow _window;

        [SetUp]
        public void SetUp()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            _window = (ColorPickerHostWindow)_host.Open("ColorPicker");
            _window.Show();
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            _window.Close();
            _window.Dispose();
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void SwatchClickedInThePickerGivesTheHostItsColour()
        {
            _window.ShowPicker();
            Application.DoEvents();
            Form popup = Application.OpenForms.Cast<Form>().Single(form => form.GetType().Name == "ColorPickerPopup" && form.Visible);

            // With "no colour" shown first (a button of 22 pixels and a margin of 6), the palette's
            // second swatch, dark brown, starts at (6 + 16 + 3, 6 + 22 + 6).
            var click = new MouseEventArgs(MouseButtons.Left, 1, 25 + 8, 34 + 8, 0);
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, new object[] { click });
            Application.DoEvents();

            Assert.IsFalse(popup.Visible, "the picker closes on a choice");
            Assert.AreEqual(Color.FromArgb(153, 51, 0).ToArgb(), _window.SelectedColor.ToArgb());
            Assert.IsFalse(_window.NoColor);
        }
    }
}
