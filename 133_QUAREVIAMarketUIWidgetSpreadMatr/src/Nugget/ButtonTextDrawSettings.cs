/*
 * Holds the text, font and two text colours used to draw a button label. The text must stay
 * non-null and non-empty, and the font non-null, both at construction and on every set. The
 * colours are unchecked and stay at their default value until assigned.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    internal class ButtonTextDrawSettings
    {
        #region Private fields
        private string _text;
        private Color _normalTextColor;
        private Color _inactiveTextColor;
        private FontData _fontData;
        #endregion Private fields

        #region Constructor
        public ButtonTextDrawSettings(string text, FontData fontData)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(text, "text");
            QUAREVIAUtils.VerifyArgumentNotNull(fontData, "fontData");
            _text = text;
            _fontData = fontData;
        }
        #endregion Constructor

        #region Properties
        public string Text
        {
            get { return _text; }
            set
            {
                QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");
                _text = value;
            }
        }

        public Color NormalTextColor
        {
            get { return _normalTextColor; }
            set
            {
                _normalTextColor = value;
            }
        }
        
        public Color InactiveTextColor
        {
            get { return _inactiveTextColor; }
            set
            {
                _inactiveTextColor = value;
            }
        }

        public FontData FontData
        {
            get { return _fontData; }
            set
            {
                QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
                _fontData = value;
            }
        }
        #endregion Properties

        #region CopyFrom method
        /// <summary>
        /// Copies all four values from another instance, so one settings object can be refreshed
        /// from a cached one. Copying from itself returns at once, and a null source is rejected by
        /// the argument check.
        /// </summary>
        public void CopyFrom(ButtonTextDrawSettings cacheTextData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(cacheTextData, "cacheTextData");
            if(ReferenceEquals(cacheTextData, this))
                return;
            _text = cacheTextData.Text;
            _normalTextColor = cacheTextData.NormalTextColor;
            _inactiveTextColor = cacheTextData.InactiveTextColor;
            _fontData = cacheTextData.FontData;
        }
        #endregion CopyFrom method
    }
}
