/*
 * Builds a wizard page that shows running components as a tree, with each one's users as its child
 * nodes. SetComponents replaces the whole tree from the list it is given, and the page offers
 * Back, Next and Cancel.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Page listing the running components the import would replace, each with the components
	/// using it.
	/// </summary>
	internal class ViewRunningComponentsPageControl : WizardPageControl
	{
		private readonly TreeView _componentsTreeView;

		public ViewRunningComponentsPageControl()
		{
			CaptionLabel.Text = "Running components";
			DetailsLabel.Text = "These components are in use. Close them and click Next to import the package.";
			_componentsTreeView = new TreeView { Name = "_componentsTreeView", Dock = DockStyle.Fill };
			ContentPanel.Controls.Add(_componentsTreeView);
			VisibleControlButtons = WizardControlButtons.Back | WizardControlButtons.Next | WizardControlButtons.Cancel;
		}

		/// <summary>
		/// Shows the running components and their users.
		/// </summary>
		public void SetComponents(IList<ImportRunningComponentDataItem> components)
		{
			components.VerifyArgumentNotNull("components");
			// Repainting is held off until EndUpdate below, so the tree is not redrawn for each
			// added node.
			_componentsTreeView.BeginUpdate();
			// Clearing first makes a repeated call replace the earlier list instead of adding to
			// it.
			_componentsTreeView.Nodes.Clear();
			foreach (ImportRunningComponentDataItem component in components)
			{
				TreeNode node = _componentsTreeView.Nodes.Add(component.Name);
				foreach (DIOUsesComponentDataItem user in component.UsedByComponents)
				{
					// Each user appears as the text its ToString returns.
					node.Nodes.Add(user.ToString());
				}
			}

			// Expanded so every user is visible without the user opening each component.
			_componentsTreeView.ExpandAll();
			_componentsTreeView.EndUpdate();
		}
	}
}
