/*
 * Content panel of a toast: a picture, two header labels and a body label. Body text is cut to 256
 * characters with control characters blanked. Mouse presses on any child are re-raised as the
 * panel's own MouseDown, which Toast listens to.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public class ToastBoxControl : System.Windows.Forms.UserControl
	{
		private const int MAX_BODY_LENGTH = 256;
		private const int HEADERS_HEIGHT = 40;

		bool _isHeadersHidden;

		private System.ComponentModel.IContainer components;
	
		/// <summary>
		/// Public so Toast.SetPicture can replace the image.
		/// </summary>
		public PictureBox pictureBox1;

		public ToastBoxControl()
		{
			InitializeComponent();
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Header
		{
			get
			{
				return _lbHeader.Text;
			}
			set
			{
				// Null or empty values are ignored, keeping the previous text.
				if (value != null && value.Length > 0) _lbHeader.Text = value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ExtraHeader
		{
			get
			{
				return _lbExtraHeader.Text;
			}
			set
			{
				if (value != null && value.Length > 0) _lbExtraHeader.Text = value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Body
		{
			get
			{
				return _lbBody.Text;
			}
			set
			{
				this.setBodyText(value != null ? value : string.Empty);
			}
		}

		/// <summary>
		/// Example: "hi\r\nyou" becomes "hi  you", and a 300-character text keeps its first 256.
		/// </summary>
		private void setBodyText(string text)
		{
			int charCount = Math.Min(text.Length, MAX_BODY_LENGTH);
			System.Text.StringBuilder builder =
				new System.Text.StringBuilder(text, 0, charCount, charCount);

			for (int i = 0; i < charCount; i++)
			{
				if (builder[i] < ' ')
				{
					builder[i] = ' ';
				}
			}
			_lbBody.Text = builder.ToString();
		}

		/// <summary>
		/// Wired to every child control; re-raising through base.OnMouseDown lets this control's
		/// MouseDown subscribers see clicks on the labels and picture, with coordinates relative to
		/// the child clicked.
		/// </summary>
		private void label1_MouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown (e);
		}
		
		public System.Windows.Forms.Label _lbBody;
		public System.Windows.Forms.Label _lbHeader;
		public System.Windows.Forms.Label _lbExtraHeader;

		/// <summary>
		/// Runs once; the body label moves up 40 pixels and grows by 40 to take the header space.
		/// </summary>
		public void HideHeaders()
		{
			if (_isHeadersHidden) return;

			_lbHeader.Hide();
			_lbExtraHeader.Hide();

			_lbBody.Top -= HEADERS_HEIGHT;
			_lbBody.Height += HEADERS_HEIGHT;

			_isHeadersHidden = true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToastBoxControl));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._lbBody = new System.Windows.Forms.Label();
            this._lbHeader = new System.Windows.Forms.Label();
            this._lbExtraHeader = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label1_MouseDown);
            // 
            // _lbBody
            // 
            this._lbBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lbBody.AutoEllipsis = true;
            this._lbBody.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this._lbBody.Location = new System.Drawing.Point(52, 48);
            this._lbBody.Margin = new System.Windows.Forms.Padding(0);
            this._lbBody.Name = "_lbBody";
            this._lbBody.Size = new System.Drawing.Size(145, 63);
            this._lbBody.TabIndex = 1;
            this._lbBody.Text = @"The AnimateWindow function enables you to produce special effects when showing or hiding windows. There are four types of animation: roll, slide, collapse or expand, and alpha-blended fade.
";
            this._lbBody.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label1_MouseDown);
            // 
            // _lbHeader
            // 
            this._lbHeader.AutoSize = true;
            this._lbHeader.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this._lbHeader.Location = new System.Drawing.Point(52, 10);
            this._lbHeader.Name = "_lbHeader";
            this._lbHeader.Size = new System.Drawing.Size(25, 13);
            this._lbHeader.TabIndex = 2;
            this._lbHeader.Text = "User name";
            this._lbHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label1_MouseDown);
            // 
            // _lbExtraHeader
            // 
            this._lbExtraHeader.AutoSize = true;
            this._lbExtraHeader.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this._lbExtraHeader.Location = new System.Drawing.Point(52, 29);
            this._lbExtraHeader.Name = "_lbExtraHeader";
            this._lbExtraHeader.Size = new System.Drawing.Size(22, 13);
            this._lbExtraHeader.TabIndex = 3;
            this._lbExtraHeader.Text = "DateTime";
            this._lbExtraHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label1_MouseDown);
            // 
            // ToastBoxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.Controls.Add(this._lbExtraHeader);
            this.Controls.Add(this._lbHeader);
            this.Controls.Add(this._lbBody);
            this.Controls.Add(this.pictureBox1);
            this.Name = "ToastBoxControl";
            this.Size = new System.Drawing.Size(207, 121);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
