using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Domain.Data.TitleManager
{
    /// <summary>
    /// Keeps the titles a window shows. The window's component supplies its titles with a format
    /// string (such as "{0}" or a template that marks pending requests) and an invariant prefix;
    /// the user may set a custom title, which replaces the supplied ones and keeps the prefix and
    /// the format. Only the custom title is archived: the supplied titles come again from the
    /// component.
    /// </summary>
    public class TitleManager : IArchiveSerializable
    {
        private const byte SERIALIZATION_VERSION = 0;
        private const string DEFAULT_FORMAT_STRING = "{0}";

        private TitleData _suppliedTitleData = TitleData.Empty;
        private string _invariantTitlePrefix = string.Empty;
        private string _formatString = DEFAULT_FORMAT_STRING;
        private string _customTitle = string.Empty;
        private TitleData _titleData = TitleData.Empty;

        /// <summary>
        /// Gets the titles to show.
        /// </summary>
        public TitleData TitleData
        {
            get { return _titleData; }
        }

        /// <summary>
        /// Takes the titles supplied by the component.
        /// </summary>
        /// <param name="titleData">Supplied titles.</param>
        /// <param name="invariantTitlePrefix">Text kept in front of a custom title.</param>
        /// <param name="formatString">Format with one placeholder applied to every title.</param>
        /// <returns>True when the titles to show have changed.</returns>
        public bool UpdateTitleData(TitleData titleData, string invariantTitlePrefix, string formatString)
        {
            _suppliedTitleData = titleData.EnsureArgumentNotNull("titleData");
            _invariantTitlePrefix = invariantTitlePrefix ?? string.Empty;
            _formatString = string.IsNullOrEmpty(formatString) ? DEFAULT_FORMAT_STRING : formatString;
            return refresh();
        }

        /// <summary>
        /// Sets the custom title of the user; null or empty removes it.
        /// </summary>
        /// <returns>True when the titles to show have changed.</returns>
        public bool SetCustomTitle(string customTitle)
        {
            _customTitle = customTitle ?? string.Empty;
            return refresh();
        }

        /// <summary>
        /// Gets the lines of the tooltip: the tab title in bold, then the tooltip text.
        /// </summary>
        public IList<Pair<FontStyle, string>> GetTooltipData()
        {
            var result = new List<Pair<FontStyle, string>>();
            if (_titleData.TabTitle.Length > 0)
                result.Add(new Pair<FontStyle, string>(FontStyle.Bold, _titleData.TabTitle));
            if (_titleData.Tooltip.Length > 0)
                result.Add(new Pair<FontStyle, string>(FontStyle.Regular, _titleData.Tooltip));
            return result;
        }

        /// <summary>
        /// Writes the version and the custom title.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteString(_customTitle);
        }

        /// <summary>
        /// Reads the custom title.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            byte version = archive.ReadByte();
            switch (version)
            {
                case SERIALIZATION_VERSION:
                    _customTitle = archive.ReadString();
                    refresh();
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(TitleManager));
                    break;
            }
        }

        private bool refresh()
        {
            TitleData titleData;
            if (_customTitle.Length == 0)
            {
                titleData = new TitleData(
                    format(_suppliedTitleData.LongViewTitle),
                    format(_suppliedTitleData.ShortViewTitle),
                    _suppliedTitleData.TabTitle,
                    _suppliedTitleData.Tooltip);
            }
            else
            {
                string customTitle = _invariantTitlePrefix.Length == 0
                    ? _customTitle
                    : _invariantTitlePrefix + " " + _customTitle;
                titleData = new TitleData(format(customTitle), format(customTitle), _customTitle, _suppliedTitleData.Tooltip);
            }

            if (titleData.Equals(_titleData))
                return false;
            _titleData = titleData;
            return true;
        }

        private string format(string title)
        {
            return SafeFormatter.SafeFormat(_formatString, title);
        }
    }
}
