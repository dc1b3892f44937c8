/*
 * Saves and restores the symbol search control's layout. This covers the inner splitter state and
 * the grid layout, each held by its own configuration object, plus the control's size. The Save
 * and Restore methods only move state between the live control and those objects.
 * GetLayoutAsString and SaveLayoutToFile wrap the objects in one versioned XML document, and
 * SetLayoutFromString and LoadLayoutFromFile only read a document back into the objects. To
 * persist, call SaveControlsLayout and SaveGridLayout before writing. To apply a file, load it
 * first, then call RestoreControlsLayout and RestoreGridLayout. Errors are logged rather than
 * thrown, except those QUAREVIAUtils treats as fatal.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;

namespace QUAREVIA.SymbolSearch.Client.Layout
{

    /// <summary>
    /// This class allow to work with layout configuration
    /// </summary>
    public sealed class LayoutManager
    {
        // Defaults
        private static readonly System.Drawing.Size DEFAULT_CONTROL_SIZE = new System.Drawing.Size(938, 613);

        // Const
        private const string ROOT_LAYOUT_ELEMENT = "LayoutConfiguration";

        /// <summary>
        /// Child elements under the root. Each holds the inner XML of one part, and a part whose
        /// text comes back null or empty is left out of the document.
        /// </summary>
        private const string CONTROLS_LAYOUT_ELEMENT = "ControlsLayout";
        private const string GRID_LAYOUT_ELEMENT = "GridLayout";
        private const string CONTROL_SIZE_ELEMENT = "ControlSize";

        /// <summary>
        /// Loading compares the root's version attribute with this exact string. A different value,
        /// or no attribute at all, makes loading skip both parts. GetDefaultControlSize does not
        /// check it.
        /// </summary>
        private const string VERSION = "2";
        private const string VERSION_ATTRIBUTE = "version";

        // Fields
        private readonly SymbolSearchControl _symbolSearchControl;

        /// <summary>
        /// Both objects are created once per manager. They hold the last captured or loaded state
        /// between calls, which is what gets written out and applied.
        /// </summary>
        private readonly ControlsLayoutConfiguration _controlsLayoutConfiguration;
        private readonly GridLayoutConfiguration _gridLayoutConfiguration;

        /// <summary>
        /// Initialize object of <see cref="LayoutManager"/>
        /// </summary>
        /// <param name="symbolSearchControl">Symbol search control for associating</param>
        public LayoutManager(SymbolSearchControl symbolSearchControl)
        {
            // The control must be non-null, because every save, restore and size read goes through
            // it.
            QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchControl, "symbolSearchControl");
            _symbolSearchControl = symbolSearchControl;
            _controlsLayoutConfiguration = new ControlsLayoutConfiguration(symbolSearchControl);
            _gridLayoutConfiguration = new GridLayoutConfiguration(symbolSearchControl);
        }

        /// <summary>
        /// Save layout for <see cref="LayoutManager"/> for controls
        /// </summary>
        public void SaveControlsLayout()
        {
            _controlsLayoutConfiguration.GetLayoutFromControl();
        }

        /// <summary>
        /// Save layout for <see cref="LayoutManager"/> for grid
        /// </summary>
        public void SaveGridLayout()
        {
            // While the grid has no columns, capture is skipped and the previously captured or
            // loaded grid layout is kept.
            if (_symbolSearchControl.SearchResultControl.SymbolsGridView.Columns.Count != 0)
            {
                _gridLayoutConfiguration.GetLayoutFromControl();
            }
        }

        /// <summary>
        /// Restore layout for <see cref="LayoutManager"/> for controls
        /// </summary>
        public void RestoreControlsLayout()
        {
            // If nothing was loaded or captured, the controls object still holds its field
            // defaults, so Collapsed becomes false and SplitterDistance becomes 0.
            _controlsLayoutConfiguration.ApplyLayoutToControl();
        }

        /// <summary>
        /// Restore layout for <see cref="LayoutManager"/> for grid
        /// </summary>
        public void RestoreGridLayout()
        {
            // Does nothing when no grid layout has been captured or loaded.
            _gridLayoutConfiguration.ApplyLayoutToControl();
        }

        /// <summary>
        /// Get layout for <see cref="LayoutManager"/> for objects
        /// </summary>
        /// <returns>Xml with the object layout</returns>
        public string GetLayoutAsString()
        {
            try
            {
                // Built from the stored configuration objects, not the live splitter and grid.
                // Only the control size is read live.
                return createXmlDocumentFromControlsLayout().OuterXml;
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to get layout configuration as string.");
            }
            // Callers get an empty string, not null, when building the document fails.
            return string.Empty;
        }

        /// <summary>
        /// Set layout for <see cref="LayoutManager"/> from string
        /// </summary>
        /// <param name="layout">Xml for deserialization</param>
        public void SetLayoutFromString(string layout)
        {
            try
            {
                // A null or empty string is ignored without logging, and current state stays
                // unchanged.
                if (!string.IsNullOrEmpty(layout))
                {
                    XmlDocument document = new XmlDocument();
                    // Clearing the resolver stops the document from resolving external resources,
                    // such as a DTD, while parsing.
                    document.XmlResolver = null;
                    document.LoadXml(layout);
                    loadControlsLayoutFromXmlDocument(document);
                }
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                // The failing input text is included in the log message.
                Log.Error(e, "Failed to set layout configuration from string {0}.", layout);
            }
        }

        /// <summary>
        /// Save layout for <see cref="LayoutManager"/> to file
        /// </summary>
        /// <param name="fileName">The file to save to</param>
        public void SaveLayoutToFile(string fileName)
        {
            try
            {
                XmlDocument document = createXmlDocumentFromControlsLayout();
                // The file is written with the UTF-8 declaration created in
                // createXmlDocumentFromControlsLayout. Failures such as an unwritable path are
                // logged.
                document.Save(fileName);
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to save layout configuration to file.");
            }
        }

        /// <summary>
        /// Load layout for <see cref="LayoutManager"/> from file
        /// </summary>
        /// <param name="fileName">The file where data is stored</param>
        public void LoadLayoutFromFile(string fileName)
        {
            try
            {
                // A missing file leaves the stored state unchanged and logs nothing.
                if (File.Exists(fileName))
                {
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(fileName);
                    loadControlsLayoutFromXmlDocument(document);
                }
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to load layout configuration from file.");
            }
        }

        /// <summary>
        /// Load default controls layout from file
        /// </summary>
        public static System.Drawing.Size GetDefaultControlSize(string preferencesFilePath)
        {
            // Static, so it can be called before any manager exists. It falls back to 938 by 613
            // when the file is missing, has no ControlSize element, or fails to load or parse.
            Size defaultControlSize = DEFAULT_CONTROL_SIZE;
            try
            {
                if (File.Exists(preferencesFilePath))
                {
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(preferencesFilePath);

                    // The XPath is /LayoutConfiguration/ControlSize, the element written by
                    // createXmlDocumentFromControlsLayout.
                    var controlSize = document.SelectSingleNode(string.Format("/{0}/{1}", ROOT_LAYOUT_ELEMENT,
                        CONTROL_SIZE_ELEMENT));
                    if (controlSize != null)
                    {
                        // The stored size is 4 pixels smaller in each dimension than the control
                        // was when saved (see createXmlDocumentFromControlsLayout).
                        defaultControlSize = XmlUtility.DeserializeObject<Size>(controlSize.InnerXml, true);
                    }
                    else
                    {
                        Log.Warn("Controls size not found in layout configuration file.");
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception is caught here and the default size is returned.
                Log.Error(e, "Failed to get default control size from file.");
            }
            return defaultControlSize;
        }


        /// <summary>
        /// Create XmlDocument from controls layout
        /// </summary>
        private XmlDocument createXmlDocumentFromControlsLayout()
        {
            XmlDocument document = new XmlDocument();
            // The declaration names UTF-8, which Save uses when writing the file.
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", Encoding.UTF8.HeaderName, null);
            document.AppendChild(declaration);
            XmlElement rootElement = document.CreateElement(ROOT_LAYOUT_ELEMENT);
            document.AppendChild(rootElement);
            // The version attribute is what loadControlsLayoutFromXmlDocument checks before
            // reading any part.
            XmlUtility.AddAttribute(rootElement, VERSION_ATTRIBUTE, VERSION);

            XmlElement controlsLayoutElement = document.CreateElement(CONTROLS_LAYOUT_ELEMENT);
            string controlsLayout = _controlsLayoutConfiguration.Serialize();
            // Serialize returns null when it fails. The element is then left out, and loading it
            // later logs a warning and leaves the controls part as it was.
            if (!string.IsNullOrEmpty(controlsLayout))
            {
                controlsLayoutElement.InnerXml = controlsLayout;
                rootElement.AppendChild(controlsLayoutElement);
            }

            XmlElement gridLayoutElement = document.CreateElement(GRID_LAYOUT_ELEMENT);
            string gridLayout = _gridLayoutConfiguration.Serialize();
            // The grid part stays null until SaveGridLayout captures it or a document is loaded,
            // so earlier documents have no GridLayout element.
            if (!string.IsNullOrEmpty(gridLayout))
            {
                gridLayoutElement.InnerXml = gridLayout;
                rootElement.AppendChild(gridLayoutElement);
            }

            XmlElement controlSizeElement = document.CreateElement(CONTROL_SIZE_ELEMENT);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.OmitXmlDeclaration = true;
            // Subtracts 4 from each dimension, so a 938 by 613 control is stored as 934 by 609.
            // The XML declaration is omitted so the result can sit as inner XML.
            string controlSize = XmlUtility.SerializeObject(_symbolSearchControl.Size - new Size(4, 4), xmlWriterSettings);
            if (!string.IsNullOrEmpty(controlSize))
            {
                controlSizeElement.InnerXml = controlSize;
                rootElement.AppendChild(controlSizeElement);
            }

            return document;
        }


        /// <summary>
        /// Loads controls layout from xml document
        /// </summary>
        private void loadControlsLayoutFromXmlDocument(XmlDocument document)
        {
            // The XPath /LayoutConfiguration/@version selects the attribute node, or null when it
            // is missing.
            var version = document.SelectSingleNode(string.Format("/{0}/@{1}", ROOT_LAYOUT_ELEMENT,
                    VERSION_ATTRIBUTE));
            if (version != null)
            {
                if (version.InnerText != VERSION)
                {
                    Log.Warn("'{2}' attribute value {0} does not match current version value {1} in layout configuration file.", version.InnerText, VERSION, VERSION_ATTRIBUTE);
                    // Returns before touching either configuration object, so a mismatched
                    // document changes nothing.
                    return;
                }
            }
            else
            {
                Log.Warn("'{0}' attribute not found in layout configuration file.", VERSION_ATTRIBUTE);
                return;
            }

            var controlsLayout = document.SelectSingleNode(string.Format("/{0}/{1}", ROOT_LAYOUT_ELEMENT,
                    CONTROLS_LAYOUT_ELEMENT));
            if (controlsLayout != null)
            {
                // The element's inner XML is the serialized controls object. Its Deserialize
                // catches and logs its own parsing errors.
                _controlsLayoutConfiguration.Deserialize(controlsLayout.InnerXml);
            }
            else
            {
                Log.Warn("Controls layout configuration not found in layout configuration file.");
            }

            var gridLayout = document.SelectSingleNode(string.Format("/{0}/{1}", ROOT_LAYOUT_ELEMENT,
                    GRID_LAYOUT_ELEMENT));
            if (gridLayout != null)
            {
                // This runs after the controls part. An exception raised here, caught by the
                // calling method, leaves the controls part already replaced.
                _gridLayoutConfiguration.Deserialize(gridLayout.InnerXml);
            }
            else
            {
                Log.Warn("Grid layout configuration not found in layout configuration file.");
            }
        }
    }
}
