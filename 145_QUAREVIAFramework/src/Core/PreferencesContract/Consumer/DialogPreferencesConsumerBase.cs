namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System.Drawing;

    /// <summary>
    /// Preferences of a dialog: its size, location and font size. Derived classes add their
    /// <see cref="PreferenceDescriptionAttribute"/> and may change the default size.
    /// </summary>
    public abstract class DialogPreferencesConsumerBase : PreferenceConsumerBase
    {
        private const int DEFAULT_DIALOG_HEIGHT = 420;
        private const int DEFAULT_DIALOG_WIDTH = 350;
        private const int DEFAULT_FONT_SIZE = 11;

        /// <summary>
        /// Consumer of the dialog's shared set.
        /// </summary>
        protected DialogPreferencesConsumerBase(IPreferenceManager preferenceManager)
            : base(preferenceManager)
        {
            DialogHeight = GetDefaultDialogHeight();
            DialogWidth = GetDefaultDialogWidth();
            FontSize = DEFAULT_FONT_SIZE;
        }

        /// <summary>
        /// Client height of the dialog.
        /// </summary>
        [Preference]
        public int DialogHeight { get; set; }

        /// <summary>
        /// Client width of the dialog.
        /// </summary>
        [Preference]
        public int DialogWidth { get; set; }

        /// <summary>
        /// Screen location of the dialog; null until a location is saved.
        /// </summary>
        [Preference]
        public Point? DialogLocation { get; set; }

        /// <summary>
        /// Font size of the dialog, in pixels.
        /// </summary>
        [Preference]
        public int FontSize { get; set; }

        /// <summary>
        /// Height used when no height is stored.
        /// </summary>
        protected virtual int GetDefaultDialogHeight()
        {
            return DEFAULT_DIALOG_HEIGHT;
        }

        /// <summary>
        /// Width used when no width is stored.
        /// </summary>
        protected virtual int GetDefaultDialogWidth()
        {
            return DEFAULT_DIALOG_WIDTH;
        }
    }
}
