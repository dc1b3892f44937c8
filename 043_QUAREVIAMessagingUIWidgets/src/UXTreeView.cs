using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// The category tree of the message center. A node whose <see cref="NodeHandler"/> counts unread
	/// messages shows the count after its text, in bold, e.g. "All (3)"; the form refreshes the
	/// counts and invalidates the tree.
	/// </summary>
	public class UXTreeView : TreeView
	{
		public UXTreeView()
		{
			DrawMode = TreeViewDrawMode.OwnerDrawText;
			HideSelection = false;
		}

		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			NodeHandler handler = e.Node.Tag as NodeHandler;
			int unreadCount = handler == null ? 0 : handler.Statistic.UnreadCount;

			if (unreadCount == 0)
			{
				e.DrawDefault = true;
				base.OnDrawNode(e);
				return;
			}

			bool selected = (e.State & TreeNodeStates.Selected) != 0;
			Color foreColor = selected ? SystemColors.HighlightText : ForeColor;
			string text = string.Format("{0} ({1})", e.Node.Text, unreadCount);

			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				Size size = TextRenderer.MeasureText(e.Graphics, text, bold);
				Rectangle bounds = new Rectangle(e.Bounds.Location, new Size(size.Width, e.Bounds.Height));

				if (selected)
					e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);

				TextRenderer.DrawText(e.Graphics, text, bold, bounds, foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}

			base.OnDrawNode(e);
		}
	}
}
