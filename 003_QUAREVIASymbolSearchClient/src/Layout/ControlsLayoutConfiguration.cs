using System;
using System.Xml;
using System.Xml.Serialization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;

namespace QUAREVIA.SymbolSearch.Client.Layout
{
    /// <summary>
    /// Controls layout configuration
    /// </summary>
    public class ControlsLayoutConfiguration : BaseLayoutConfiguration
    {
        private bool _innerSplitterCollapsed;
        private int _innerSplitterDistance;

        /// <summary>
        /// Determines whether the inner splitter panel is collapsed
        /// </summary>
        public bool InnerSplitterCollapsed
        {
            get { return _innerSplitterCollapsed; }
            set { _innerSplitterCollapsed = value; }
        }

        /// <summary>
        /// Gets or sets the inner splitter position
        /// </summary>
        public int InnerSplitterDistance
        {
            get { return _innerSplitterDistance; }
            set { _innerSplitterDistance = value; }
        }

        /// <summary>
        /// Initialize object of <see cref="ControlsLayoutConfiguration"/>
        /// </summary>
        public ControlsLayoutConfiguration()
        {
        }

        /// <summary>
        /// Initialize object of <see cref="ControlsLayoutConfiguration"/>
        /// </summary>
        /// <param name="symbolSearchControl">Symbol search control for associating</param>
        public ControlsLayoutConfiguration(SymbolSearchControl symbolSearchControl)
            : base(symbolSearchControl)
        {
        }

        /// <summary>
        /// Get current controls layout from SymbolSearchControl
        /// </summary>
        public override void GetLayoutFromControl()
        {
            // Captured values are only held here; nothing is persisted until Serialize is called.
            _innerSplitterCollapsed = SymbolSearchControl.InnerSplitContainer.Collapsed;
            _innerSplitterDistance = SymbolSearchControl.InnerSplitContainer.SplitterDistance;
        }

        /// <summary>
        /// Apply current controls layout to SymbolSearchControl
        /// </summary>
        public override void ApplyLayoutToControl()
        {
            // Collapsed is applied before the distance, so a restored distance is set on a
            // container already in its saved collapse state.
            SymbolSearchControl.InnerSplitContainer.Collapsed = _innerSplitterCollapsed;
            SymbolSearchControl.InnerSplitContainer.SplitterDistance = _innerSplitterDistance;
        }

        /// <summary>
        /// Serialize layout
        /// </summary>
        public override string Serialize()
        {
            try
            {
                var xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.OmitXmlDeclaration = true;
                // The declaration is omitted because the result is inserted as inner XML of an
                // element in the layout document, where a second declaration would be invalid.
                return XmlUtility.SerializeObject(this, xmlWriterSettings);
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                // Non-fatal failures are logged and null is returned, which the layout document
                // treats as "no controls layout" and skips the element.
                Log.Error(e, "Failed to serialize controls layout.");
            }
            return null;
        }

        /// <summary>
        /// Deserialize layout from xml
        /// </summary>
        /// <param name="xml">Xml with the controls layout configuration</param>
        public override void Deserialize(string xml)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(xml, "xml");
            try
            {
                // Deserializes into a separate instance and copies only the fields, so this
                // instance keeps its control association.
                ControlsLayoutConfiguration layout =
                    XmlUtility.DeserializeObject<ControlsLayoutConfiguration>(xml, true);
                _innerSplitterCollapsed = layout._innerSplitterCollapsed;
                _innerSplitterDistance = layout._innerSplitterDistance;
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                // On failure the previous splitter values stay unchanged.
                Log.Error(e, "Failed to deserialize controls layout.");
            }
        }
    }
}
