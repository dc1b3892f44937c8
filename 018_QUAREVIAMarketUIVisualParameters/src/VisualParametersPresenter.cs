/*
 * Creates the VerticalGridControl that hosts a VisualParametersGridBuilder tree. It exposes the
 * control as the view, the builder as the editor and a VerticalGridAgnetaModel built over the
 * grid. The constructor sets up three columns, one row-header column and two data columns, then
 * adds the builder tree at the grid's top level. Later font changes are passed on to the builders,
 * and disposal tears the tree down before the control.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using ButtonStyle = QUAREVIA.Framework.Core.PreferencesContract.SystemWide.QUAREVIAButtonStyle;
using AppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Helpers;
using QUAREVIA.Framework.UI.Controls.Helpers.Agneta;
using QUAREVIA.Framework.UI.Controls.HelpersContract;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.VisualParametersContract;

#pragma warning disable 672
namespace QUAREVIA.Market.UI.VisualParameters
{
    /// <summary>
    /// Presenter of grid based visual parameters editor
    /// </summary>
    public sealed class VisualParametersPresenter : IVisualParametersPresenter, IContextHelpProvider, IDisposable
    {
        /// <summary>
        /// These widths scale with the system font size.
        /// </summary>
        private static readonly ColumnWidth RowHeaderColumnWidth = new ColumnWidth(19f, ColumnWidthUnit.RelativeToSystemFontSize);
        private static readonly ColumnWidth DataColumnWidth = new ColumnWidth(6.75F, ColumnWidthUnit.RelativeToSystemFontSize);
        /// <summary>
        /// Column 0 is the row header, so the builders' data cells start at column 1.
        /// </summary>
        private const int FIRST_DATA_COLUMN_INDEX = 1;

        #region  private fields

        private VerticalGridControl _gridControl;

        private VisualParametersGridBuilder _gridBuilder;

        private IAgnetaModel _agnetaModel;

        private readonly IMetadataProvider _metadataProvider;

        #endregion

        #region  ctor and initializers

        public VisualParametersPresenter(VisualParametersGridBuilder gridBuilder, IMetadataProvider metadataProvider)
        {
            _gridBuilder = gridBuilder.EnsureArgumentNotNull("gridBuilder");
            _metadataProvider = metadataProvider.EnsureArgumentNotNull("metadataProvider");
            initializeGridControl();
            // Built after initializeGridControl, because it takes the finished grid.
            _agnetaModel = new VerticalGridAgnetaModel(_gridControl);
        }

        #endregion

        #region IVisualParametersPresenter implementation

        Control IVisualParametersPresenter.View
        {
            [DebuggerStepThrough]
            get { return _gridControl; }
        }

        IVisualParametersEditor IVisualParametersPresenter.Editor
        {
            [DebuggerStepThrough]
            get { return _gridBuilder; }
        }

        IAgnetaModel IVisualParametersPresenter.AgnetaModel
        {
            [DebuggerStepThrough]
            get { return _agnetaModel; }
        }

        void IVisualParametersPresenter.SetAppearanceStyle(ButtonStyle appearanceStyle)
        {
            // Maps the preference style to an appearance and applies it to every Button inside the
            // grid.
            var appearance = Utility.ButtonStyleMap[appearanceStyle];
            _gridControl.ForEachControl<Button>(button => button.Appearance = appearance);
        }

        int? IContextHelpProvider.HelpId
        {
            [DebuggerStepThrough]
            get { return _metadataProvider.HelpId; }
        }
        #endregion

        #region IDisposable implementation

        void IDisposable.Dispose()
        {
            // The builder tree is disposed first, which removes its rows while the grid still
            // exists; the font handler is then detached before the grid itself is disposed.
            DisposeUtility.Dispose(ref _gridBuilder);
            if (_gridControl != null)
            {
                _gridControl.FontChanged -= onFontChanged;
                DisposeUtility.Dispose(ref _gridControl);
            }

            _agnetaModel = null;

        }
        #endregion

        private void onFontChanged(object sender, EventArgs eventArgs)
        {
            // Passed down the whole builder tree; builders that are not in the grid ignore it.
            _gridBuilder.OnGridFontChanged();
        }

        /// <summary>
        /// Set basic properties on grid controls and add common columns fro grid control
        /// </summary>
        private void initializeGridControl()
        {
            _gridControl = new VerticalGridControl
            {
                AutoCompacting = false,
                DisplayHeader = false,
                MaxToolTipWidth = 285
            };

            // AutoCompacting stays off while rows are added and is turned on once the tree is
            // built.
            using (new GridLayoutSuspender(_gridControl))
            {
                _gridControl.Columns.Add(new Column(string.Empty, RowHeaderColumnWidth));
                _gridControl.Columns.Add(new Column(string.Empty, DataColumnWidth));
                _gridControl.Columns.Add(new Column(string.Empty, DataColumnWidth));

                // A null parent row makes the builders add their rows to the grid's top-level
                // collection. The columns are added first because the info checks its index
                // against them.
                var gridInfo = new VisualParametersGridBulderInfo(_gridControl, null, _metadataProvider, FIRST_DATA_COLUMN_INDEX);

                _gridBuilder.AddToGrid(gridInfo);

                _gridControl.AutoCompacting = true;

            }
            // Subscribed only after the grid and its rows are built.
            _gridControl.FontChanged += onFontChanged;
        }
    }
}
