// Stand-in for the native host application (not part of this code and not rebuilt): a host window
// that uses the colour picker COM object (part 020), which has no window of its own.

using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.COM.ColorPicker;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window with a colour setting: its button opens the picker below itself, over
    /// this window, with the current colour; the picker's events (connected as COM connects them,
    /// through its source interface) set the colour, which the window shows.
    /// </summary>
    public sealed class ColorPickerHostWindow : Form, IColorPickerControlEvents
    {
        private readonly string _componentName;
        private readonly IColorPicker _picker;
        private readonly IDisposable _connection;
        private readonly Button _chooseButton;
        private readonly Panel _colorPanel;
        private readonly Label _colorLabel;

        /// <summary>
        /// Creates the window over a created picker and connects to its events.
        /// </summary>
        internal ColorPickerHostWindow(string componentName, IColorPicker picker)
        {
            _componentName = componentName;
            _picker = picker;
            SelectedColor = Color.White;

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(320, 120);
            _chooseButton = new Button { Text = "Choose colour...", Location = new Point(12, 12), Size = new Size(120, 26) };
            _chooseButton.Click += (sender, e) => ShowPicker();
            _colorPanel = new Panel { Location = new Point(150, 12), Size = new Size(40, 26), BorderStyle = BorderStyle.FixedSingle };
            _colorLabel = new Label { Location = new Point(12, 56), Size = new Size(296, 40) };
            Controls.AddRange(new Control[] { _chooseButton, _colorPanel, _colorLabel });

            _picker.DisplayedItems = ColorPickerItems.All;
            _connection = ConnectionPoint.Advise(picker, this);
            showColor();
        }

        /// <summary>The colour the host holds.</summary>
        public Color SelectedColor { get; private set; }

        /// <summary>Whether the host holds "no colour".</summary>
        public bool NoColor { get; private set; }

        /// <summary>
        /// Opens the picker below the button, with the colour the host holds.
        /// </summary>
        public void ShowPicker()
        {
            Point location = _chooseButton.PointToScreen(new Point(0, _chooseButton.Height));
            _picker.Show(Handle, location.X, location.Y, SelectedColor, NoColor);
        }

        #region IColorPickerControlEvents

        /// <inheritdoc />
        public void OnColorSelected(Color color)
        {
            Log.Info("[ColorPickerHostWindow.OnColorSelected] '{0}': colour {1} chosen.", _componentName, color);
            SelectedColor = color;
            NoColor = false;
            showColor();
        }

        /// <inheritdoc />
        public void OnNoColorSelected(bool noColor)
        {
            Log.Info("[ColorPickerHostWindow.OnNoColorSelected] '{0}': no colour {1}.", _componentName, noColor);
            NoColor = noColor;
            showColor();
        }

        #endregion

        /// <summary>
        /// The picker's events are disconnected.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _connection.Dispose();
            base.OnFormClosed(e);
        }

        private void showColor()
        {
            _colorPanel.BackColor = NoColor ? BackColor : SelectedColor;
            _colorLabel.Text = NoColor ? "Colour: none" : string.Format("Colour: {0} (#{1:X6})", SelectedColor.Name, SelectedColor.ToArgb() & 0xFFFFFF);
        }
    }
}
