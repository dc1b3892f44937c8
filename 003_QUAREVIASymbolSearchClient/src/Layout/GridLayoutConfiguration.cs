/*
 * Keeps the symbols grid view's layout as one XML string. The string is captured from the live
 * grid through a memory stream decoded as UTF-8, and it is restored by encoding it back the same
 * way. Serialize hands the string out unchanged and Deserialize stores whatever string it is
 * given, so LayoutManager can embed it as inner XML. Errors during capture or restore are logged
 * rather than thrown, unless QUAREVIAUtils treats them as fatal.
 */
using System;
using System.IO;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.XtraGrid.Views.Base;

namespace QUAREVIA.SymbolSearch.Client.Layout
{

    /// <summary>
    /// Grid layout configuration
    /// </summary>
    public class GridLayoutConfiguration : BaseLayoutConfiguration
    {
        /// <summary>
        /// Null until GetLayoutFromControl or Deserialize sets it. While it is null or empty,
        /// ApplyLayoutToControl does nothing and Serialize returns it as is, so LayoutManager
        /// writes no GridLayout element.
        /// </summary>
        private string _layoutXml;

        /// <summary>
        /// Initialize object of <see cref="GridLayoutConfiguration"/>
        /// </summary>
        /// <param name="symbolSearchControl">Symbol search control for associating</param>
        public GridLayoutConfiguration(SymbolSearchControl symbolSearchControl)
            : base(symbolSearchControl)
        {
        }

        /// <summary>
        /// Get layout from Symbol search control
        /// </summary>
        public override void GetLayoutFromControl()
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    SymbolSearchControl.SearchResultControl.SymbolsGridView.SaveLayoutToStream(stream);
                    // The whole stream is decoded as UTF-8, and ApplyLayoutToControl encodes with
                    // UTF-8, so the string round-trips to the same bytes.
                    _layoutXml = Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                // If saving throws, _layoutXml keeps whatever it held before this call.
                Log.Error(e, "Failed to refresh grid layout.");
            }
        }

        /// <summary>
        /// Apply layout to Symbol search control
        /// </summary>
        public override void ApplyLayoutToControl()
        {
            try
            {
                // With nothing captured or loaded, the grid keeps its current layout.
                if (!string.IsNullOrEmpty(_layoutXml))
                {
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(_layoutXml)))
                    {
                        SymbolSearchControl.SearchResultControl.SymbolsGridView.RestoreLayoutFromStream(stream);
                    }
                }
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to apply grid layout.");
            }
        }

        /// <summary>
        /// Serialize layout
        /// </summary>
        public override string Serialize()
        {
            try
            {
                // Returns the stored string as is, including null when nothing has been captured
                // or loaded.
                return _layoutXml;
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to serialize grid layout.");
            }
            return null;
        }

        /// <summary>
        /// Deserialize layout from xml
        /// </summary>
        /// <param name="xml">Xml with the grid layout configuration</param>
        public override void Deserialize(string xml)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(xml, "xml");
            // The string is not parsed here. Malformed content only shows up when
            // ApplyLayoutToControl restores it, and that error is logged there.
            _layoutXml = xml;
        }
    }
}
