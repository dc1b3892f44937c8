/*
 * Builds and drives a curve chart widget. The manager creates a chart element tree on the
 * control's canvas and wires in a shared data manager, two scales, cursors, a slider and
 * Days/Months/Years toggle buttons. It also serves render properties and services to those
 * elements. Input from the control reaches UserInputHandler, which passes it to the chart first,
 * then to keyboard scaling, and last to the symbol-entry popup. View state lives in one
 * CurveManagerState: SaveImpl copies the live layout into it and serializes it, LoadImpl parses a
 * string back into it and applies it to a layout, and Print reuses that round trip for a second,
 * printer-bound chart. Changes to cursors, scales, the slider or contracts are reported through
 * StateChanged.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.UI.SymbolEntryIC;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Framework.UI.SymbolEntryContract;
using QUAREVIA.Market.UI.Widget.CurveBase.Background;
using QUAREVIA.Market.UI.Widget.CurveBase.Buttons;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Container;
using QUAREVIA.Market.UI.Widget.CurveBase.Cursor;
using QUAREVIA.Market.UI.Widget.CurveBase.Annotations;
using QUAREVIA.Market.UI.Widget.CurveBase.Curve;
using QUAREVIA.Market.UI.Widget.CurveBase.Layout;
using QUAREVIA.Market.UI.Widget.CurveBase.Printing;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using QUAREVIA.Market.UI.Widget.CurveBase.Slider;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Color = QUAREVIA.Framework.UI.Rendering.Color;
using HorizontalScale = QUAREVIA.Market.UI.Widget.CurveBase.Scales.HorizontalScale;
using VerticalScale = QUAREVIA.Framework.UI.Charting.Scales.VerticalScale;
using AppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;
using PrintPreviewDialog = QUAREVIA.Market.UI.Widget.CurveBase.Printing.PrintPreviewDialog;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    /// <summary>
    /// Class that holds all CurveWidget element instances
    /// </summary>
    public class CurveManager : ICustomServiceProvider, IDisposable, IUserEventHandler, IRenderPropertiesProvider
    {
        #region Members variables

        /// <summary>
        /// Host control; it supplies the client rectangle, renderer and fallback services, and is
        /// told which manager owns it.
        /// </summary>
        private readonly CurveControl _control;
        /// <summary>
        /// Live chart built in the constructor; Dispose disposes it and sets it to null, and
        /// CurveTypeService reads through it.
        /// </summary>
        private Chart _chart;
        /// <summary>
        /// Element set of the live chart, filled by BuildChartElement through its out parameter.
        /// </summary>
        private readonly CurveLayout _layout;
        /// <summary>
        /// One data manager shared by the live chart and every print chart, since BuildChartElement
        /// attaches this same instance each time.
        /// </summary>
        private readonly DataManager _dataManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a CurveManager instance
        /// </summary>
        /// <param name="curveType">Type of the curve.</param>
        /// <param name="control">ChartControl instance</param>
        public CurveManager(CurveType curveType, CurveControl control)
        {
            // Set member data
            QUAREVIAUtils.VerifyArgumentNotNull(control, "control");
            // The data manager is created and subscribed before anything else, so contract events
            // raised from now on already update the price scale.
            _dataManager = new DataManager();
            SubscribeDataManagerEvents();
            // The property table must be filled before the chart is built, because chart elements
            // resolve render properties through this manager's GetService.
            InitializeRenderProperties();

            _control = control;
            // The control is assigned before BuildChartElement, which reads its ClientRectangle
            // and wraps it in a ChartControlService.
            _control.ChartManager = this;
            ICanvas canvas = _control.RenderManager.CreateCanvas(_control.GetRenderer());

            // Layout all charting elements
            _chart = BuildChartElement(canvas, out _layout);

            // This only works after _chart is set, because CurveTypeService is looked up from the
            // live chart; the service was attached with CurveType.Undefined.
            CurveTypeService.CurveType = curveType;

            // Define our render document
            _control.RenderDocument = _chart;

            // Only Days, Months and Years get buttons, so GetButton and SetButtonState index only
            // these three keys.
            _buttons.Add(ButtonsState.Days, new ToggleButton());
            _buttons.Add(ButtonsState.Months, new ToggleButton());
            _buttons.Add(ButtonsState.Years, new ToggleButton());

            // The split button must be added to the panel before its buttons are registered,
            // because the following lines reach it through ButtonsPanel.SplitButton.
            CurveLayout.ButtonsPanel.Elements.Add(new SplitButton());
            CurveLayout.ButtonsPanel.SplitButton.AddButton(_buttons[ButtonsState.Days]);
            CurveLayout.ButtonsPanel.SplitButton.AddButton(_buttons[ButtonsState.Months]);
            CurveLayout.ButtonsPanel.SplitButton.AddButton(_buttons[ButtonsState.Years]);
            // The same three toggle buttons are also added to the panel as standalone elements, so
            // each appears in the split button and on the panel.
            CurveLayout.ButtonsPanel.Elements.Add(_buttons[ButtonsState.Days]);
            CurveLayout.ButtonsPanel.Elements.Add(_buttons[ButtonsState.Months]);
            CurveLayout.ButtonsPanel.Elements.Add(_buttons[ButtonsState.Years]);

            // Handle the layout complete event and initial layout
            CurveLayout.LayoutComplete += LayoutLayoutComplete;
            // Initial layout; the LayoutComplete handler hooked just above repaints the control
            // once it finishes.
            CurveLayout.DoLayout();

            // Every cursor, slider, scale and contract change is funnelled into StateChanged, so a
            // host can react to any change in the view.
            CurveLayout.HorizontalCursors.ListChanged += OnStateChanged;
            CurveLayout.VerticalCursors.ListChanged += OnStateChanged;
            CurveLayout.Slider.DisclosureActionChanged += OnStateChanged;
            CurveLayout.VerticalScale.Scale.SubscribeOnStateChanges(OnStateChanged);
            CurveLayout.HorizontalScale.Scale.SubscribeOnStateChanges(OnStateChanged);
            CurveLayout.Slider.Slider.HorizontalScale.SubscribeOnStateChanges(OnStateChanged);
            CurveLayout.Slider.Slider.VerticalScale.SubscribeOnStateChanges(OnStateChanged);
            DataManager.ContractChanged += OnStateChanged;

            // Runs last, once the tree, buttons and subscriptions exist; it pushes the initial
            // state through a save/load round trip.
            ScaleInitialization();
        }
        #endregion
        #region State

        /// <summary>
        /// Sets the button state for curve bases controls
        /// </summary>
        /// <param name="value">The state.</param>
        public void SetButtonState(ButtonsState value)
        {
            // The split button is looked up once; it may be null if the panel holds none.
            SplitButton split = CurveLayout.ButtonsPanel.SplitButton;
            // A button is marked Selected when all of its enum bits are present in value, so a
            // combined flags value can select several buttons at once.
            foreach (ButtonsState v in Enum.GetValues(typeof(ButtonsState)))
            {
                if (v == ButtonsState.None)
                {
                    // None has no button in _buttons, so indexing it would throw.
                    continue;
                }

                ToggleButton button = _buttons[v];
                button.ElementState = (v & value) == v ? ElementState.Selected : ElementState.Normal;
                // The split button copies the state of whichever button it is currently showing.
                if (split != null && split.CurrentButton == button)
                {
                    split.ElementState = button.ElementState;
                }
            }
        }

        /// <summary>
        /// Gets the button.
        /// </summary>
        /// <param name="buttonType">Type of the button.</param>
        /// <returns>Button</returns>
        public ToggleButton GetButton(ButtonsState buttonType)
        {
            // Only Days, Months and Years are keys; any other value makes the dictionary indexer
            // throw KeyNotFoundException.
            return _buttons[buttonType];
        }

        /// <summary>
        /// Gets or sets the type of the curve.
        /// </summary>
        public CurveType CurveType
        {
            get { return CurveTypeService.CurveType; }
            set
            {
                // Setting the same type is a no-op, so cursors are not saved and reloaded
                // needlessly.
                if (CurveType == value) return;

                // The period buttons are hidden for NC and NCPercent and shown for every other
                // type.
                CurveLayout.ButtonsPanel.Visible = value != CurveType.NC && value != CurveType.NCPercent;

                // Cursors are saved under the old type before it changes, because the save picks
                // the value or percent slot from the type it is given.
                SaveHorizontalCursorsState(CurveTypeService.CurveType);
                CurveTypeService.CurveType = value;
                // A type change resets vertical panning and zooming to auto.
                SwitchVerticalScaleToAuto();
                // Cursors are then reloaded from the new type's slot. For example, going from
                // Forward to Yield stores the cursors in HorizontalValueCursors and loads
                // HorizontalPercentCursors.
                LoadHorizontalCursorsState(CurveLayout, CurveTypeService.CurveType);
            }
        }

        /// <summary>
        /// Switches the vertical scale to auto layout.
        /// </summary>
        public void SwitchVerticalScaleToAuto()
        {
            CurveLayout.VerticalScale.SetPanningMode(PanningMode.Auto);
            CurveLayout.VerticalScale.SetZoomingMode(ZoomingMode.Auto);
        }

        /// <summary>
        /// Set colors for chart elements
        /// </summary>
        /// <param name="colors">Colors</param>
        public void SetControlColors(ControlColor[] colors)
        {
            // colors must not be null. Entries are copied in array order, so a later ControlColor
            // overwrites an earlier one for the same RenderProperty.
            foreach (ControlColor c in colors)
            {
                foreach (KeyValuePair<RenderProperty, Color> v in c.GetRenderColors())
                {
                    _renderProperties[v.Key] = v.Value;
                }
            }

            // After the table changes, the control's client rectangle is re-applied as the
            // document render size.
            Control.RenderDocument.SetDocumentRenderSize(Control.ClientRectangle);
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="str">XML string</param>
        public void Load(string str)
        {
            LoadImpl(CurveLayout, str);
        }

        /// <summary>
        /// Loads the specified layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="data">The data.</param>
        private void LoadImpl(CurveLayout layout, string data)
        {
            // Null, empty or invalid XML leaves _state and the layout untouched, and the method
            // only re-lays out.
            if (!string.IsNullOrEmpty(data) && CurveManagerState.IsValidXml(data))
            {
                // _state is replaced as a whole; fields missing from the string come back as
                // whatever CurveManagerState.Load yields.
                _state = CurveManagerState.Load(data);

                // The slider is opened or closed explicitly, so the saved visibility wins over the
                // layout's current one.
                if (_state.IsSliderVisible)
                {
                    layout.Slider.Open();
                }
                else
                {
                    layout.Slider.Close();
                }

                layout.HorizontalScale.Scale.LoadState(_state.HorizontalScale);
                layout.VerticalScale.Scale.LoadState(_state.VerticalScale);
                layout.Slider.Slider.HorizontalScale.LoadState(_state.SliderHorizontalScale);
                layout.Slider.Slider.VerticalScale.LoadState(_state.SliderVerticalScale);

                // Horizontal cursors are read from the slot that matches the live chart's curve
                // type, even when layout belongs to a print chart.
                LoadHorizontalCursorsState(layout, CurveTypeService.CurveType);

                // A null array keeps the layout's existing vertical cursors. An array, even an
                // empty one, first clears them and then adds each value and parks it as a
                // non-current cursor.
                if (_state.VerticalCursors != null)
                {
                    layout.VerticalCursors.RemoveAllCursors();
                    foreach (int v in _state.VerticalCursors)
                    {
                        layout.VerticalCursors.AddCursor(v);
                        layout.VerticalCursors.ParkCurrent();
                    }
                }

                // The current cursor is added last and not parked, so it becomes the active one.
                if (_state.CurrentVerticalCursor != null)
                {
                    layout.VerticalCursors.AddCursor(_state.CurrentVerticalCursor.Value);
                }

                layout.ValueBox.ValueBoxPosition = _state.ValueBoxPosition;

                // Contracts named in the state are selected on the shared data manager; those
                // already selected and not named stay selected.
                UpdateContractsSelection(_state.SelectedContracts);
            }

            // Layout runs on both paths, so calling Load with an empty string still lays out the
            // chart.
            layout.DoLayout();
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <returns>Saved string</returns>
        public string Save()
        {
            // Save also rewrites _state from the live layout, so a later Load with a bad string
            // falls back to this snapshot.
            return SaveImpl(CurveLayout);
        }

        /// <summary>
        /// Save the state
        /// </summary>
        /// <param name="layout">Layout</param>
        /// <returns>Saved string</returns>
        private string SaveImpl(CurveLayout layout)
        {
            // Non-current vertical cursors go into this list; the current one is stored separately
            // so a load can restore it as active.
            List<int> verticalCursors = new List<int>();
            _state.ValueBoxPosition = layout.ValueBox.ValueBoxPosition;
            _state.HorizontalScale = layout.HorizontalScale.Scale.SaveState();
            _state.VerticalScale = layout.VerticalScale.Scale.SaveState();
            _state.SliderHorizontalScale = layout.Slider.Slider.HorizontalScale.SaveState();
            _state.SliderVerticalScale = layout.Slider.Slider.VerticalScale.SaveState();
            // Selected contracts are stored by name, and UpdateContractsSelection reselects them
            // by name on load.
            _state.SelectedContracts = GetSelectedContractNames();
            // This writes the horizontal cursors into the value or percent slot for the current
            // curve type; the other slot keeps whatever it held.
            SaveHorizontalCursorsState(CurveTypeService.CurveType);
            foreach (VerticalCursor cursor in layout.VerticalCursors.Cursors)
            {
                if (cursor != layout.VerticalCursors.CurrentCursor)
                {
                    verticalCursors.Add(cursor.Value);
                }
            }

            _state.VerticalCursors = verticalCursors.ToArray();
            _state.CurrentVerticalCursor = layout.VerticalCursors.CurrentCursor?.Value;
            // The slider counts as visible only when its disclosure action is Point.
            _state.IsSliderVisible = layout.Slider.Action == DisclosureAction.Point;
            return _state.Save();
        }

        /// <summary>
        /// Prints the specified page settings.
        /// </summary>
        /// <param name="pageSettings">The page settings.</param>
        /// <param name="preview">if set to <c>true</c> [preview].</param>
        public void Print(PageSettings pageSettings, bool preview)
        {
            // The live view is serialized first so the print chart can be brought to the same
            // state.
            string savedState = SaveImpl(CurveLayout);

            CurveLayout layout;
            var renderManager = _control.RenderManager;
            var renderer = renderManager.GetRenderer(RenderTargetType.PRINTER);
            // A second chart is built for the printer renderer; the using block disposes it once
            // ShowDialog returns. The out layout is a new set of elements, separate from _layout.
            using (Chart chart = BuildChartElement(renderManager.CreateCanvas(renderer), out layout))
            {
                // This also replaces _state with the parsed copy and reselects contracts on the
                // shared data manager.
                LoadImpl(layout, savedState);
                // The print chart has its own curve type service, created as Undefined, so its
                // type and price scale are copied from the live chart; a missing service makes
                // EnsureValueNotNull fail.
                ICurveTypeService srv = chart.GetService<ICurveTypeService>();
                QUAREVIAUtils.EnsureValueNotNull(srv, "ICurveTypeService service not found");
                srv.CurveType = CurveTypeService.CurveType;
                srv.SetPriceScale(GetPriceScaleContractId());

                var printPreviewDlg = new PrintPreviewDialog();
                printPreviewDlg.ShowDialog(pageSettings, renderer, chart, preview);
            }
        }

        #endregion State

        #region Save

        /// <summary>
        /// Update contracts selection
        /// </summary>
        /// <param name="selection">List of selected contract names</param>
        private void UpdateContractsSelection(IEnumerable<string> selection)
        {
            // A null selection is skipped. Selection is only ever set to true here and never
            // cleared.
            if (selection != null)
            {
                foreach (var name in selection)
                {
                    _dataManager.SelectContract(name, true);
                }
            }
        }

        /// <summary>
        /// Get list of selected contract names
        /// </summary>
        /// <returns>Names of selected contracts</returns>
        private string[] GetSelectedContractNames()
        {
            List<string> selectedContracts = new List<string>();
            // Names are collected in the data manager's contract order.
            foreach (ContractData contractData in DataManager.Contracts)
            {
                if (contractData.Selected)
                {
                    selectedContracts.Add(contractData.Name);
                }
            }

            return selectedContracts.ToArray();
        }

        /// <summary>
        /// Save horizontal cursors state.
        /// </summary>
        /// <param name="curveType">Type of the curve.</param>
        private void SaveHorizontalCursorsState(CurveType curveType)
        {
            // Only non-current cursors go into the per-type array; the current cursor is kept in
            // one shared field for all types.
            List<double> horizontalCursors = new List<double>();
            foreach (HorizontalCursor cursor in CurveLayout.HorizontalCursors.Cursors)
            {
                if (cursor != CurveLayout.HorizontalCursors.CurrentCursor)
                {
                    horizontalCursors.Add(cursor.Value);
                }
            }

            // This is null when there is no current cursor, and LoadHorizontalCursorsState then
            // adds nothing extra.
            _state.CurrentHorizontalCursor = CurveLayout.HorizontalCursors.CurrentCursor?.Value;

            // Forward and NC share the value slot, and Yield and NCPercent share the percent slot.
            // Any other type, such as Undefined, updates only CurrentHorizontalCursor.
            switch (curveType)
            {
                case CurveType.Forward:
                case CurveType.NC:
                    _state.HorizontalValueCursors = horizontalCursors.ToArray();
                    break;
                case CurveType.Yield:
                case CurveType.NCPercent:
                    _state.HorizontalPercentCursors = horizontalCursors.ToArray();
                    break;
            }
        }

        #endregion Save

        #region Update

        /// <summary>
        /// Handle layout complete event
        /// </summary>
        /// <param name="sender">Caller</param>
        /// <param name="e">Arguments</param>
        private void LayoutLayoutComplete(object sender, EventArgs e)
        {
            // Repaints the control after each completed layout pass.
            Control.Invalidate();
        }

        #endregion Update

        #region Interactions

        /// <summary>
        /// Initialized the scales, etc.
        /// </summary>
        private void ScaleInitialization()
        {
            // Lays out first so the scales have sizes before their state is captured.
            CurveLayout.DoLayout();
            // The save/load round trip applies the stored state back through LoadImpl, which sets
            // the slider, the scales and the cursors together and ends with another layout.
            string savedState = Save();
            Load(savedState);
        }

        /// <summary>
        /// Update the cursor in response to a user action
        /// </summary>
        /// <param name="elt">Chart element that was touched</param>
        private void HandleCursorUpdate(ChartElement elt)
        {
            // Both services are resolved through GetService, which goes to the control. If either
            // is missing, the mouse cursor is left unchanged.
            ICursorProvider cursorProvider = this.GetService<ICursorProvider>();
            IWidgetServices servs = this.GetService<IWidgetServices>();
            if (cursorProvider != null && servs != null)
            {
                // elt may be null when the handler was not a ChartElement; the provider receives
                // it as is.
                servs.Cursor = cursorProvider.GetCursor(elt);
            }
        }

        /// <summary>
        /// Loads the valuesHorizontal cursors state.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="curveType">Type of the curve.</param>
        private void LoadHorizontalCursorsState(CurveLayout layout, CurveType curveType)
        {
            // Forward and NC read the value slot; every other type, Undefined included, reads the
            // percent slot.
            IEnumerable<double> horizontalCursors = null;

            if (curveType == CurveType.Forward || curveType == CurveType.NC)
            {
                horizontalCursors = _state.HorizontalValueCursors;
            }
            else
            {
                horizontalCursors = _state.HorizontalPercentCursors;
            }

            // A null array keeps the layout's existing cursors; otherwise they are replaced by the
            // stored values, each parked as non-current.
            if (horizontalCursors != null)
            {
                layout.HorizontalCursors.RemoveAllCursors();
                foreach (double v in horizontalCursors)
                {
                    layout.HorizontalCursors.AddCursor(v);
                    layout.HorizontalCursors.ParkCurrent();
                }
            }

            if (_state.CurrentHorizontalCursor != null)
            {
                layout.HorizontalCursors.AddCursor(_state.CurrentHorizontalCursor.Value);
            }
        }

        /// <summary>
        /// Toggles the vertical scale auto mode
        /// </summary>
        /// <param name="preserveManual">Preserve the manual mode if any</param>
        private void toggleAutoScale(bool preserveManual)
        {
            // Both modes are set to auto first in every case, so the scale recalculates before any
            // manual mode is applied.
            CurveLayout.VerticalScale.SetPanningMode(PanningMode.Auto);
            CurveLayout.VerticalScale.SetZoomingMode(ZoomingMode.Auto);
            // Home passes true and switches the modes back to manual after the auto reset. Return
            // passes false and instead zooms the horizontal scale absolutely with factor 1.
            if (preserveManual)
            {
                CurveLayout.VerticalScale.SetPanningMode(PanningMode.Manual);
                CurveLayout.VerticalScale.SetZoomingMode(ZoomingMode.Manual);
            }
            else
            {
                CurveLayout.HorizontalScale.ZoomAbsolute(CurveLayout.HorizontalScale.Scale, 1);
            }
        }

        /// <summary>
        /// Handle arrow keyboard input to help ADA complience
        /// </summary>
        /// <param name="keyCode">Key to handle</param>
        private void handleChartScale(Keys keyCode)
        {
            // Shift+Left and Shift+Right zoom the horizontal scale by 1.01 and .99; Shift+Up and
            // Shift+Down do the same for the vertical scale. Other keys are ignored.
            switch (keyCode)
            {
                case Keys.Left:
                    CurveLayout.HorizontalScale.ZoomRelative(CurveLayout.HorizontalScale.Scale, 1.01);
                    break;
                case Keys.Right:
                    CurveLayout.HorizontalScale.ZoomRelative(CurveLayout.HorizontalScale.Scale, .99);
                    break;
                case Keys.Up:
                    CurveLayout.VerticalScale.ZoomRelative(CurveLayout.VerticalScale.Scale, 1.01);
                    break;
                case Keys.Down:
                    CurveLayout.VerticalScale.ZoomRelative(CurveLayout.VerticalScale.Scale, .99);
                    break;
            }
        }

        #endregion Interactions

        #region Chart element hierarchy

        /// <summary>
        /// Builds the element hierarchy.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="layout">The layout elements.</param>
        /// <returns>Chart</returns>
        private Chart BuildChartElement(ICanvas canvas, out CurveLayout layout)
        {
            // This manager is handed to the chart as its service provider, which is how elements
            // reach the render properties table and the control's services.
            Chart chart = new Chart(this, canvas, _control.ClientRectangle);
            CurveAreaContainer chartAreaContainer = new CurveAreaContainer();
            chart.AddChild(chartAreaContainer);
            // The container is attached before Initialize, and its elements are added after the
            // services are attached.
            chart.Initialize();

            // Main container to hold all elements
            layout = new DefaultCurveLayout();
            chartAreaContainer.LayoutManager = layout;
            layout.Chart = chartAreaContainer;

            // One vertical scale bn and one horizontal scale hs are shared by the background, the
            // curves and the scale elements, so all of them map values the same way.
            VerticalScale bn = new VerticalScale();
            bn.FlipStrategy = FlipInverseStrategy.Instance;
            HorizontalScale hs = new HorizontalScale();

            // Create and fill elements collection
            layout.VerticalScale = new VerticalScaleCurveChartElement(bn);
            layout.Background = new CurveBackgroundChartElement(hs, layout.VerticalScale);
            layout.HorizontalScale = new HorizontalScaleContractChartElement(hs);
            // The slider is built on the horizontal scale element and therefore tracks the same
            // horizontal range.
            layout.Slider = new SliderContainer(new SliderChartElement(layout.HorizontalScale));
            layout.ButtonsPanel = new ToggleButtonsContainerChartElement();
            layout.Curves = new CurveChartElement(hs, bn);

            // Cursors are built after the scales and curves they take as arguments; vertical
            // cursors also receive the horizontal cursors.
            layout.HorizontalCursors = new HorizontalCursorChartElement(layout.VerticalScale, layout.Curves);
            layout.VerticalCursors = new VerticalCursorChartElement(
                layout.HorizontalScale,
                layout.HorizontalCursors,
                layout.Curves);
            layout.ToolTip = new ToolTipChartElement();
            layout.ValueBox = new CurveValueBox();

            layout.ButtonsPanel.Appearance = AppearanceStyle.Borderless;
            // Attached services let elements find each other by interface through the chart
            // instead of holding direct references.
            chart.AttachService<IHorizontalNotchesService>(layout.HorizontalScale);
            chart.AttachService<IHorizontalScaleTracker>(layout.HorizontalScale);
            chart.AttachService<IHorizontalScalingService>(layout.HorizontalScale);
            chart.AttachService<IVerticalNotchesService>(layout.VerticalScale);
            chart.AttachService<IVerticalScalingService>(layout.VerticalScale);
            chart.AttachService<IDataManager>(_dataManager);
            chart.AttachService<IDisclosureService>(layout.Slider);
            chart.AttachService<IChartControlService>(new ChartControlService(_control));
            chart.AttachService<ILayoutUpdateService>(chartAreaContainer);
            chart.AttachService<ICurrentCursorService>(
                new CurrentCursorService(layout.HorizontalCursors, layout.VerticalCursors));
            // Each chart starts as Undefined; the constructor and Print set the real curve type
            // after building.
            chart.AttachService<ICurveTypeService>(new CurveTypeService(CurveType.Undefined, this));
            // Attached under the type inferred from bn, the framework VerticalScale.
            chart.AttachService(bn);
            chart.AttachService<ChartTypePolicy.IProvider>(new ChartTypePolicy.Provider(chart));

            // Elements are added to the container in this order.
            chartAreaContainer.Elements.Add(layout.ValueBox);
            chartAreaContainer.Elements.Add(layout.Background);
            chartAreaContainer.Elements.Add(layout.VerticalScale);
            chartAreaContainer.Elements.Add(layout.HorizontalScale);
            chartAreaContainer.Elements.Add(layout.Slider);
            chartAreaContainer.Elements.Add(layout.ButtonsPanel);
            chartAreaContainer.Elements.Add(layout.VerticalCursors);
            chartAreaContainer.Elements.Add(layout.HorizontalCursors);
            chartAreaContainer.Elements.Add(layout.Curves);
            chartAreaContainer.Elements.Add(layout.ToolTip);

            // Tool tip rules are added after the elements they read from exist.
            layout.ToolTip.AddRule(new CurveToolTipRule(layout.Curves, 2));
            layout.ToolTip.AddRule(layout.HorizontalScale.ToolTipRule);
            return chart;
        }

        #endregion Chart element hierarchy
        #region ICustomServiceProvider

        /// <summary>
        /// Gets a service.
        /// </summary>
        /// <typeparam name="T">service type</typeparam>
        /// <returns>the service instance</returns>
        public T GetService<T>()
            where T : class
        {
            // Render properties come from this manager itself; every other service request is
            // forwarded to the control.
            if (typeof(T) == typeof(IRenderPropertiesProvider))
            {
                return this as T;
            }

            return Control.GetService<T>();
        }

        #endregion ICustomServiceProvider
        #region IUserInputHandler

        /// <summary>
        /// Handles user input on the chart
        /// </summary>
        /// <param name="sender">Caller</param>
        /// <param name="args">Arguments</param>
        public void UserInputHandler(object sender, UserInputEventArgs args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(args, "args");
            // The chart sees the input first, so HandledBy can already be set when the checks
            // below run.
            if (Chart != null)
            {
                Chart.UserInputHandler(sender, args);
                switch (args.InputType)
                {
                    case UserInputType.MouseDown:
                        // HandledBy is cast with as, so a handler that is not a ChartElement
                        // arrives as null.
                        HandleCursorUpdate(args.HandledBy as ChartElement);
                        break;
                    case UserInputType.KeyDown:
                        // KeyDown args are expected to carry KeyEventArgs; the direct cast throws
                        // InvalidCastException otherwise.
                        UserInputEventArgs<KeyEventArgs> originalArgs = (UserInputEventArgs<KeyEventArgs>)args;
                        Keys key = originalArgs.OriginalArgs.KeyCode;
                        // Return and Home are handled with or without modifier keys. Setting
                        // HandledBy to this marks the key as consumed, which also keeps the symbol
                        // entry from opening.
                        if (key == Keys.Return || key == Keys.Home)
                        {
                            toggleAutoScale(key == Keys.Home);
                            args.HandledBy = this;
                        }
                        else if (((originalArgs.OriginalArgs.Shift) &&
                            (key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right)))
                        {
                            handleChartScale(key);
                            args.HandledBy = this;
                        }
                        break;
                }
            }

            // activateSymbolEntry is the last handler invoked because with new input handling infrastructure
            // it expects the chain to work the other way around - e.g. to be handled after others.
            ActivateSymbolEntry(args);
        }

        #endregion
        #region IDisposable
        /// <summary>
        /// Dispose the resources
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize is called after the disposing pass, so no finalizer pass follows.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the resources
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the four data manager subscriptions are removed here; the chart is then
                // disposed and set to null.
                UnsubscribeDataManagerEvents();

                // Release any resources
                if (_chart != null)
                {
                    _chart.Dispose();
                    _chart = null;
                }
            }
        }

        #endregion IDisposable

        /// <summary>
        /// Opens the symbol-entry popup for a printable key press that no handler consumed, with
        /// the typed character as its starting text.
        /// </summary>
        private void ActivateSymbolEntry(UserInputEventArgs args)
        {
            UserInputEventArgs<KeyPressEventArgs> originalArgs = args as UserInputEventArgs<KeyPressEventArgs>;
            // Control characters such as Backspace and Escape, key presses already handled, and
            // other input types are ignored.
            if (args.HandledBy == null && args.InputType == UserInputType.KeyPress && originalArgs != null && !char.IsControl(originalArgs.OriginalArgs.KeyChar))
            {
                // Throws InvalidOperationException if the control offers no IChartControlService.
                IChartControlService ctrlSrv = this.GetServiceSafe<IChartControlService>();
                NoHistorySymbolEntryController symbolEntryController = new NoHistorySymbolEntryController(null);
                Control c = ctrlSrv.SynchronizeInvoke as Control;
                // Nothing opens when SynchronizeInvoke is not a Control. A space is also ignored,
                // so it cannot open the popup.
                if (c != null && originalArgs.OriginalArgs.KeyChar != ' ')
                {
                    symbolEntryController.Show(
                        c,
                        c.PointToScreen(SymbolEntryPosition),
                        HorizontalAlignment.Center,
                        System.Windows.Forms.VisualStyles.VerticalAlignment.Center,
                        Padding.Empty,
                        false,
                        originalArgs.OriginalArgs.KeyChar.ToString(),
                        ProcessSymbolEntry,
                        false);
                }
            }
        }

        /// <summary>
        /// Like GetService, but throws InvalidOperationException naming the requested type instead
        /// of returning null.
        /// </summary>
        protected T GetServiceSafe<T>()
            where T : class
        {
            T t = this.GetService<T>();
            if (t != null)
            {
                return t;
            }

            throw new InvalidOperationException(string.Format("Requested service not supported: {0}", typeof(T).FullName));
        }

        /// <summary>
        /// Centre of the chart extents in control coordinates, using integer division. For example,
        /// Left 10 and Width 301 give 10 + 150 = 160.
        /// </summary>
        private Point SymbolEntryPosition
        {
            get
            {
                Rectangle r = _chart.Extents;
                return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
            }
        }

        /// <summary>
        /// The symbol is changed only when the dialog returns OK with a non-empty expression;
        /// IHostUIServices must be present or GetServiceSafe throws.
        /// </summary>
        private void ProcessSymbolEntry(DialogResult dialogResult, string expression, Keys modifierKeys)
        {
            if (dialogResult == DialogResult.OK && !string.IsNullOrEmpty(expression))
            {
                IHostUIServices services = GetServiceSafe<IHostUIServices>();
                services.ChangeMainSymbol(expression);
            }
        }

        /// <summary>
        /// Resolve, change, add and remove events all trigger the same price-scale recalculation.
        /// </summary>
        private void SubscribeDataManagerEvents()
        {
            DataManager.ContractResolved += updatePriceScale;
            DataManager.ContractChanged += updatePriceScale;
            DataManager.ContractAdded += updatePriceScale;
            DataManager.ContractRemoved += updatePriceScale;
        }

        private void UnsubscribeDataManagerEvents()
        {
            DataManager.ContractRemoved -= updatePriceScale;
            DataManager.ContractAdded -= updatePriceScale;
            DataManager.ContractChanged -= updatePriceScale;
            DataManager.ContractResolved -= updatePriceScale;
        }

        /// <summary>
        /// The event data is not read; the price scale contract is recomputed from the whole
        /// contract list.
        /// </summary>
        private void updatePriceScale(object sender, GenericEventArgs<ContractData> e)
        {
            CurveTypeService.SetPriceScale(GetPriceScaleContractId());
        }

        /// <summary>
        /// Picks the contract that drives the price scale, returning 0 when no contract is
        /// resolved.
        /// </summary>
        private int GetPriceScaleContractId()
        {
            int? forcedIndex = null;
            int? firstResolvedIndex = null;

            // With a selection, the loop stops at the first contract that is both selected and
            // resolved. Without one, it stops at the first resolved contract.
            bool hasSelection = _dataManager.GetSelectedCount() > 0;

            foreach (ContractData data in DataManager.Contracts)
            {
                if (firstResolvedIndex == null && data.State == ContractDataState.Resolved)
                {
                    firstResolvedIndex = data.ContractId;
                }

                if ((hasSelection && data.Selected && data.State == ContractDataState.Resolved) ||
                    (!hasSelection && data.State == ContractDataState.Resolved))
                {
                    forcedIndex = data.ContractId;
                    break;
                }
            }
            // For example, contracts A (resolved, unselected, id 5) and B (resolved, selected, id
            // 7) return 7. If B were unresolved, the loop finds no match and the fallback returns
            // 5.
            return forcedIndex ?? firstResolvedIndex ?? default(int);
        }

        /// <summary>
        /// Fills the default table that the indexer serves to chart elements. Each key is assigned
        /// once, so SetControlColors only overwrites entries its colors map to.
        /// </summary>
        private void InitializeRenderProperties()
        {
            _renderProperties[RenderProperty.BackColor] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.ForeColor] = new Color(81, 100, 98);
            _renderProperties[RenderProperty.BarVerticalScaleColor] = new Color(214, 227, 236);
            _renderProperties[RenderProperty.BarVerticalScaleNotchColor] = new Color(81, 100, 98);
            // Font entries hold a family name string, a float size and a style enum. Readers get
            // back exactly the boxed type stored here, FontStyle for some keys and
            // FontDescription.FontStyle for others.
            _renderProperties[RenderProperty.BarVerticalScaleTitleFont] = "Arial";
            _renderProperties[RenderProperty.BarVerticalScaleTitleFontSize] = 11f;
            _renderProperties[RenderProperty.BarVerticalScaleTitleFontStyle] = FontStyle.Regular;
            _renderProperties[RenderProperty.BarVerticalScaleTitleForeColor] = new Color(82, 82, 82);
            _renderProperties[RenderProperty.BarVerticalScaleTitleBackColor] = new Color(82, 82, 82);
            _renderProperties[RenderProperty.BarVerticalScaleLabelFont] = "Arial";
            _renderProperties[RenderProperty.BarVerticalScaleLabelFontSize] = 14f;
            _renderProperties[RenderProperty.BarVerticalScaleLabelFontStyle] = FontStyle.Bold;
            _renderProperties[RenderProperty.BarVerticalScaleLabelForeColor] = new Color(82, 82, 82);
            _renderProperties[RenderProperty.BarVerticalScaleMajorNotchColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.BarVerticalScaleMinorNotchColor] = new Color(193, 202, 201);
            _renderProperties[RenderProperty.BarVerticalScaleFillColor] = new Color(255, 144, 0);
            _renderProperties[RenderProperty.BarVerticalScaleVerticalNotchFillerColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.BarVerticalScaleBorderColor] = new Color(212, 221, 215);
            _renderProperties[RenderProperty.BarVerticalScaleMajorLabelForeColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.BarVerticalScaleCursorColor] = new Color(218, 0, 0);
            _renderProperties[RenderProperty.InstrumentBackColor] = new Color(39, 44, 44);
            _renderProperties[RenderProperty.InstrumentForeColor] = new Color(100, 111, 120);
            _renderProperties[RenderProperty.InstrumentBorderColor] = new Color(0, 11, 19);
            _renderProperties[RenderProperty.InstrumentTitleBackColor] = new Color(162, 188, 209);
            _renderProperties[RenderProperty.CurveBackColor] = new Color(39, 44, 44);
            _renderProperties[RenderProperty.CurveBorderColor] = new Color(152, 183, 172);
            _renderProperties[RenderProperty.CurveZeroLineColor] = new Color(26, 34, 27);
            _renderProperties[RenderProperty.CurveMajorVerticalNotchColor] = new Color(91, 112, 104);
            _renderProperties[RenderProperty.CurveMinorVerticalNotchColor] = new Color(91, 112, 104);
            _renderProperties[RenderProperty.CurveMajorHorizontalNotchColor] = new Color(57, 63, 58);
            _renderProperties[RenderProperty.CurveMinorHorizontalNotchColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.CurveValueBoxFillColor] = new Color(51, 51, 51);
            _renderProperties[RenderProperty.CurveValueBoxTextFont] = "Arial";
            _renderProperties[RenderProperty.CurveValueBoxTextFontSize] = 10f;
            _renderProperties[RenderProperty.CurveValueBoxTextFontStyle] = FontDescription.FontStyle.Regular;
            _renderProperties[RenderProperty.CurveValueBoxDateTextForeColor] = new Color(60, 60, 60);
            _renderProperties[RenderProperty.CurveValueBoxValueTextForeColor] = new Color(217, 217, 217);
            _renderProperties[RenderProperty.CurveValueBoxTimeSpanValueTextForeColor] = new Color(242, 121, 0);
            _renderProperties[RenderProperty.CurveValueBoxDefaultBackColor] = new Color(0, 0, 0);
            _renderProperties[RenderProperty.CurveValueBoxDefaultBorderColor] = new Color(160, 160, 160);
            _renderProperties[RenderProperty.CurveValueBoxDefaultForeColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.CurveValueBoxDefaultTitleBackColor] = new Color(180, 176, 119);
            _renderProperties[RenderProperty.CurveValueBoxExpandedBackColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.CurveValueBoxExpandedTitleForeColor] = new Color(180, 176, 119);
            _renderProperties[RenderProperty.OverlayLineCurveLineColor] = new Color(255, 255, 0);
            _renderProperties[RenderProperty.OverlayLineCurveFillAreaColor] = new Color(0, 0, 0);
            _renderProperties[RenderProperty.OverlayCurveFillAreaColor] = new Color(0, 0, 0);
            _renderProperties[RenderProperty.ChartAreaScaleTextFont] = "Arial";
            _renderProperties[RenderProperty.ChartAreaScaleTextFontSize] = 11f;
            _renderProperties[RenderProperty.ChartAreaScaleTextFontStyle] = FontStyle.Regular;
            // Margins and spacings are stored as doubles, so they must be read back as double.
            _renderProperties[RenderProperty.ChartAreaScaleToolTipPixelMarginTop] = 4d;
            _renderProperties[RenderProperty.ChartAreaScaleToolTipPixelMarginLeft] = 4d;
            _renderProperties[RenderProperty.ChartAreaScaleToolTipPixelMarginRight] = 4d;
            _renderProperties[RenderProperty.ChartAreaScaleToolTipPixelMarginBottom] = 4d;
            _renderProperties[RenderProperty.ChartAreaScaleToolTipPixelInterTextSpacing] = 8d;
            _renderProperties[RenderProperty.ChartAreaScaleToolTipBackColor] = new Color(64, 64, 64);
            _renderProperties[RenderProperty.ChartAreaScaleToolTipBorderThicknesses] = new float[] { 22 };

            // The colours, fonts and spacings the chart elements read, in the widget's dark
            // scheme; the host's colours (SetColors) replace those they map to.
            _renderProperties[RenderProperty.BackgroundColor] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.WidgetBackground] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.ForegroundColor] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.scaleColor] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.TOGGLE_BUTTONS_CONTAINER_BACK_COLOR] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.DefaultColor] = new Color(180, 190, 188);
            _renderProperties[RenderProperty.FontColor] = new Color(180, 190, 188);
            _renderProperties[RenderProperty.LabelColor] = new Color(180, 190, 188);
            _renderProperties[RenderProperty.InscriptionFontColor] = new Color(180, 190, 188);
            _renderProperties[RenderProperty.LineColor] = new Color(81, 100, 98);
            _renderProperties[RenderProperty.GridColor] = new Color(57, 63, 58);
            _renderProperties[RenderProperty.MajorNotchColor] = new Color(91, 112, 104);
            _renderProperties[RenderProperty.MinorNotchColor] = new Color(57, 63, 58);
            _renderProperties[RenderProperty.AxisColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.AxisFillColor] = new Color(35, 40, 40);
            _renderProperties[RenderProperty.BULL_COLOR] = new Color(81, 100, 98);
            _renderProperties[RenderProperty.PerimeterColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.ContractSelectedColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.STAR_SPREAD_COLOR] = new Color(242, 121, 0);
            _renderProperties[RenderProperty.AccentBackground] = new Color(242, 121, 0);
            _renderProperties[RenderProperty.AccentForeground] = new Color(0, 0, 0);
            _renderProperties[RenderProperty.ChartLabel] = new Color(0, 0, 0);
            _renderProperties[RenderProperty.ChartLabelFrame] = new Color(218, 0, 0);
            _renderProperties[RenderProperty.ChartLabelHighlightFont] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.CurveChartCurrentCursorColor] = new Color(255, 144, 0);
            _renderProperties[RenderProperty.VerticalCursorBackground] = new Color(64, 64, 64);
            _renderProperties[RenderProperty.VerticalCursorBorderColor] = new Color(160, 160, 160);
            _renderProperties[RenderProperty.VerticalCursorFrameColor] = new Color(81, 100, 98);
            _renderProperties[RenderProperty.ButtonBackground] = new Color(64, 72, 72);
            _renderProperties[RenderProperty.ButtonSelectedBackground] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.ButtonBorder] = new Color(20, 24, 24);
            _renderProperties[RenderProperty.ButtonLabel] = new Color(217, 217, 217);
            _renderProperties[RenderProperty.DisclosureFaceColor] = new Color(51, 58, 58);
            _renderProperties[RenderProperty.DisclosureArrowColor] = new Color(180, 190, 188);
            _renderProperties[RenderProperty.DisclosureHighlightColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.DrawingFillColor] = new Color(51, 58, 58);
            _renderProperties[RenderProperty.DrawingLineColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.SliderCurveColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.SliderViewportColor] = new Color(51, 58, 58);
            _renderProperties[RenderProperty.SliderViewportBorderColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.SliderViewportBorderHighlightColor] = new Color(255, 144, 0);
            _renderProperties[RenderProperty.SliderLeftViewportBorderColor] = new Color(112, 132, 125);
            _renderProperties[RenderProperty.SliderLeftViewportBorderHighlightColor] = new Color(255, 144, 0);
            _renderProperties[RenderProperty.ValueBoxForegroundColor] = new Color(217, 217, 217);
            _renderProperties[RenderProperty.ValueBoxBackgroundColor] = new Color(51, 51, 51);
            _renderProperties[RenderProperty.ValueBoxBorderColor] = new Color(160, 160, 160);
            _renderProperties[RenderProperty.BalloonCaptionFontColor] = new Color(255, 255, 255);
            _renderProperties[RenderProperty.BalloonTextFontColor] = new Color(217, 217, 217);
            _renderProperties[RenderProperty.BalloonFillColor] = new Color(64, 64, 64);
            _renderProperties[RenderProperty.FontName] = "Arial";
            _renderProperties[RenderProperty.FontFamily] = "Arial";
            _renderProperties[RenderProperty.FontNameTitle] = "Arial";
            _renderProperties[RenderProperty.FontFamilyOfValuesAndLines] = "Arial";
            _renderProperties[RenderProperty.LabelsFont] = "Arial";
            _renderProperties[RenderProperty.CurveTickerFont] = "Arial";
            _renderProperties[RenderProperty.BalloonFontName] = "Arial";
            _renderProperties[RenderProperty.FontSize] = 8f;
            _renderProperties[RenderProperty.FontSizeTitle] = 8f;
            _renderProperties[RenderProperty.PointSizeOfValuesAndLines] = 8f;
            _renderProperties[RenderProperty.LabelsFontSize] = 8f;
            _renderProperties[RenderProperty.CurveTickerFontSize] = 8f;
            _renderProperties[RenderProperty.BalloonFontSize] = 8f;
            _renderProperties[RenderProperty.FontStyle] = FontDescription.FontStyle.Regular;
            _renderProperties[RenderProperty.FontStyleOfValuesAndLines] = FontDescription.FontStyle.Regular;
            _renderProperties[RenderProperty.LabelsFontStyle] = FontDescription.FontStyle.Regular;
            _renderProperties[RenderProperty.CurveTickerFontStyle] = FontDescription.FontStyle.Bold;
            _renderProperties[RenderProperty.BalloonFontStyle] = FontDescription.FontStyle.Regular;
            _renderProperties[RenderProperty.BalloonTopMargin] = 4d;
            _renderProperties[RenderProperty.BalloonBottomMargin] = 4d;
            _renderProperties[RenderProperty.BalloonLeftMargin] = 4d;
            _renderProperties[RenderProperty.BalloonRightMargin] = 4d;
            _renderProperties[RenderProperty.BalloonCaptionSpacing] = 2d;
        }

        #region IRenderPropertiesProvider Members

        /// <summary>
        /// Returns null until the control has a render document.
        /// </summary>
        IRenderMeasureInstrument IRenderPropertiesProvider.RenderMeasureInstrument
        {
            get
            {
                IRenderableDocument rdoc = Control.RenderDocument;
                if (rdoc == null)
                    return null;
                return rdoc.MeasureInstrument;
            }
        }

        object IRenderPropertiesProvider.this[object key]
        {
            // Hashtable returns null for a key that was never set.
            get { return _renderProperties[key]; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// The Control, Chart and DataManager properties expose the live instances; Chart is null
        /// after Dispose.
        /// </summary>
        public CurveControl Control { get { return _control; } }

        public Chart Chart { get { return _chart; } }

        public IDataManager DataManager
        {
            get
            {
                return _dataManager;
            }
        }

        #endregion
        #region StateChanged implementation
        public event EventHandler StateChanged;
        /// <summary>
        /// The original sender and arguments are dropped; subscribers always receive this manager
        /// and EventArgs.Empty.
        /// </summary>
        protected virtual void OnStateChanged(object sender, EventArgs e)
        {
            EventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// The single state snapshot shared by Save, Load, Print and the curve type switch; cursor
        /// slots for the inactive type survive here between switches.
        /// </summary>
        private CurveManagerState _state = new CurveManagerState();
        /// <summary>
        /// Filled in the constructor with the Days, Months and Years buttons.
        /// </summary>
        private Dictionary<ButtonsState, ToggleButton> _buttons = new Dictionary<ButtonsState, ToggleButton>();
        /// <summary>
        /// Render property table keyed by RenderProperty and read through the
        /// IRenderPropertiesProvider indexer.
        /// </summary>
        private readonly Hashtable _renderProperties = new Hashtable();

        /// <summary>
        /// Looked up from the live chart on every access, so it follows _chart and not any print
        /// chart.
        /// </summary>
        protected ICurveTypeService CurveTypeService => this.Chart.GetService<ICurveTypeService>();

        /// <summary>
        /// The live chart's layout; print charts use their own layout, passed explicitly to
        /// LoadImpl.
        /// </summary>
        internal CurveLayout CurveLayout => this._layout;
    }
}
