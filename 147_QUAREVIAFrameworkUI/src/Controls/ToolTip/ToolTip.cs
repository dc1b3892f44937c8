using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    /// <summary>
    /// Tooltip component for a set of controls, in the manner of the Windows Forms tooltip:
    /// <see cref="SetToolTip"/> / <see cref="SetItems"/> give a control its tooltip items,
    /// which appear after the mouse rested on the control for <see cref="InitialDelay"/>
    /// milliseconds and stay for <see cref="PopUpDelay"/> milliseconds (int.MaxValue: as long
    /// as the mouse stays). Text is wrapped at <see cref="MaxWidth"/> pixels. Unless
    /// <see cref="ShowAlways"/> is set, tooltips appear only while the control's form is the
    /// active window.
    /// The tooltip owns the items it is given and disposes them when they are replaced or
    /// removed, or when it is disposed.
    /// </summary>
    public class ToolTip : SimpleToolTip
    {
        private sealed class Entry
        {
            public ToolTipController Controller;
            public ToolTipItemsCollection Items;
        }

        private readonly Dictionary<Control, Entry> _entries = new Dictionary<Control, Entry>();
        private int _initialDelay = 500;
        private int _popUpDelay = 5000;
        private int _maxWidth = int.MaxValue;

        public ToolTip()
        {
        }

        public ToolTip(IContainer container)
            : base(container)
        {
        }

        /// <summary>Milliseconds the mouse rests on a control before its tooltip appears.</summary>
        [DefaultValue(500)]
        public int InitialDelay
        {
            get { return _initialDelay; }
            set
            {
                _initialDelay = Math.Max(1, value);
                foreach (Entry entry in _entries.Values)
                    entry.Controller.Delay = _initialDelay;
            }
        }

        /// <summary>Milliseconds a tooltip stays; int.MaxValue keeps it while the mouse stays.</summary>
        [DefaultValue(5000)]
        public int PopUpDelay
        {
            get { return _popUpDelay; }
            set
            {
                _popUpDelay = Math.Max(1, value);
                foreach (Entry entry in _entries.Values)
                    entry.Controller.Duration = _popUpDelay;
            }
        }

        /// <summary>Width, in pixels, at which tooltip text wraps.</summary>
        [DefaultValue(int.MaxValue)]
        public int MaxWidth
        {
            get { return _maxWidth; }
            set
            {
                _maxWidth = Math.Max(1, value);
                foreach (Entry entry in _entries.Values)
                    applyMaxWidth(entry.Items);
            }
        }

        /// <summary>Whether tooltips appear even when the control's form is not active.</summary>
        [DefaultValue(false)]
        public bool ShowAlways { get; set; }

        /// <summary>
        /// Gives <paramref name="control"/> a tooltip with <paramref name="text"/>, replacing its
        /// previous one, and returns the text item so callers can adjust it (font, colours).
        /// A null or empty text removes the tooltip and returns null.
        /// </summary>
        public TextToolTipItem SetToolTip(Control control, string text)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (string.IsNullOrEmpty(text))
            {
                RemoveToolTip(control);
                return null;
            }

            TextToolTipItem item = new TextToolTipItem();
            if (_maxWidth < int.MaxValue)
                item.MaximumSize = new Size(_maxWidth, 0);
            item.Text = text;
            ToolTipItemsCollection items = new ToolTipItemsCollection();
            items.Add(item);
            SetItems(control, items);
            return item;
        }

        /// <summary>
        /// Gives <paramref name="control"/> the tooltip <paramref name="items"/>; null or an empty
        /// collection removes its tooltip.
        /// </summary>
        public void SetItems(Control control, ToolTipItemsCollection items)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (items == null || items.Count == 0)
            {
                RemoveToolTip(control);
                return;
            }

            Entry entry;
            if (_entries.TryGetValue(control, out entry))
            {
                disposeReplacedItems(entry.Items, items);
                entry.Items = items;
            }
            else
            {
                entry = new Entry { Items = items, Controller = new ToolTipController(control, this) };
                entry.Controller.Delay = _initialDelay;
                entry.Controller.Duration = _popUpDelay;
                entry.Controller.ContentRequested += (sender, e) => onContentRequested(control, e);
                entry.Controller.Start();
                control.Disposed += onControlDisposed;
                _entries.Add(control, entry);
            }
            applyMaxWidth(items);
        }

        /// <summary>Removes the tooltip of <paramref name="control"/>, if any.</summary>
        public void RemoveToolTip(Control control)
        {
            Entry entry;
            if (control == null || !_entries.TryGetValue(control, out entry))
                return;
            _entries.Remove(control);
            control.Disposed -= onControlDisposed;
            entry.Controller.Stop();
            entry.Controller.Dispose();
            // The shared content is cleared only when it shows this control's items.
            if (ToolTipItems.Count > 0 && entry.Items.Contains(ToolTipItems[0]))
                ToolTipItems.Clear();
            entry.Items.DisposeItems();
        }

        /// <summary>Removes all tooltips.</summary>
        public void RemoveAll()
        {
            foreach (Control control in new List<Control>(_entries.Keys))
                RemoveToolTip(control);
        }

        private void onContentRequested(Control control, ContentRequestedEventArgs e)
        {
            Entry entry;
            if (!_entries.TryGetValue(control, out entry))
            {
                e.Cancel = true;
                return;
            }
            if (!ShowAlways)
            {
                Form form = control.FindForm();
                if (form != null && !form.ContainsFocus && System.Windows.Forms.Form.ActiveForm != form)
                {
                    e.Cancel = true;
                    return;
                }
            }
            e.Content.SetRange(entry.Items.ToArray());
        }

        private void onControlDisposed(object sender, EventArgs e)
        {
            RemoveToolTip((Control)sender);
        }

        private void applyMaxWidth(ToolTipItemsCollection items)
        {
            Size maximum = _maxWidth < int.MaxValue ? new Size(_maxWidth, 0) : Size.Empty;
            foreach (ToolTipItemBase item in items)
            {
                if (item is TextToolTipItem && item.MaximumSize != maximum)
                    item.MaximumSize = maximum;
            }
        }

        private static void disposeReplacedItems(ToolTipItemsCollection oldItems, ToolTipItemsCollection newItems)
        {
            if (ReferenceEquals(oldItems, newItems))
                return;
            foreach (ToolTipItemBase item in oldItems.ToArray())
            {
                if (!newItems.Contains(item))
                    item.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                RemoveAll();
            base.Dispose(disposing);
        }
    }
}
