namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    /// <summary>
    /// Makes the standard caption of a window frame: a <see cref="FrameCaption"/> with icon, title
    /// and the minimize, maximize and close buttons.
    /// </summary>
    public class BaseCaption
    {
        private readonly FrameCaption _control = new FrameCaption();

        /// <summary>
        /// Gets the caption control, to be set as the frame's <see cref="WindowFrame.Caption"/>.
        /// </summary>
        public FrameCaption Control
        {
            get { return _control; }
        }

        /// <summary>
        /// Gets or sets whether the caption shows the title text.
        /// </summary>
        public bool ShowTitle
        {
            get { return _control.ShowTitle; }
            set { _control.ShowTitle = value; }
        }
    }
}
