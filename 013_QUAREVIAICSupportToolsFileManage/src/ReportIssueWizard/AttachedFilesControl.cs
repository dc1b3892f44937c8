/*
 * User control that holds a list of attached file paths and shows each one as an underlined label
 * in a flow panel. Click, Shift and Ctrl select labels, and the Delete key or the context menu
 * detaches them. AttachFiles and detachSelectedFiles keep three things in step: the path set, the
 * per-path size map and the running total. The total enforces the 50-file and 60 MB caps. Each
 * attach or detach raises AttachmentsChanged, even when it stops partway with an error.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.UI.Controls;

    public class AttachedFilesControl : UserControl
    {
        /// <summary>
        /// The running total is checked against this cap before each file is added: 62914560 = 60 ×
        /// 1024 × 1024 bytes.
        /// </summary>
        private const long MAXIMUM_TOTAL_FILES_SIZE = 62914560L; // 60Mb
        private const int MAXIMUM_TOTAL_FILE_COUNT = 50;
        private static readonly Color _selectedFileBackColor = Color.FromArgb(136, 195, 255);
        private static readonly Color _notSelectedFileBackColor = Color.White;
        private readonly List<Label> _selectedFileLabels = new List<Label>();
        /// <summary>
        /// AttachedFiles exposes this path set, and the duplicate checks in AttachFiles and
        /// addFileLink consult it.
        /// </summary>
        private readonly CaseInsensitiveStringSet _attachedFiles = new CaseInsensitiveStringSet();
        
        private long _totalFileSize;
        /// <summary>
        /// The size is stored per path at attach time, so detaching subtracts exactly what was
        /// added even if the file has changed on disk since.
        /// </summary>
        private readonly Dictionary<string, long> _attachedFileSizes = new Dictionary<string, long>();
        private IContainer components;
        private BorderedPanel _panelAttachedFiles;
        private FlowLayoutPanel _fpAttachedFiles;
        private Framework.UI.Controls.Menu.ContextMenuStrip _contextMenuStrip;
        private Framework.UI.Controls.Menu.ToolStripMenuItem _menuItemDetachFiles;

        public AttachedFilesControl()
        {
            InitializeComponent();
        }

        [Browsable( true )]
        public event EventHandler AttachmentsChanged;

        public IEnumerable<string> AttachedFiles
        {
            get {return _attachedFiles;}
        }

        /// <summary>
        /// Paths that are already attached are skipped. The first exception, from a limit check or
        /// from reading a file size, ends the loop: files added before it stay attached, the
        /// remaining ones are dropped, and one error box is shown. Example: with 59 MB attached, a
        /// 2 MB file fails the size check because 59 + 2 &gt; 60.
        /// </summary>
        public void AttachFiles( IEnumerable<string> filePaths )
        {
            QUAREVIAUtils.VerifyArgumentNotNull( filePaths, "filePaths" );
            // Layout is suspended so all labels are added in one pass. The finally block resumes
            // layout and raises the change event whether or not the loop completed.
            _fpAttachedFiles.SuspendLayout();
            try
            {
                foreach( string filePath in filePaths )
                {
                    if( _attachedFiles.Contains( filePath ) )
                    {
                        continue;
                    }

                    QUAREVIAUtils.Verify( _attachedFiles.Count < MAXIMUM_TOTAL_FILE_COUNT, "Maximum allowed number of attached files is reached." );
                    
                    // The size is read before a label is added, so a file that cannot be read
                    // leaves no label and no size entry behind.
                    long fileSize = new FileInfo( filePath ).Length;
                    QUAREVIAUtils.Verify( _totalFileSize + fileSize <= MAXIMUM_TOTAL_FILES_SIZE, "Maximum total allowed size of attached files is exceeded." );
                    
                    // Any current selection is cleared before each add, so nothing is selected
                    // after attaching.
                    clearFileSelection();
                    addFileLink( filePath );
                    
                    _totalFileSize += fileSize;
                    _attachedFileSizes[filePath] = fileSize;
                }
            }
            catch(Exception ex)
            {
                Log.Warn( ex, "Failed to attach files." );
                MessageBox.Show( Properties.Resource.AttachFilesErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            finally
            {
                _fpAttachedFiles.ResumeLayout();
                onAttachmentsChanged();
            }
        }

        /// <summary>
        /// A plain left click makes this label the only selection, and Shift or Ctrl toggles it in
        /// or out of the selection. A right click on an unselected label first makes it the only
        /// selection, so the menu acts on what was clicked; a right click on a selected label keeps
        /// the group. The click point is converted from label to panel coordinates to place the
        /// menu.
        /// </summary>
        private void labelMouseClick( object sender, MouseEventArgs e )
        {
            Label clickedLabel = (Label)sender;
            
            switch( e.Button )
            {
                case MouseButtons.Left:
                    if( ( Control.ModifierKeys & ( Keys.Shift | Keys.Control ) ) == 0 )
                    {
                        selectSingleFile( clickedLabel );
                    }
                    else if( _selectedFileLabels.Contains( clickedLabel ) )
                    {
                        clickedLabel.BackColor = _notSelectedFileBackColor;
                        _selectedFileLabels.Remove( clickedLabel );
                    }
                    else
                    {
                        clickedLabel.BackColor = _selectedFileBackColor;
                        _selectedFileLabels.Add( clickedLabel );
                    }

                    break;

                case MouseButtons.Right:
                    if( !_selectedFileLabels.Contains( clickedLabel ) )
                    {
                        selectSingleFile( clickedLabel );
                    }

                    Point point = _fpAttachedFiles.PointToClient( clickedLabel.PointToScreen( e.Location ) );
                    _contextMenuStrip.Show( _fpAttachedFiles, point );
                    break;
            }

            // Focus goes back to the panel so its PreviewKeyDown handler receives a following
            // Delete key.
            _fpAttachedFiles.Focus();
        }

        private void fpAttachedFiles_PreviewKeyDown( object sender, PreviewKeyDownEventArgs e )
        {
            if( e.KeyCode == Keys.Delete && e.Modifiers == Keys.None && _selectedFileLabels != null )
            {
                detachSelectedFiles();
            }
        }
        
        private void menuItemDetachFilesClick( object sender, EventArgs e )
        {
            detachSelectedFiles();
        }

        private void clearFileSelection()
        {
            foreach( Label label in _selectedFileLabels )
            {
                label.BackColor = _notSelectedFileBackColor;
            }
            _selectedFileLabels.Clear();
        }

        private void selectSingleFile( Label clickedLabel )
        {
            QUAREVIAUtils.VerifyArgumentNotNull( clickedLabel, "clickedLabel" );
            clearFileSelection();
            clickedLabel.BackColor = _selectedFileBackColor;
            _selectedFileLabels.Add( clickedLabel );
        }

        /// <summary>
        /// Repeatedly takes the first selected label, removes it from the panel, unhooks its click
        /// handler and drops its path. The stored size is subtracted from the total. If an
        /// exception stops the loop, labels handled before it stay removed, and the change event is
        /// raised either way.
        /// </summary>
        private void detachSelectedFiles()
        {
            try
            {
                while( _selectedFileLabels.Count != 0 )
                {
                    Label selectedLabel = _selectedFileLabels[0];
                    _fpAttachedFiles.Controls.Remove( selectedLabel );
                    _selectedFileLabels.Remove( selectedLabel );
                    selectedLabel.MouseClick -= labelMouseClick;
                    string filePath = (string)selectedLabel.Tag;
                    _attachedFiles.Remove( filePath );
                    long attachedSize;
                    if( _attachedFileSizes.TryGetValue( filePath, out attachedSize ) )
                    {
                        _totalFileSize -= attachedSize;
                        _attachedFileSizes.Remove( filePath );
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Warn( ex, "Failed to detach files." );
                MessageBox.Show( Properties.Resource.DetachFilesErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }

            onAttachmentsChanged();
        }

        /// <summary>
        /// The label's Tag holds the full path; detachSelectedFiles reads it back to find the path
        /// and its stored size.
        /// </summary>
        private void addFileLink( string filePath )
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty( filePath, "filePath" );
            if( !_attachedFiles.Contains( filePath ) )
            {
                Label linkLabel = new Label();
                linkLabel.AutoSize = true;
                linkLabel.Text = string.Format( "{0};", Path.GetFileName( filePath ) );
                linkLabel.Font = new Font( linkLabel.Font, FontStyle.Underline );
                linkLabel.Tag = filePath;
                linkLabel.MouseClick += labelMouseClick;
                _fpAttachedFiles.Controls.Add( linkLabel );
                _attachedFiles.Add( filePath );
            }
        }

        private void onAttachmentsChanged()
        {
            EventsHelper.InvokeEventHandler( AttachmentsChanged, this, EventArgs.Empty );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new Container();
            DevExpress.XtraEditors.LabelControl label;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AttachedFilesControl));
            this._panelAttachedFiles = new BorderedPanel();
            this._fpAttachedFiles = new FlowLayoutPanel();
            this._contextMenuStrip = new Framework.UI.Controls.Menu.ContextMenuStrip(components);
            this._menuItemDetachFiles = new Framework.UI.Controls.Menu.ToolStripMenuItem();
            label = new DevExpress.XtraEditors.LabelControl();
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel.SuspendLayout();
            this._panelAttachedFiles.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // label
            // 
            label.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label.Appearance.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(label, "_attachedLabel");
            label.Name = "_attachedLabel";
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "_tableLayoutPanel");
            tableLayoutPanel.Controls.Add(label, 0, 0);
            tableLayoutPanel.Controls.Add(this._panelAttachedFiles, 0, 1);
            tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _panelAttachedFiles
            // 
            this._panelAttachedFiles.BorderColor = Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this._panelAttachedFiles.BorderStyle = BorderStyle.FixedSingle;
            this._panelAttachedFiles.Controls.Add(this._fpAttachedFiles);
            resources.ApplyResources(this._panelAttachedFiles, "_panelAttachedFiles");
            this._panelAttachedFiles.Name = "_panelAttachedFiles";
            // 
            // _fpAttachedFiles
            // 
            resources.ApplyResources(this._fpAttachedFiles, "_fpAttachedFiles");
            this._fpAttachedFiles.BackColor = Color.White;
            this._fpAttachedFiles.Name = "_fpAttachedFiles";
            this._fpAttachedFiles.PreviewKeyDown += fpAttachedFiles_PreviewKeyDown;
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.DropShadowEnabled = false;
            this._contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this._menuItemDetachFiles});
            this._contextMenuStrip.Name = "_attachedFilesContextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // _menuItemDetachFiles
            // 
            this._menuItemDetachFiles.Name = "_menuItemDetachFiles";
            this._menuItemDetachFiles.Padding = new Padding(3, 1, 2, 1);
            resources.ApplyResources(this._menuItemDetachFiles, "_menuItemDetachFiles");
            this._menuItemDetachFiles.TextMargin = new Padding(0, 1, 0, 2);
            this._menuItemDetachFiles.Click += menuItemDetachFilesClick;
            // 
            // AttachedFilesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(tableLayoutPanel);
            this.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.Name = "AttachedFilesControl";
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            this._panelAttachedFiles.ResumeLayout(false);
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #endregion
    }
}
