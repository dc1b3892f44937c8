using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    /// <summary>
    /// The window menu of a frame caption: Restore, Size, Minimize, Maximize and Close, each
    /// shown and enabled according to the state of the frame when the menu opens.
    /// </summary>
    public class FrameCaptionContextMenu : Menu.ContextMenuStrip
    {
        private readonly Menu.ToolStripMenuItem _closeMenuItem;

        /// <summary>
        /// Creates the menu.
        /// </summary>
        public FrameCaptionContextMenu()
        {
            RestoreMenuItem = new Menu.ToolStripMenuItem("Restore", (sender, e) => withCaption(caption => caption.PerformMaximize()));
            SizeMenuItem = new Menu.ToolStripMenuItem("Size");
            MinimizeMenuItem = new Menu.ToolStripMenuItem("Minimize", (sender, e) => withCaption(caption => caption.PerformMinimize()));
            MaximizeMenuItem = new Menu.ToolStripMenuItem("Maximize", (sender, e) => withCaption(caption => caption.PerformMaximize()));
            _closeMenuItem = new Menu.ToolStripMenuItem("Close", (sender, e) => withCaption(caption => caption.PerformClose()));
            Items.AddRange(new ToolStripItem[]
            {
                RestoreMenuItem, SizeMenuItem, MinimizeMenuItem, MaximizeMenuItem, new Menu.ToolStripSeparator(), _closeMenuItem
            });
        }

        /// <summary>Gets the Restore item.</summary>
        protected ToolStripItem RestoreMenuItem { get; private set; }

        /// <summary>Gets the Size item.</summary>
        protected ToolStripItem SizeMenuItem { get; private set; }

        /// <summary>Gets the Minimize item.</summary>
        protected ToolStripItem MinimizeMenuItem { get; private set; }

        /// <summary>Gets the Maximize item.</summary>
        protected ToolStripItem MaximizeMenuItem { get; private set; }

        /// <summary>
        /// Shows and enables the items for the state of the caption's frame.
        /// </summary>
        protected virtual void UpdateMenuItemsState(FrameCaption caption)
        {
            bool maximized = caption.IsFrameMaximized;
            bool sizable = caption.Frame == null
                           || caption.Frame.FormBorderStyle == FormBorderStyle.None
                           || caption.Frame.FormBorderStyle == FormBorderStyle.Sizable
                           || caption.Frame.FormBorderStyle == FormBorderStyle.SizableToolWindow;

            RestoreMenuItem.Visible = caption.MaxVisible;
            RestoreMenuItem.Enabled = maximized && caption.MaxEnabled;
            MaximizeMenuItem.Visible = caption.MaxVisible;
            MaximizeMenuItem.Enabled = !maximized && caption.MaxEnabled;
            MinimizeMenuItem.Visible = caption.MinVisible;
            MinimizeMenuItem.Enabled = caption.MinEnabled;
            SizeMenuItem.Visible = sizable;
            SizeMenuItem.Enabled = sizable && !maximized;
        }

        /// <summary>
        /// Updates the items before the menu opens over a caption.
        /// </summary>
        protected override void OnOpening(CancelEventArgs e)
        {
            var caption = SourceControl as FrameCaption;
            if (caption != null)
            {
                UpdateMenuItemsState(caption);
            }
            base.OnOpening(e);
        }

        private void withCaption(Action<FrameCaption> action)
        {
            var caption = SourceControl as FrameCaption;
            if (caption != null)
            {
                action(caption);
            }
        }
    }
}
