using System;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Describes a context menu entry: its text, whether it can be checked and its current check
	/// state, and a Click event. One shared separator instance stands for dividers.
	/// </summary>
	public class ContextMenuItem
	{
		public enum CheckState
		{
			/// <summary>
			/// Items created as Unsupported are not checkable, and OnClick never changes their
			/// state.
			/// </summary>
			Unsupported = -1,
			Unchecked,
			Checked
		}

		private class ContextMenuSeparator : ContextMenuItem
		{
			public ContextMenuSeparator() : base(null, ContextMenuItem.CheckState.Unsupported)
			{
			}
		}

		public event EventHandler Click;

		private static ContextMenuItem _separator;

		private string _text;

		private ContextMenuItem.CheckState _checkState;

		public static ContextMenuItem Separator
		{
			get
			{
				// The separator is created on first access and reused afterwards; it has null text
				// and is not checkable.
				if (ContextMenuItem._separator == null)
				{
					ContextMenuItem._separator = new ContextMenuItem.ContextMenuSeparator();
				}
				return ContextMenuItem._separator;
			}
		}

		public bool IsSeparator
		{
			get
			{
				// The check is by runtime type, so only the private separator subclass reports
				// true.
				return this is ContextMenuItem.ContextMenuSeparator;
			}
		}

		public string Text
		{
			get
			{
				return this._text;
			}
		}

		public bool Checked
		{
			get
			{
				return this._checkState == ContextMenuItem.CheckState.Checked;
			}
		}

		public bool IsCheckable
		{
			get
			{
				return this._checkState != ContextMenuItem.CheckState.Unsupported;
			}
		}

		public ContextMenuItem(string text, ContextMenuItem.CheckState checkState)
		{
			this._text = text;
			this._checkState = checkState;
		}

		/// <summary>
		/// For a checkable item, the caller's isChecked is stored before Click fires, so handlers
		/// already read the new Checked value.
		/// </summary>
		public void OnClick(bool isChecked)
		{
			if (this._checkState != ContextMenuItem.CheckState.Unsupported)
			{
				this._checkState = (isChecked ? ContextMenuItem.CheckState.Checked : ContextMenuItem.CheckState.Unchecked);
			}
			if (this.Click != null)
			{
				this.Click(this, EventArgs.Empty);
			}
		}
	}
}
