using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.COM.ColorPicker;

namespace WindowManagement.Tests
{
    /// <summary>
    /// The COM colour picker (020) as the host uses it: the host connects its sink to the picker's
    /// events, shows the picker at a point of its window and hears what the user chose.
    /// </summary>
    [TestFixture]
    public class ColorPickerComTests
    {
        private Form _host;
        private IColorPicker _picker;
        private HostSink _sink;

        [SetUp]
        public void SetUp()
        {
            _host = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(50, 50, 400, 300) };
            _host.Show();
            _picker = new ColorPicker();
            _sink = new HostSink();
            advise(_picker, _sink);
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Close();
                form.Dispose();
            }
        }

        [Test]
        public void ColourClickedInThePickerComesBackToTheHost()
        {
            _picker.Show(_host.Handle, 120, 90, Color.White, false);

            Form popup = shownPopup();
            Assert.AreEqual(new Point(120, 90), popup.Location);
            click(popup, swatch(popup, Color.FromArgb(255, 0, 0)));

            CollectionAssert.AreEqual(new[] { "OnColorSelected " + Color.FromArgb(255, 0, 0).ToArgb() }, _sink.Calls);
        }

        [Test]
        public void NoColourChosenIsTheOnlyNotification()
        {
            _picker.DisplayedItems = ColorPickerItems.All;
            _picker.Show(_host.Handle, 120, 90, Color.White, false);

            // "No color" is the button above the palette.
            Form popup = shownPopup();
            click(popup, new Point(popup.ClientSize.Width / 2, swatch(popup, Color.FromArgb(0, 0, 0)).Y - 16));

            CollectionAssert.AreEqual(new[] { "OnNoColorSelected True" }, _sink.Calls);
        }

        [Test]
        public void SecondShowWhileOpenKeepsTheFirstSession()
        {
            _picker.Show(_host.Handle, 120, 90, Color.White, false);
            _picker.Show(_host.Handle, 200, 150, Color.Black, true);

            Form popup = shownPopup();
            Assert.AreEqual(new Point(120, 90), popup.Location);
            // Black is a change from the first session's white; from the second session it would
            // only have been a change of "no colour".
            click(popup, swatch(popup, Color.FromArgb(0, 0, 0)));
            CollectionAssert.AreEqual(new[] { "OnColorSelected " + Color.FromArgb(0, 0, 0).ToArgb() }, _sink.Calls);
        }

        [Test]
        public void CancelledPickerTellsTheHostNothing()
        {
            _picker.Show(_host.Handle, 120, 90, Color.White, false);

            Form popup = shownPopup();
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(popup, new object[] { new KeyEventArgs(Keys.Escape) });
            Application.DoEvents();

            Assert.IsFalse(popup.Visible);
            CollectionAssert.IsEmpty(_sink.Calls);
        }

        /// <summary>
        /// Connects the sink as a COM connection point does: each method of the source interface
        /// handles the picker's event of the same name.
        /// </summary>
        private static void advise(object source, IColorPickerControlEvents sink)
        {
            foreach (MethodInfo method in typeof(IColorPickerControlEvents).GetMethods())
            {
                EventInfo eventInfo = source.GetType().GetEvent(method.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                eventInfo.GetAddMethod(true).Invoke(source, new object[] { Delegate.CreateDelegate(eventInfo.EventHandlerType, sink, method) });
            }
        }

        private static Form shownPopup()
        {
            Application.DoEvents();
            return Application.OpenForms.Cast<Form>().Single(form => form.Visible && form.GetType().Name == "ColorPickerPopup");
        }

        /// <summary>
        /// A point inside the palette's swatch of <paramref name="color"/>, found in the picture of
        /// the popup as the user sees it.
        /// </summary>
        private static Point swatch(Form popup, Color color)
        {
            const int BLOCK = 8;
            using (var picture = new Bitmap(popup.Width, popup.Height))
            {
                popup.DrawToBitmap(picture, new Rectangle(Point.Empty, popup.Size));
                for (int y = 0; y + BLOCK <= picture.Height; y++)
                {
                    for (int x = 0; x + BLOCK <= picture.Width; x++)
                    {
                        if (isBlock(picture, x, y, BLOCK, color))
                        {
                            return new Point(x + BLOCK / 2, y + BLOCK / 2);
                        }
                    }
                }
            }
            Assert.Fail("no swatch of " + color);
            return Point.Empty;
        }

        private static bool isBlock(Bitmap picture, int left, int top, int size, Color color)
        {
            for (int y = top; y < top + size; y++)
            {
                for (int x = left; x < left + size; x++)
                {
                    if (picture.GetPixel(x, y).ToArgb() != color.ToArgb())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A left click of the user at <paramref name="point"/> of the popup.
        /// </summary>
        private static void click(Form popup, Point point)
        {
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(popup, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
            Application.DoEvents();
        }

        /// <summary>
        /// The host's sink of the picker's events.
        /// </summary>
        private sealed class HostSink : IColorPickerControlEvents
        {
            public readonly List<string> Calls = new List<string>();

            public void OnColorSelected(Color color)
            {
                Calls.Add("OnColorSelected " + color.ToArgb());
            }

            public void OnNoColorSelected(bool noColor)
            {
                Calls.Add("OnNoColorSelected " + noColor);
            }
        }
    }
}
