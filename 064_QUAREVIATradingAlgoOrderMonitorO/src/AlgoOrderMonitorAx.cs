/*
 * Hosts the algo order monitor inside a desktop window component. Initialize, from launch info or
 * an archive, builds the hidden control, then the controller that drives it, then a column storage
 * over the controller. CompleteInitialization then starts the controller and shows the control,
 * and for a new window applies the launch account and the default layout. Controller events come
 * back as state-changed, launch-info-changed and title updates. Order drags go to a callback set
 * separately through SetCallback. Saved state is a version byte, the base window's bytes, then
 * controller data, then title data.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Controller;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;
using Size = System.Drawing.Size;
using QUAREVIA.Trading.AlgoOrderMonitor.UI;
using QUAREVIA.Trading.AlgoOrderMonitor.UIContract;
using QUAREVIA.Framework.Interop.ComponentsContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapper
{
	/// <summary>
	///     Hosts the <b>AlgoOrderMonitorControl</b> control in the desktop client.
	/// </summary>
	internal sealed class AlgoOrderMonitorAx : WindowAx, IAlgoOrderMonitorAx
	{
		/// <summary>
		/// Accepts a non-null callback only once: a second call fails verification until
		/// ResetCallback clears the field. Only onOrderDraggingStarted uses the callback.
		/// </summary>
		public void SetCallback(IAlgoOrderMonitorAxCallback algoOrderMonitorAxCallback)
		{
			Log.Info("[AlgoOrderMonitorAx.SetCallback] Start.");

			QUAREVIAUtils.VerifyArgumentNotNull(algoOrderMonitorAxCallback, nameof(algoOrderMonitorAxCallback));

			QUAREVIAUtils.Verify(_algoOrderMonitorAxCallback == null, "Callback was already set.");

			_algoOrderMonitorAxCallback = algoOrderMonitorAxCallback;

			Log.Info("[AlgoOrderMonitorAx.SetCallback] Finish.");
		}

		/// <summary>
		/// Releases the callback's COM runtime-callable wrapper through RcwProxy and clears the
		/// field, so SetCallback can be called again. A nonzero count from the release means other
		/// references still hold the wrapper, and it is only logged.
		/// </summary>
		public void ResetCallback()
		{
			Log.Info("[AlgoOrderMonitorAx.ResetCallback] Start.");

			int releaseCount = RcwProxy.Release(_algoOrderMonitorAxCallback);
			if (releaseCount != 0)
			{
				Log.Warn("[AlgoOrderMonitorAx.ResetCallback] _algoOrderMonitorAxCallback rcw was not released, the new value of the reference count of the RCW {0}.",
					releaseCount);
			}
			_algoOrderMonitorAxCallback = null;

			Log.Info("[AlgoOrderMonitorAx.ResetCallback] Finish.");
		}

		public void OpenAddColumnDialog()
		{
			_components.ColumnManager.ShowDialog();
		}

		protected override void WndProc(ref Message m)
		{
			// Attach to column dialog window
			if (m.Msg == 0x0007 /*WM_SETFOCUS*/)
			{
				_columnWindow.AttachToDialog();
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Null before Initialize creates resources and after Dispose; AlgoOrderMonitorColumnWindow
		/// returns it as its active tab.
		/// </summary>
		public IEditableColumnStorage ColumnStorage => _columnStorage;
		/// <inheritdoc />
		protected override Size DefaultSize
		{
			[DebuggerStepThrough]
			get => new Size(1130, 300);
		}

		/// <inheritdoc />
		protected override string InheritorName
		{
			[DebuggerStepThrough]
			get => typeof(AlgoOrderMonitorAx).FullName;
		}

		/// <inheritdoc />
		/// <seealso cref="M:QUAREVIA.Framework.Interop.Components.WindowAx.Initialize(QUAREVIA.Framework.Interop.Components.LaunchInfo.ILaunchInfoAx)" />
		protected override void Initialize(ILaunchInfoAx launchInfoAx)
		{
			// The launch info is copied into _initialLaunchInfo and kept until
			// CompleteInitialization applies its account. Resources are built before
			// base.Initialize runs. A COM failure from the copy or from building resources is
			// logged and rethrown wrapped in ApplicationException.
			Log.Info("[AlgoOrderMonitorAx.Initialize(ILaunchInfoAx)] Start. LaunchInfo: {0}.", launchInfoAx.LaunchInfoAxToString());

			try
			{
				_initialLaunchInfo = new LaunchInfoAx(launchInfoAx);

				createResources();
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Log.Error(ex, "[AlgoOrderMonitorAx.Initialize(ILaunchInfoAx)] {0}", "Failed to initialize launch info.");
				throw new ApplicationException("Failed to initialize launch info.", ex);
			}

			base.Initialize(launchInfoAx);

			Log.Info("[AlgoOrderMonitorAx.Initialize(ILaunchInfoAx)] Finish.");
		}

		/// <inheritdoc />
		/// <seealso cref="M:QUAREVIA.Framework.Interop.Components.WindowAx.Initialize(QUAREVIA.Framework.Domain.DataContract.IBitReader)" />
		protected override void Initialize(IBitReader reader)
		{
			// Archive path: resources are built the same way, but _initialLaunchInfo keeps the
			// empty instance made in the constructor.
			Log.Info("[AlgoOrderMonitorAx.Initialize(IBitReader)] Start.");

			try
			{
				createResources();
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Log.Error(ex, "[AlgoOrderMonitorAx.Initialize(IBitReader)] {0}", "Failed to initialize launch info.");
				throw new ApplicationException("Failed to initialize launch info.", ex);
			}

			base.Initialize(reader);

			Log.Info("[AlgoOrderMonitorAx.Initialize(IBitReader)] Finish.");
		}

		/// <inheritdoc />
		protected override void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
		{
			// The base update runs first. The controller's account changes only when the incoming
			// id differs from the empty account's id, so launch info without an account leaves the
			// current account in place.
			Log.Info("[AlgoOrderMonitorAx.UpdateLaunchInfo] Start. LaunchInfo: {0}.", launchInfoAx.LaunchInfoAxToString());

			base.UpdateLaunchInfo(launchInfoAx);
			try
			{
				if (launchInfoAx.GatewayAccountId != AccountData.Empty.AccountId.GatewayAccountId)
				{
					updateAccountFromLaunchInfo(launchInfoAx.GatewayAccountId);
				}
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Log.Error(ex, "[AlgoOrderMonitorAx.UpdateLaunchInfo] {0}", "Failed to update launch info.");
				throw new ApplicationException("Failed to update launch info.", ex);
			}

			Log.Info("[AlgoOrderMonitorAx.UpdateLaunchInfo] Finish.");
		}

		/// <inheritdoc />
		protected override void CompleteInitialization()
		{
			// When IsInitialized is false this only logs an error and goes on. The controller is
			// started before the control is shown. A window not restored from an archive gets the
			// saved launch account, drops the saved launch info and sets up the default layout; a
			// restored window keeps its deserialized layout. The column window is wired to this
			// instance last.
			Log.Info("[AlgoOrderMonitorAx.CompleteInitialization] Start.");

			base.CompleteInitialization();
			if (IsInitialized == false)
			{
				Log.Error("[AlgoOrderMonitorAx.CompleteInitialization] {0}", "AlgoOrder Monitor was not properly initialized before.");
			}

			_algoOrderMonitorController.Start();
			showHostedControl();

			if (IsRestoredFromArchive == false)
			{
				updateAccountFromLaunchInfo(_initialLaunchInfo.GatewayAccountId);
				_initialLaunchInfo = null;

				_algoOrderMonitorController.SetupDefaultLayout();
			}

			_columnWindow.SetColumnStorageProvider(this);
			_columnWindow.SetWindowName(ShortName);

			Log.Info("[AlgoOrderMonitorAx.CompleteInitialization] Finish.");
		}

		/// <inheritdoc />
		protected override void FillLaunchInfo(ILaunchInfoAx launchInfoAx)
		{
			// _launchInfo is refreshed from the focused order and then copied out. Text and symbol
			// are copied only when a symbol is known, but account, client order id and price are
			// always copied. With no focused order, the values from the last focused order, or the
			// defaults, are written.
			Log.Info("[AlgoOrderMonitorAx.FillLaunchInfo] Start.");

			base.FillLaunchInfo(launchInfoAx);

			try
			{
				fillLaunchInfo();
				if (string.IsNullOrEmpty(_launchInfo.ProposedSymbol) == false)
				{
					launchInfoAx.Text = _launchInfo.Text;
					launchInfoAx.ProposedSymbol = _launchInfo.ProposedSymbol;
				}
				launchInfoAx.GatewayAccountId = _launchInfo.GatewayAccountId;
				launchInfoAx.ClientOrderId = _launchInfo.ClientOrderId;
				launchInfoAx.Price = _launchInfo.Price;
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Log.Error(ex, "[AlgoOrderMonitorAx.FillLaunchInfo] {0}", "Failed to fill launch info.");
				throw new ApplicationException("Failed to fill launch info.", ex);
			}

			Log.Info("[AlgoOrderMonitorAx.FillLaunchInfo] Finish. LaunchInfo: {0}.", launchInfoAx.LaunchInfoAxToString());
		}

		/// <inheritdoc />
		protected override void OnSetCustomName()
		{
			base.OnSetCustomName();
			// An empty or null custom name falls back to ShortName, so clearing the custom name
			// shows ShortName again in the column dialog.
			var name = string.IsNullOrEmpty(CustomName) ? ShortName : CustomName;
			_columnWindow.SetWindowName(name);
		}

		/// <inheritdoc />
		/// <seealso cref="M:QUAREVIA.Framework.Interop.Components.WindowAx.Serialize(QUAREVIA.Framework.Domain.DataContract.IBitWriter)" />
		protected override void Serialize(IBitWriter writer)
		{
			// Layout: a version byte (currently 0), the base window's state as a counted byte
			// array, the controller, then the title manager. Keeping the base state in its own
			// counted block lets Deserialize give it to base.Deserialize as a separate reader and
			// then continue at the right position. Deserialize must read in this same order.
			Log.Info("[AlgoOrderMonitorAx.Serialize] Serialize version: {0}.", SERIALIZATION_VERSION);

			writer.WriteByte(SERIALIZATION_VERSION);

			IBitWriter acWriter = new BitWriter();
			base.Serialize(acWriter);
			writer.WriteCountedByteArray(acWriter.Bytes);
			serializeRecentVersion(writer);

			Log.Info("[AlgoOrderMonitorAx.Serialize] Finish.");
		}

		/// <inheritdoc />
		/// <seealso cref="M:QUAREVIA.Framework.Interop.Components.WindowAx.Deserialize(QUAREVIA.Framework.Domain.DataContract.IBitReader)" />
		protected override void Deserialize(IBitReader reader)
		{
			// The base block is read first for every version, and only then does the version
			// choose the rest; only 0 is handled, and any other value fails verification. The
			// title is pushed to the window afterwards because the title manager is filled only at
			// that point.
			var serializeVersion = reader.ReadByte();
			Log.Info("[AlgoOrderMonitorAx.Deserialize] Deserialize version: {0}.", serializeVersion);

			IBitReader acReader = new BitReader(reader.ReadCountedByteArray());
			base.Deserialize(acReader);

			if (serializeVersion == 0)
			{
				deserializeVersion0(reader);
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializeVersion, typeof(AlgoOrderMonitorAx));
			}

			base.ChangeTitle(_titleManager.TitleData.ShortViewTitle, _titleManager.TitleData.LongViewTitle);

			Log.Info("[AlgoOrderMonitorAx.Deserialize] Finish.");
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// Column storage is released first because it is subscribed to the controller's
			// ColumnsChanged. Then come the controller, the control, and the column window with
			// its enablement provider.
			if (disposing)
			{
				Log.Info("[AlgoOrderMonitorAx.Dispose] Disposing Ax control started.");

				releaseColumnStorage();
				releaseResources();
				_columnWindow.Dispose();

				Log.Info("[AlgoOrderMonitorAx.Dispose] Disposing Ax control finished.");
			}

			base.Dispose(disposing);
		}

		private void createResources()
		{
			// The flag is cleared first so the released checks in handlers and in
			// updateAccountFromLaunchInfo see live resources. Order matters: the controller
			// verifies that the control exists, and the column storage wraps the controller.
			_areResourcesReleased = false;
			createAlgoOrderMonitorControl();
			createAlgoOrderMonitorController();
			createColumnStorage();
		}

		private void createColumnStorage()
		{
			_columnStorage = new AlgoOrderMonitorColumnStorage(_algoOrderMonitorController);
			_columnStorage.ColumnsChanged += onColumnsChanged;
		}

		private void releaseColumnStorage()
		{
			// The null check lets this run when the storage was never created or was already
			// released.
			if (_columnStorage != null)
			{
				_columnStorage.ColumnsChanged -= onColumnsChanged;
				_columnStorage.Dispose();
				_columnStorage = null;
			}
		}

		private void releaseResources()
		{
			// The flag makes a second call, or a call when createResources never ran, do nothing.
			// The controller is unsubscribed and disposed before the control that was passed to
			// it.
			if (_areResourcesReleased)
			{
				return;
			}

			releaseAlgoOrderMonitorController();
			releaseAlgoOrderMonitorControl();
			_areResourcesReleased = true;
		}

		private void createAlgoOrderMonitorControl()
		{
			// Layout is suspended while the control is added. It starts hidden and becomes visible
			// only through showHostedControl in CompleteInitialization.
			QUAREVIAUtils.Verify(_algoOrderMonitorControl == null, "AlgoOrderMonitorControl should not be created.");

			base.SuspendLayout();

			_algoOrderMonitorControl = new AlgoOrderMonitorControl(_components.AccountSelectorFactory)
			{
				Visible = false,
				Name = InheritorName,
				Location = new Point(0, 0),
				Dock = DockStyle.Fill,
				TabIndex = 0 // must be the first control in the window
			};
			Controls.Add(_algoOrderMonitorControl);

			// The maximum is made practically unlimited before the control's limits go to the host
			// through ChangeMinMaxSize, so the host gets the control's minimum with no real upper
			// bound.
			_algoOrderMonitorControl.MaximumSize = new Size(Int32.MaxValue, Int32.MaxValue);
			ChangeMinMaxSize(_algoOrderMonitorControl.MinimumSize, _algoOrderMonitorControl.MaximumSize);

			base.ResumeLayout();
		}

		private void createAlgoOrderMonitorController()
		{
			// Runs once, after the control exists. The controller gets the shared services from
			// _components, the column manager's metadata provider and the branding default
			// contract name. Its five events are routed to the handlers below, and
			// releaseAlgoOrderMonitorController removes the same five.
			QUAREVIAUtils.Verify(_algoOrderMonitorController == null, "AlgoOrderMonitorController should not be created.");
			QUAREVIAUtils.VerifyNotNull(_algoOrderMonitorControl, "AlgoOrderMonitorControl is not created.");

			_algoOrderMonitorController = new AlgoOrderMonitorController(
				_components.RefreshingManager,
				_components.EnablementProvider,
				_components.OrdPosTrkAdapter,
				_components.OrdPosTrkUtility,
				_components.OrderGraphics,
				_components.TradingAccountManager,
				_components.AoObjectsFactory,
				_components.StudyFactory,
				_components.ColumnManager.OrderEntityMetadataProvider,
				_components.CdpAdapter,
				_components.IniFile,
				_components.ExpressionResolutionManager,
				BrandingHelper.Instance.DefaultContractName,
				_algoOrderMonitorControl);

			_algoOrderMonitorController.AddColumnDialogOpeningRequested += onAddColumnDialogOpeningRequested;
			_algoOrderMonitorController.FocusedOrderChanged += onFocusedOrderChanged;
			_algoOrderMonitorController.OrderDraggingStarted += onOrderDraggingStarted;
			_algoOrderMonitorController.SerializationDataChanged += onSerializationDataChanged;
			_algoOrderMonitorController.TitleChanged += onTitleChanged;
		}

		private void releaseAlgoOrderMonitorControl()
		{
			base.SuspendLayout();

			Controls.Remove(_algoOrderMonitorControl);
			DisposeUtility.Dispose(ref _algoOrderMonitorControl);

			base.ResumeLayout();
		}

		private void releaseAlgoOrderMonitorController()
		{
			_algoOrderMonitorController.AddColumnDialogOpeningRequested -= onAddColumnDialogOpeningRequested;
			_algoOrderMonitorController.FocusedOrderChanged -= onFocusedOrderChanged;
			_algoOrderMonitorController.OrderDraggingStarted -= onOrderDraggingStarted;
			_algoOrderMonitorController.SerializationDataChanged -= onSerializationDataChanged;
			_algoOrderMonitorController.TitleChanged -= onTitleChanged;

			DisposeUtility.Dispose(ref _algoOrderMonitorController);
		}

		private void showHostedControl()
		{
			// Does nothing when the control was never created or was already released.
			if (_algoOrderMonitorControl == null)
			{
				return;
			}

			_algoOrderMonitorControl.Visible = true;
		}

		private void updateAccountFromLaunchInfo(int gatewayAccountId)
		{
			Log.Info("[AlgoOrderMonitorAx.updateAccountFromLaunchInfo] Start. Gateway accountId: {0}.", gatewayAccountId);
			
			// Ignored while resources are not live, either before Initialize or after Dispose, so
			// a launch-info update then never reaches the controller.
			if (_areResourcesReleased == false)
			{
				_algoOrderMonitorController.SetGatewayAccountId(gatewayAccountId);
			}

			Log.Debug("[AlgoOrderMonitorAx.updateAccountFromLaunchInfo] Finish. Gateway accountId: {0}.", gatewayAccountId);
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			// The order must match deserializeVersion0.
			archive.Serialize(_algoOrderMonitorController);
			archive.Serialize(_titleManager);
		}

		private void deserializeVersion0(IBitReader archive)
		{
			// Reads the version 0 layout written by serializeRecentVersion: the controller first,
			// then the title manager.
			archive.Deserialize(_algoOrderMonitorController);
			archive.Deserialize(_titleManager);
		}

		#region EventHandlers
		private void onColumnsChanged(object sender, EventArgs e)
		{
			// Column edits and controller serialization changes both report a state change to the
			// base window.
			OnStateChanged();
		}

		private void onAddColumnDialogOpeningRequested(object sender, EventArgs eventArgs)
		{
			_components.ColumnManager.ShowDialog();
		}

		private void onFocusedOrderChanged(object sender, EventArgs e)
		{
			// fillLaunchInfo returns early once resources are released. The base window is told of
			// the change only while resources are live.
			fillLaunchInfo();
			if (_areResourcesReleased == false)
			{
				OnLaunchInfoChanged();
			}
		}

		private void onOrderDraggingStarted(object sender, DataEventArgs<IOrderState> e)
		{
			// Without a callback the drag is logged and dropped. Otherwise the order's symbol,
			// gateway account id and client order id go to the callback.
			if (_algoOrderMonitorAxCallback == null)
			{
				Log.Error("[AlgoOrderMonitorAx.onOrderDraggingStarted] Callback is null.");
				return;
			}

			var orderState = e.Data;
			_algoOrderMonitorAxCallback.StartOrderDragging(orderState.Symbol, orderState.Id.GatewayAccountId, orderState.Id.ClientOrderId);
		}

		private void onSerializationDataChanged(object sender, EventArgs e)
		{
			OnStateChanged();
		}

		private void onTitleChanged(object sender, DataEventArgs<TitleData> e)
		{
			// Skipped after release, and when UpdateTitleData returns false. Otherwise the storage
			// name takes the long title and the window title comes from the title manager's data.
			if (_areResourcesReleased || _titleManager.UpdateTitleData(e.Data, "", "{0}") == false)
			{
				return;
			}

			_columnStorage.Name = e.Data.LongViewTitle;
			base.ChangeTitle(_titleManager.TitleData.ShortViewTitle, _titleManager.TitleData.LongViewTitle);
		}
		#endregion

		private void fillLaunchInfo()
		{
			try
			{
				// Any exception here is logged and swallowed, so a failure reading the focused
				// order never escapes into focus handling or FillLaunchInfo. With released
				// resources or no focused order, _launchInfo is left as it was.
				if (_areResourcesReleased)
				{
					return;
				}

				var focusedOrder = _algoOrderMonitorController.GetFocusedOrderState();
				if (focusedOrder == null)
				{
					return;
				}

				_launchInfo.SetSymbolInLaunchInfo(focusedOrder.Symbol);
				_launchInfo.GatewayAccountId = focusedOrder.AccountId.GatewayAccountId;
				_launchInfo.ClientOrderId = focusedOrder.Id.ClientOrderId;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[AlgoOrderMonitorAx.fillLaunchInfo] Error occurred.");
			}
		}

		#region private fields

		/// <summary>
		/// Written as the first byte of every archive; Deserialize accepts only 0.
		/// </summary>
		private const int SERIALIZATION_VERSION = 0;

		/// <summary>
		/// Set by SetCallback and cleared by ResetCallback; the field holds a COM wrapper, which is
		/// why ResetCallback releases it explicitly.
		/// </summary>
		private IAlgoOrderMonitorAxCallback _algoOrderMonitorAxCallback;
		private readonly TitleManager _titleManager;
		private readonly LaunchInfoAx _launchInfo;
		/// <summary>
		/// Launch info captured in Initialize; for a new window CompleteInitialization applies its
		/// account and then sets it to null.
		/// </summary>
		private LaunchInfoAx _initialLaunchInfo;
		private AlgoOrderMonitorController _algoOrderMonitorController;
		private readonly AlgoOrderMonitorComponents _components;
		private AlgoOrderMonitorControl _algoOrderMonitorControl;

		/// <summary>
		/// True from construction until createResources, and again after releaseResources; handlers
		/// check it so they never touch a released controller.
		/// </summary>
		private bool _areResourcesReleased;

		private AlgoOrderMonitorColumnStorage _columnStorage;
		private readonly AlgoOrderMonitorColumnWindow _columnWindow;

		#endregion

		/// <summary>
		///     Default constructor.
		/// </summary>
		public AlgoOrderMonitorAx()
		{
			// Only long-lived parts are created here: the title manager, the launch info holders,
			// the components and the column window. The control, controller and storage wait for
			// Initialize. The shared branding instance is initialized here only if it was not
			// initialized earlier.
			Name = "AlgoOrderMonitorAx";
			Text = "AlgoOrderMonitorAx";

			_titleManager = new TitleManager();
			_launchInfo = new LaunchInfoAx();
			_initialLaunchInfo = new LaunchInfoAx();
			_areResourcesReleased = true;

			if (BrandingHelper.Instance.Initialized == false)
			{
				BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new BrandingIniFileAccessor());
			}

			_components =
				ComponentManagerAx.ComponentManagerInstance.CreateObject<AlgoOrderMonitorComponents>();
			_columnWindow =
				new AlgoOrderMonitorColumnWindow(_components.EnablementProvider, _components.ColumnManager);
		}
	}
}
