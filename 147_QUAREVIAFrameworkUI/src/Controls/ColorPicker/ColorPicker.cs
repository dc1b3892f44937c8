using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// A colour picker that pops up at a point or below a rectangle: predefined colours, custom
    /// colours (extended through the system colour dialog) and optionally "no colour". Choosing a
    /// colour or cancelling closes it and raises <see cref="Closed"/>; the Was...Modified
    /// properties then tell what changed during the session.
    /// </summary>
    public class ColorPicker : IDisposable
    {
        /// <summary>Most custom colours kept.</summary>
        private const int MAX_CUSTOM_COLORS = 16;

        private static readonly Color[] _standardColors =
        {
            Color.FromArgb(0, 0, 0), Color.FromArgb(153, 51, 0), Color.FromArgb(51, 51, 0), Color.FromArgb(0, 51, 0),
            Color.FromArgb(0, 51, 102), Color.FromArgb(0, 0, 128), Color.FromArgb(51, 51, 153), Color.FromArgb(51, 51, 51),
            Color.FromArgb(128, 0, 0), Color.FromArgb(255, 102, 0), Color.FromArgb(128, 128, 0), Color.FromArgb(0, 128, 0),
            Color.FromArgb(0, 128, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(102, 102, 153), Color.FromArgb(128, 128, 128),
            Color.FromArgb(255, 0, 0), Color.FromArgb(255, 153, 0), Color.FromArgb(153, 204, 0), Color.FromArgb(51, 153, 102),
            Color.FromArgb(51, 204, 204), Color.FromArgb(51, 102, 255), Color.FromArgb(128, 0, 128), Color.FromArgb(153, 153, 153),
            Color.FromArgb(255, 0, 255), Color.FromArgb(255, 204, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 255, 255), Color.FromArgb(0, 204, 255), Color.FromArgb(153, 51, 102), Color.FromArgb(192, 192, 192),
            Color.FromArgb(255, 153, 204), Color.FromArgb(255, 204, 153), Color.FromArgb(255, 255, 153), Color.FromArgb(204, 255, 204),
            Color.FromArgb(204, 255, 255), Color.FromArgb(153, 204, 255), Color.FromArgb(204, 153, 255), Color.FromArgb(255, 255, 255)
        };

        private ColorPickerPopup _popup;
        private ColorPickerMessageFilter _messageFilter;
        private Color[] _defaultColors = (Color[])_standardColors.Clone();
        private Color[] _customColors = new Color[0];
        private Color _initialColor;
        private bool _initialNoColor;
        private bool _isShown;

        /// <summary>
        /// Occurs before the picker opens; the handler may change the colours it shows.
        /// </summary>
        public event EventHandler PopupShowing;

        /// <summary>
        /// Occurs when the picker has closed.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>Creates a picker showing the palette and the custom colours.</summary>
        public ColorPicker()
        {
            DisplayedItems = ColorPickerItems.Default;
        }

        #region Properties

        /// <summary>Gets or sets the chosen colour.</summary>
        public Color SelectedColor { get; set; }

        /// <summary>Gets or sets whether "no colour" is chosen.</summary>
        public bool NoColor { get; set; }

        /// <summary>Gets or sets the predefined colours of the palette.</summary>
        public Color[] DefaultColors
        {
            get { return _defaultColors; }
            set { _defaultColors = value ?? new Color[0]; }
        }

        /// <summary>Gets or sets the custom colours.</summary>
        public Color[] CustomColors
        {
            get { return _customColors; }
            set { _customColors = value ?? new Color[0]; }
        }

        /// <summary>
        /// Gets or sets whether the click that cancels the picker (outside of it) is swallowed
        /// instead of reaching the window under the mouse.
        /// </summary>
        public bool ToFilterMouseMessageOnCancelingPopup { get; set; }

        /// <summary>Gets whether the picker is open.</summary>
        public bool IsShown
        {
            get { return _isShown; }
        }

        /// <summary>Gets whether the last session chose a colour other than the one it started with.</summary>
        public bool WasSelectedColorModified { get; private set; }

        /// <summary>Gets whether the last session changed the "no colour" choice.</summary>
        public bool WasNoColorOptionModified { get; private set; }

        /// <summary>Gets whether the last session added custom colours.</summary>
        public bool WereCustomColorsModified { get; private set; }

        /// <summary>Gets the parts the picker shows.</summary>
        internal ColorPickerItems DisplayedItems { get; private set; }

        /// <summary>Gets whether the system colour dialog is open over the picker.</summary>
        internal bool IsChoosingCustomColor { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Chooses the parts the picker shows. Any flags enum whose flag names are those of
        /// <see cref="ColorPickerItems"/> is taken (e.g. the picker's COM wrapper's).
        /// </summary>
        public void SetDisplayedItems(Enum displayedItems)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(displayedItems, "displayedItems");
            DisplayedItems = (ColorPickerItems)Enum.Parse(typeof(ColorPickerItems), displayedItems.ToString());
        }

        /// <summary>
        /// Opens the picker with its top left corner at <paramref name="screenLocation"/>.
        /// </summary>
        public void Show(IWin32Window owner, Point screenLocation)
        {
            Show(owner, new Rectangle(screenLocation, Size.Empty));
        }

        /// <summary>
        /// Opens the picker below <paramref name="showFrom"/> (screen coordinates), or above it when
        /// there is no room below.
        /// </summary>
        public void Show(IWin32Window owner, Rectangle showFrom)
        {
            if (_isShown)
            {
                return;
            }

            EventsHelper.InvokeEventHandler(PopupShowing, this, EventArgs.Empty);

            _initialColor = SelectedColor;
            _initialNoColor = NoColor;
            WasSelectedColorModified = false;
            WasNoColorOptionModified = false;
            WereCustomColorsModified = false;

            if (_popup == null || _popup.IsDisposed)
            {
                _popup = new ColorPickerPopup(this);
            }
            _popup.LayoutParts();

            Rectangle area = System.Windows.Forms.Screen.FromRectangle(showFrom).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(showFrom.Left, area.Right - _popup.Width));
            int y = showFrom.Bottom + _popup.Height <= area.Bottom ? showFrom.Bottom : Math.Max(area.Top, showFrom.Top - _popup.Height);
            _popup.Location = new Point(x, y);

            _isShown = true;
            _messageFilter = new ColorPickerMessageFilter(this, _popup);
            Application.AddMessageFilter(_messageFilter);
            if (owner != null)
            {
                _popup.Show(owner);
            }
            else
            {
                _popup.Show();
            }
            _popup.Activate();
        }

        /// <summary>
        /// Closes the picker; nothing is chosen unless a colour was chosen before.
        /// </summary>
        public void Close()
        {
            if (!_isShown)
            {
                return;
            }

            _isShown = false;
            if (_messageFilter != null)
            {
                Application.RemoveMessageFilter(_messageFilter);
                _messageFilter = null;
            }
            if (_popup != null && !_popup.IsDisposed)
            {
                _popup.Hide();
            }

            WasSelectedColorModified = SelectedColor.ToArgb() != _initialColor.ToArgb() && !NoColor;
            WasNoColorOptionModified = NoColor != _initialNoColor;
            EventsHelper.InvokeEventHandler(Closed, this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the picker and releases its window.
        /// </summary>
        public void Dispose()
        {
            Close();
            if (_popup != null)
            {
                _popup.Dispose();
                _popup = null;
            }
        }

        /// <summary>
        /// Chooses <paramref name="color"/> (or no colour) and closes the picker.
        /// </summary>
        internal void Choose(Color color, bool noColor)
        {
            SelectedColor = color;
            NoColor = noColor;
            Close();
        }

        /// <summary>
        /// Lets the user mix a colour in the system colour dialog; the colour becomes the first
        /// custom colour and is chosen.
        /// </summary>
        internal void ChooseCustomColor(IWin32Window owner)
        {
            IsChoosingCustomColor = true;
            try
            {
                using (var dialog = new ColorDialog { FullOpen = true, Color = SelectedColor, AnyColor = true })
                {
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                    {
                        return;
                    }

                    Color color = dialog.Color;
                    _customColors = new[] { color }.Concat(_customColors.Where(c => c.ToArgb() != color.ToArgb()))
                        .Take(MAX_CUSTOM_COLORS).ToArray();
                    WereCustomColorsModified = true;
                    Choose(color, false);
                    WereCustomColorsModified = true;
                }
            }
            finally
            {
                IsChoosingCustomColor = false;
            }
        }

        #endregion
    }
}
