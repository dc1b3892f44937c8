// Stands in for the DevExpress library: the settings of a check editor.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a check editor: caption, glyph style and pictures.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption = string.Empty;
        private CheckStyles _checkStyle;
        private StyleIndeterminate _nullStyle;
        private HorzAlignment _glyphAlignment;
        private Image _pictureChecked;
        private Image _pictureUnchecked;

        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.CheckEdit;

        /// <summary>The text beside the glyph.</summary>
        public string Caption { get => _caption; set { _caption = value ?? string.Empty; OnPropertiesChanged(); } }

        /// <summary>The glyph: a check box or a radio button.</summary>
        public CheckStyles CheckStyle { get => _checkStyle; set { _checkStyle = value; OnPropertiesChanged(); } }

        /// <summary>How a null value shows.</summary>
        public StyleIndeterminate NullStyle { get => _nullStyle; set { _nullStyle = value; OnPropertiesChanged(); } }

        /// <summary>Where the glyph sits.</summary>
        public HorzAlignment GlyphAlignment { get => _glyphAlignment; set { _glyphAlignment = value; OnPropertiesChanged(); } }

        /// <summary>The glyph of the checked state; null draws the standard glyph.</summary>
        public Image PictureChecked { get => _pictureChecked; set { _pictureChecked = value; OnPropertiesChanged(); } }

        /// <summary>The glyph of the unchecked state; null draws the standard glyph.</summary>
        public Image PictureUnchecked { get => _pictureUnchecked; set { _pictureUnchecked = value; OnPropertiesChanged(); } }

        /// <inheritdoc />
        protected internal override string GetDisplayText(object editValue)
        {
            return Caption;
        }

        /// <inheritdoc />
        protected internal override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemCheckEdit;
            if (source == null)
                return;
            _caption = source._caption;
            _checkStyle = source._checkStyle;
            _nullStyle = source._nullStyle;
            _glyphAlignment = source._glyphAlignment;
            _pictureChecked = source._pictureChecked;
            _pictureUnchecked = source._pictureUnchecked;
        }
    }
}
