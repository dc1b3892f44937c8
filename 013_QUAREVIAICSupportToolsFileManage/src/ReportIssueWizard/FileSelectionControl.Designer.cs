using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using CheckBox = QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal sealed class FileSelectionControl : TreeList
	{
		private IContainer components;

		#region Web Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(FileSelectionControl));
			System.Windows.Forms.ImageList _fileImageList = new ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// _fileImageList
			// 
			_fileImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(_fileImageList, "_fileImageList");
			_fileImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Appearance.TreeLine
			// 
			this.Appearance.TreeLine.BackColor = System.Drawing.Color.Transparent;
			this.Appearance.TreeLine.Options.UseBackColor = true;
			resources.ApplyResources(this, "$this");
			// 
			// LookAndFeel
			// 
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			// 
			// OptionsBehavior
			// 
			this.OptionsBehavior.AllowIndeterminateCheckState = true;
			this.OptionsBehavior.Editable = false;
			// 
			// OptionsView
			// 
			this.OptionsView.ShowCheckBoxes = true;
			this.OptionsView.ShowColumns = false;
			this.OptionsView.ShowHorzLines = false;
			this.OptionsView.ShowIndicator = false;
			this.OptionsView.ShowVertLines = false;
			// 
			// StateImageList
			// 
			this.StateImageList = _fileImageList;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private static readonly string[] _uniqueIconFileExtensions = new string[] { ".exe" };
		private static readonly string _closedDirectoryIconKey = String.Format(ICON_KEY_PATTERN, "ClosedDirectory");
		private static readonly string _openDirectoryIconKey = String.Format(ICON_KEY_PATTERN, "OpenDirectory");

		private const string ICON_KEY_PATTERN = "${0}$";
		private const string FILE_NAME_FIELD_NAME = "FileName";
		private const string FILE_SYSTEM_INFO_FIELD_NAME = "FileSystemInfo";

		private string _rootPath;

		public FileSelectionControl()
		{
			InitializeComponent();

			createColumns();
		}

		/// <summary>
		/// Gets or sets root folder path.
		/// </summary>
		public string RootPath
		{
			[DebuggerStepThrough]
			get { return _rootPath; }
			set
			{
				if (StringComparer.InvariantCultureIgnoreCase.Equals(_rootPath, value))
					return;

				_rootPath = value;
				fillRoot();
			}
		}

		public string[] GetSelectedFiles()
		{
			return getSelectedFiles(Nodes).ToArray();
		}

		private void createColumns()
		{
			Columns.AddField(FILE_NAME_FIELD_NAME).VisibleIndex = 0;
			Columns.AddField(FILE_SYSTEM_INFO_FIELD_NAME).Visible = false;
		}

		private T getNodeValue<T>(TreeListNode node, string fieldName)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(node, "node");
			QUAREVIAUtils.VerifyArgument(Columns.ColumnByFieldName(fieldName) != null,
				"Field '{0}' not bound to the tree list.", fieldName);

			object value = node.GetValue(fieldName);
			QUAREVIAUtils.Verify(value == null || value is T,
				"Data in the '{0}' field is not of '{1}' type.", fieldName, typeof(T));

			return (T)value;
		}

		private FileSystemInfo getNodeFileSystemInfo(TreeListNode node)
		{
			return getNodeValue<FileSystemInfo>(node, FILE_SYSTEM_INFO_FIELD_NAME);
		}

		private List<string> getSelectedFiles(TreeListNodes nodes)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(nodes, "nodes");

			List<string> result = new List<string>();
			foreach (TreeListNode node in nodes)
			{
				FileSystemInfo fileSystemInfo = getNodeFileSystemInfo(node);
				if (fileSystemInfo is DirectoryInfo)
				{
					if (node.HasChildren && node.CheckState != CheckState.Unchecked)
					{
						if (node.Nodes.Count == 0)
						{
							result.AddRange(DirectoryUtil.GetDirectoryFilesSafe(fileSystemInfo.FullName,
								DirectoryUtil.AllFilesWildCard, SearchOption.AllDirectories));
						}
						else
						{
							result.AddRange(getSelectedFiles(node.Nodes));
						}
					}
				}
				else if (node.Checked)
				{
					result.Add(fileSystemInfo.FullName);
				}
			}
			return result;
		}

		private void fillRoot()
		{
			Cursor prevCursor = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				BeginUnboundLoad();

				ClearNodes();
				if (!String.IsNullOrEmpty(_rootPath))
				{
					DirectoryInfo rootDirectoryInfo = new DirectoryInfo(_rootPath);
					if (rootDirectoryInfo.Exists)
						fillDirectory(rootDirectoryInfo, null);
				}
			}
			catch (Exception fe)
			{
				Log.Warn(fe, "Failed to fill root.");
			}
			finally
			{
				Cursor.Current = prevCursor;
				EndUnboundLoad();
			}
		}

		private void fillDirectory(DirectoryInfo directoryInfo, TreeListNode parentNode)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(directoryInfo, "directoryInfo");

			FileSystemInfo[] entries = directoryInfo.GetFileSystemInfos();
			foreach (FileSystemInfo entry in entries)
			{
				try
				{
					TreeListNode node = AppendNode(new object[] { entry.Name, entry }, parentNode);
					node.StateImageIndex = getIconIndex(entry);
					node.HasChildren = !DirectoryUtil.IsDirectoryEmptySafe(entry.FullName);
				}
				catch (UnauthorizedAccessException ue)
				{
					Log.Debug(ue, "Failed to get contents of directory: {0}.", directoryInfo.FullName);
				}
			}
		}

		private int getIconIndex(FileSystemInfo fileSystemInfo)
		{
			return getIconIndex(fileSystemInfo, false);
		}

		private int getIconIndex(FileSystemInfo fileSystemInfo, bool isFolderOpen)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(fileSystemInfo, "fileSystemInfo");

			string key;
			if (EnumUtil.Contains(fileSystemInfo.Attributes, FileAttributes.Directory))
			{
				key = isFolderOpen
					? _openDirectoryIconKey
					: _closedDirectoryIconKey;
				if (!nodeIcons.ContainsKey(key))
				{
					try
					{
						nodeIcons.Add(key, IconReader.GetFolderIcon(fileSystemInfo.FullName, isFolderOpen));
					}
					catch (Exception ex)
					{
						Log.Debug(ex, "Failed to get the icon for file: {0}.", fileSystemInfo.FullName);
					}
				}
				return nodeIcons.IndexOfKey(key);
			}

			string extension = fileSystemInfo.Extension.ToLowerInvariant();
			if (Array.IndexOf(_uniqueIconFileExtensions, extension) < 0)
				key = String.Format(ICON_KEY_PATTERN, extension);
			else
				key = String.Format(ICON_KEY_PATTERN, fileSystemInfo.FullName);

			if (!nodeIcons.ContainsKey(key))
				nodeIcons.Add(key, IconReader.GetFileIcon(fileSystemInfo.FullName));

			return nodeIcons.IndexOfKey(key);
		}

		private static void updateChildNodesCheckState(TreeListNode node)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(node, "node");

			CheckState checkState = node.CheckState;
			foreach (TreeListNode childNode in node.Nodes)
			{
				childNode.CheckState = checkState;
				if (childNode.HasChildren)
					updateChildNodesCheckState(childNode);
			}
		}

		private static void updateParentNodesCheckState(TreeListNode node)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(node, "node");

			TreeListNode parentNode = node.ParentNode;
			if (parentNode == null)
				return;

			if (node.CheckState == CheckState.Indeterminate)
			{
				parentNode.CheckState = CheckState.Indeterminate;
			}
			else if (isAllChildNodesHaveSameCheckState(parentNode, CheckState.Checked))
			{
				parentNode.CheckState = CheckState.Checked;
			}
			else if (isAllChildNodesHaveSameCheckState(parentNode, CheckState.Unchecked))
			{
				parentNode.CheckState = CheckState.Unchecked;
			}
			else
			{
				parentNode.CheckState = CheckState.Indeterminate;
			}
			updateParentNodesCheckState(parentNode);
		}

		private static bool isAllChildNodesHaveSameCheckState(TreeListNode node, CheckState checkState)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(node, "node");

			foreach (TreeListNode childNode in node.Nodes)
			{
				if (childNode.CheckState != checkState)
					return false;
			}
			return true;
		}

		private ImageList.ImageCollection nodeIcons
		{
			get
			{
				ImageList imageList = StateImageList as ImageList;
				QUAREVIAUtils.VerifyNotNull(imageList, "StateImageList is not set.");
				return imageList.Images;
			}
		}

		protected override CheckNodeEventArgs RaiseBeforeCheckNode(TreeListNode node,
			CheckState prevState, CheckState state)
		{
			state = prevState == CheckState.Checked
				? CheckState.Unchecked
				: CheckState.Checked;
			return base.RaiseBeforeCheckNode(node, prevState, state);
		}

		protected override void RaiseAfterCheckNode(TreeListNode node)
		{
			BeginUpdate();
			try
			{
				updateChildNodesCheckState(node);
				updateParentNodesCheckState(node);
			}
			finally
			{
				EndUpdate();
				base.RaiseAfterCheckNode(node);
			}
		}

		protected override void RaiseCustomDrawNodeCheckBox(CustomDrawNodeCheckBoxEventArgs e)
		{
			GraphicsContainer graphicsContainer = e.Graphics.BeginContainer();
			try
			{
				Rectangle bounds = e.Bounds;
				e.Graphics.TranslateTransform(
					bounds.X + (bounds.Width - 11) / 2,
					bounds.Y + (bounds.Height - 11) / 2);
				QUAREVIA.Framework.UI.Controls.Utility.ControlPaint.DrawCheckBox(e.Graphics,
					CheckBox.DEFAULT_ACTIVE_FILL_COLOR,
					CheckBox.DEFAULT_ACTIVE_LEFT_TOP_BORDER_COLOR,
					CheckBox.DEFAULT_ACTIVE_BOTTOM_RIGHT_BORDER_COLOR,
					CheckBox.DEFAULT_ACTIVE_SHADOW_COLOR);
				QUAREVIA.Framework.UI.Controls.Utility.ControlPaint.DrawCheckBoxMark(e.Graphics,
					CheckBox.DEFAULT_ACTIVE_CHECKMARK_COLOR, e.Node.CheckState);

				e.Handled = true;
			}
			finally
			{
				e.Graphics.EndContainer(graphicsContainer);
				base.RaiseCustomDrawNodeCheckBox(e);
			}
		}

		protected override void RaiseBeforeExpand(TreeListNode node, ref bool canExpand)
		{
			if (node.Nodes.Count == 0)
			{
				Cursor prevCursor = Cursor.Current;
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					BeginUnboundLoad();

					fillDirectory(new DirectoryInfo(getNodeFileSystemInfo(node).FullName), node);
					updateChildNodesCheckState(node);
				}
				finally
				{
					Cursor.Current = prevCursor;
					EndUnboundLoad();

					base.RaiseBeforeExpand(node, ref canExpand);
				}
			}
		}

		protected override void OnAfterChangeExpanded(TreeListNode node, int prevIndex)
		{
			node.StateImageIndex = getIconIndex(getNodeFileSystemInfo(node), node.Expanded);
			base.OnAfterChangeExpanded(node, prevIndex);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}
	}
}
