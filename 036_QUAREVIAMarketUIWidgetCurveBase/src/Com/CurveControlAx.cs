using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Framework.UI.Charting.Utility;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
	/// <summary>
	/// Provides the Com object for the CurveW control
	/// </summary>
	[Guid("4167FD68-711B-4ba8-897D-CF7A3729AADF"),
	ClassInterface(ClassInterfaceType.AutoDispatch),
	ComSourceInterfaces(typeof(ICurveControlAxEventSourceBase), typeof(ICurveControlAxEventSource)),
	ComVisible(true),
	ProgId("CurveBase.CurveControlAx")]
	public class CurveControlAx: UserControl, ICurveControlAx, IHostUIServices, ICustomServiceProvider
	{
		private readonly CurveManager _curveManager;
		/// <summary>
		/// This is a counter rather than a flag, so nested suspensions keep contract events off
		/// until the outermost scope ends.
		/// </summary>
		private int _suspendContractEvents;
		/// <summary>
		/// Each instance increments the counter when created and decrements it on every Dispose
		/// call. Dispose it exactly once, through a using block, or the count drifts.
		/// </summary>
		private sealed class ContractsEventsSuspender : IDisposable
		{
			private readonly CurveControlAx _parent;
			public ContractsEventsSuspender(CurveControlAx parent)
			{
				_parent = parent;
				_parent._suspendContractEvents++;
			}
			public void Dispose()
			{
				_parent._suspendContractEvents--;
			}
		}

		private ButtonsState _buttonsState;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Gets the data manager of the curve manager.
		/// </summary>
		protected IDataManager DataManager
		{
			get { return _curveManager.DataManager; }
		}

		/// <summary>
		/// New contracts added by user interaction.
		/// </summary>
		public event ContractsEventDelegate ContractAdded;

		/// <summary>
		/// Contracts removed by user interaction.
		/// </summary>
		public event ContractsEventDelegate ContractDeleted;

		public event StringFunctionDelegate ResolveMainSymbol;

		public event ButtonsStateFunctionDelegate ButtonsStateChanged;

		public event ContractsEventDelegate DisplayChart;

		public event ContractsEventDelegate AddToPortfolio;

		public event ContractsEventDelegate SaveAsPortfolio;

		public event FunctionDelegate OpenPortfolio;

		public event ContractsEventDelegate PlaceOrder;

		public event ContractsEventDelegate DefaultContractAction;

		public event UpdatePointLabelDelegate UpdatePointLabel;

		public event FormatPricesDelegate FormatPrices;

		public event RemoveCurveDelegate RemoveCurve;

		public event FunctionDelegate StateChanged;

		#region constructor

		/// <summary>
		/// Widget's constructor
		/// </summary>
		public CurveControlAx()
		{
			InitializeComponent();

			// The curve widget is docked and parented before the manager wraps it.
			CurveControl curveWidget = new CurveControl(LocalComponentManager.Instance.RenderManager);
			curveWidget.Dock = DockStyle.Fill;
			curveWidget.Parent = this;
			_curveManager = new CurveManager(CurveType.Yield, curveWidget);
			// These handlers are detached again in Dispose.
			_curveManager.DataManager.ContractAdded += dataManagerContractAdded;
			_curveManager.DataManager.ContractRemoved += dataManagerContractRemoved;
			_curveManager.StateChanged += (sender, args) => OnStateChanged();
		}

		#endregion

		#region methods

		#region contracts

		/// <summary>
		/// Gets the current contracts and copies them to the array of structures.
		/// Parameter: cb - number of records in the arary.
		/// Return value: number of contracts present in the table.
		/// </summary>
		public int GetContracts(Contract[] contracts, int cb)
		{
			// At most contracts.Length entries are copied, and cb is not read. The return value is
			// always the full count, so a host can pass null to learn the size first. For example,
			// an array of 3 with 5 contracts fills 3 entries and returns 5.
			IList<ContractData> sourceContracts = _curveManager.DataManager.Contracts;
			if (contracts != null && contracts.Length > 0)
			{
				for (int i = 0; i < contracts.Length && i < sourceContracts.Count; ++i)
				{
					contracts[i] = toContract(sourceContracts[i]);
				}
			}
			return sourceContracts.Count;
		}

		/// <summary>
		/// Removes all current contracts and sets new contracts from the array of
		/// structures.
		/// </summary>
		public void SetContracts(Contract[] contracts, int cb)
		{
			// Events are suspended so that a replacement requested by the host is not reported
			// back to it as ContractAdded or ContractDeleted.
			using (suspendContractEvents())
			{
				foreach (ContractData contract in DataManager.Contracts)
				{
					// Remove the chart from the contract.
					contract.Reset();
				}
				_curveManager.DataManager.ReplaceAllContracts(contracts);
				foreach (Contract contract in contracts)
				{
					updateContractImpl(contract);
				}
			}
		}

		/// <summary>
		/// The first contract replaces the group entry named by rawName, and the rest are inserted
		/// right after it in array order. For example, a group at index 4 with three contracts
		/// gives a replacement at 4 and inserts at 5 and 6.
		/// </summary>
		public void ExpandContract(string rawName, Contract[] contracts, int cb)
		{
			// At least one contract is needed to replace the group entry.
			if (contracts == null || contracts.Length < 1)
				throw new ArgumentOutOfRangeException("contracts");
			using (suspendContractEvents())
			{
				int index = 0;
				for (int i = 0; i < contracts.Length; ++i)
				{
					Contract contract = contracts[i];
					if (i == 0)
					{
						int id;
						// A rawName that parses as an integer is looked up as an id; any other
						// text is looked up by name.
						if (System.Int32.TryParse(rawName, out id))
						{
							// Insert the first contract with id representing a month group
							index = _curveManager.DataManager.GetContractIndex(id);
						}
						else
						{
							// Insert the first contract with rawName representing a year group
							index = _curveManager.DataManager.GetContractIndex(rawName);
						}
						_curveManager.DataManager.ReplaceContract(contract.ContractId, contract.RawName, index);
					}
					else
					{
						// Insert an additional contract
						_curveManager.DataManager.InsertContract(contract.ContractId, contract.RawName, index);
					}
					// Apply data received from the server.
					updateContractImpl(contract);
					// The index advances after each step so that the next insert lands after the
					// previous contract.
					++index;
				}
			}
		}

		/// <summary>
		/// Updates a single contract with specified ID in the array of structures. The widget replaces the whole
		/// contract if such exists.
		/// </summary>
		public void UpdateContract(Contract[] contracts)
		{
			// Only the first element is read; an empty or null array throws before events are
			// suspended.
			Contract contract = contracts[0];
			using (suspendContractEvents())
			{
				updateContractImpl(contract);
			}
		}

		#endregion

		#region curves

		/// <summary>
		/// Copies the curve structures to the array.
		/// </summary>
		/// <param name="curves">Can be null.</param>
		/// <returns>Number of curves exist.</returns>
		public int GetCurves(Curve[] curves, int cb)
		{
			// At most curves.Length entries are copied and cb is not read; the return value is
			// always the full curve count.
			IList<CurveData> curveDatas = DataManager.Curves;
			if (curves != null && curves.Length > 0)
			{
				for (int i = 0; i < curves.Length && i < curveDatas.Count; ++i)
				{
					curves[i] = toCurve(curveDatas[i]);
				}
			}
			return curveDatas.Count;
		}
		/// <summary>
		/// Replaces the curves collection with new curves passed in the argument.
		/// </summary>
		public void SetCurves(Curve[] curves, int cb)
		{
			// Remove curves, not present in the new curve array by their id.
			List<CurveData> curvesToRemove = new List<CurveData>(DataManager.Curves);
			Predicate<CurveData> removePredicate = delegate(CurveData curveData)
			{
				foreach (Curve curve in curves)
				{
					if (curve.CurveId == curveData.Id)
						return false;
				}
				return true;
			};
			foreach (CurveData curveData in curvesToRemove)
			{
				if (removePredicate(curveData))
					DataManager.RemoveCurve(curveData.Id);
			}
			// After this call the list holds only existing curves whose id also appears in curves.
			// The loop below uses it to choose between update and add.
			curvesToRemove.RemoveAll(removePredicate);
			// Add new curves, or update existing ones.
			foreach (Curve curve in curves)
			{
				// The id is copied into a local so the predicate reads this iteration's value.
				int curveId = curve.CurveId;
				Predicate<CurveData> sameIDPredicate = delegate(CurveData existing)
				{
					return (existing.Id == curveId);
				};
				if (curvesToRemove.Exists(sameIDPredicate))
				// Replace the existing curve:
				{
					DataManager.UpdateCurve(fromCurve(curve));
				}
				else
				// Create a new curve:
				{
					DataManager.AddCurve(fromCurve(curve));
				}
			}
		}

		/// <summary>
		/// Updates an existing curve or adds a new one if it is not exist.
		/// </summary>
		public void UpdateCurve(Curve[] curves)
		{
			// Only the first element is read; an empty array throws.
			DataManager.UpdateCurve(fromCurve(curves[0]));
 		}

		/// <summary>
		/// Adds a new curve.
		/// </summary>
		public void AddCurve(Curve[] curves)
		{
			// Only the first element is read; an empty array throws.
			DataManager.AddCurve(fromCurve(curves[0]));
		}

		/// <summary>
		/// Locates a curve by its ID and puts this curve in the first record of the array.
		/// </summary>
		public void GetCurve(int curveId, Curve[] curves)
		{
			// When no curve has the id, this throws ArgumentOutOfRangeException and leaves curves
			// untouched. When one matches, curves needs at least one element.
			IList<CurveData> curveDatas = DataManager.Curves;
			for (int i = 0; i < curveDatas.Count; i++)
			{
				if (curveDatas[i].Id == curveId)
				{
					curves[0] = toCurve(curveDatas[i]);
					return;
				}
			}
			throw new ArgumentOutOfRangeException("curveId");
		}

		/// <summary>
		/// Deletes the specified curve.
		/// </summary>
		public void DeleteCurve(int curveId)
		{
			DataManager.RemoveCurve(curveId);
		}

		/// <summary>
		/// Updates curve points with values specified in point values array.
		/// </summary>
		public void SetCurvePoint(CurvePoint[] curvePoints, int cb)
		{
			DataManager.UpdateCurve(curvePoints);
		}

		#endregion

		#endregion

		#region properties

		/// <summary>
		/// Controls one, focused label button (like Free-form EDZ5-EDH8).
		/// </summary>
		public ButtonsState Buttons
		{
			get { return _buttonsState; }
			set
			{
				// The field is written before the manager is told. Presses made in the widget
				// refresh the field through IHostUIServices.ButtonStateChanged.
				_buttonsState = value;
				_curveManager.SetButtonState(value);
			}
		}

		/// <summary>
		/// Gets or sets the current scale type of the curve widget.
		/// It defines the scale type: unified, or yield.
		/// </summary>
		public CurveType ScaleType
		{
			get { return _curveManager.CurveType; }
			set { _curveManager.CurveType = value; }
		}

		/// <summary>
		/// Sets (changes) the string presented on the button (It's possible to change its default
		/// 'Years,' 'Months,' 'Days' values.)
		/// </summary>
		public void SetButtonText(ButtonsState button, string text)
		{
			_curveManager.GetButton(button).Label = text;
		}

		/// <summary>
		/// Activates/ deactivates a TimeTrail process for the specified curve.
		/// </summary>
		public void ActivateTrail(int curveId, int trailLength)
		{
			DataManager.ActivateTrail(curveId, trailLength);
		}

		/// <summary>
		/// Deactivates a TimeTrail process for any curve.
		/// </summary>
		public void DeactivateTrail()
		{
			DataManager.DeactivateTrail();
		}

		/// <summary>
		/// Returns or defines the curve point display limit. The default is 0,
		/// which means no limit. It could also be the current session setting.
		/// </summary>
		public int MaximumContracts
		{
			get { return DataManager.MaximumContracts; }
			set { DataManager.MaximumContracts = value; }
		}

		#endregion

		#region color appearance

		/// <summary>
		/// Gets colors.
		/// </summary>
		public int GetColors([Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] ControlColor[] colors, [In] int cb)
		{
			return 0;
		}

		/// <summary>
		/// Sets colors.
		/// </summary>
		public void SetColors([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] ControlColor[] colors, [In] int cb)
		{
			_curveManager.SetControlColors(colors);
		}

		#endregion

		#region serialization

		public void LoadState(string controlState)
		{
			_curveManager.Load(controlState);
		}

		public string SaveState()
		{
			return _curveManager.Save();
		}

		#endregion

		#region appearance

		/// <summary>
		/// Sets the style of widget area visual appearance
		/// </summary>
		public void SetAppearance(AppearanceStyle appearanceStyle)
		{
			// The host's styles name the buttons' painters; its Normal is their flat painter.
			_curveManager.CurveLayout.ButtonsPanel.Appearance = appearanceStyle == AppearanceStyle.Normal
				? QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat
				: (QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle)Enum.Parse(typeof(QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle), appearanceStyle.ToString());
		}

		/// <summary>
		/// Sets the visibility of the value label when a value is selected.
		/// </summary>
		/// <param name="show">A flag which defines whether an information label should be visible on the widget.</param>
		public void SetShowValueBox(bool show)
		{
			_curveManager.CurveLayout.ValueBox.Visible = show;
			// Update the current size as the widget render area has been changed.
			_curveManager.Control.RenderDocument.SetDocumentRenderSize(_curveManager.Control.ClientRectangle);
		}

		#endregion

		#region printing

		/// <summary>
		/// Displays the printer property dialog box to allow the user to select
		/// a printer.
		/// </summary>
		public void Print(string deviceName, bool landscape, int paperSize, int copies, int printQuality, bool color, bool print)
		{
			PageSettings pageSettings = new PageSettings(new PrinterSettings());
			PrinterSettings settings = pageSettings.PrinterSettings;
			// The name is saved so that an unknown deviceName falls back to the printer that
			// PrinterSettings started with.
			string savedName = settings.PrinterName;
			settings.PrinterName = deviceName;
			// Check the result, restore and show dialog if user select invalid printer.
			if (!settings.IsValid)
				settings.PrinterName = savedName;
			// The copy count is clamped to the printer's maximum; for example, 10 copies on a
			// printer allowing 9 prints 9.
			settings.Copies = (short) ((copies < settings.MaximumCopies) ? copies : settings.MaximumCopies);
			pageSettings.Color = color;
			pageSettings.Landscape = landscape;
			// Set the printer resolution from list:
			foreach (PrinterResolution resolution in settings.PrinterResolutions)
			{
				// Only the horizontal resolution is matched. With no match, the printer's default
				// resolution stays.
				if (resolution.X == printQuality)
				{
					pageSettings.PrinterResolution = resolution;
					break;
				}
			}
			// Set the paper size:
			if (Enum.IsDefined(typeof (PaperKind), paperSize))
			{
				PaperSize size = null;
				// Validate for supported paper size
				foreach (PaperSize supportedPaperSize in settings.PaperSizes)
				{
					if (supportedPaperSize.RawKind == paperSize)
					{
						size = supportedPaperSize;
						break;
					}
				}
				if (size != null)
					pageSettings.PaperSize = size;
			}

			// The manager receives the negation of print.
			_curveManager.Print(pageSettings, !print);
		}

		#endregion

		#region controller events

		private void dataManagerContractAdded(object sender, GenericEventArgs<ContractData> e)
		{
			ContractsEventDelegate addedEvent = ContractAdded;
			// The host hears nothing while it has no handler or while a suspender is active.
			if (addedEvent != null && !isContractEventsSuspended)
			{
				IList<ContractData> dataArray = e.Collection;
				Contract[] contracts = new Contract[dataArray.Count];
				for (int i = 0; i < contracts.Length; ++i)
				{
					contracts[i] = toContract(dataArray[i]);
				}
				addedEvent(contracts, contracts.Length);
				// Update original data to avoid contract update from the client application.
				// NOTE: Updating contract data contain; only ContractId.
				for (int i = 0; i < contracts.Length; ++i)
				{
					// This relies on e.Collection having the same order and count as the array
					// built above.
					e.Collection[i].ContractId = contracts[i].ContractId;
				} 
			}
		}

		private static CurveData fromCurve(Curve curve)
		{
			return new CurveData(
				curve.CurveId,
				curve.DateTime,
				new Color(curve.RGB),
				curve.Width,
				curve.Title,
				0,
				curve.Kind,
				curve.IsLabelVisible,
				curve.ChartType,
				curve.ShowValueLabels);
		}

		private static Curve toCurve(CurveData curveData)
		{
			return new Curve
			{
				CurveId = curveData.Id,
				Title = curveData.Label,
				DateTime = curveData.DateTime,
				RGB = curveData.Color.ARGB,
				Width = curveData.Width,
				Kind = curveData.Kind,
				IsLabelVisible = curveData.IsLabelVisible,
				ChartType = curveData.ChartType,
				ShowValueLabels = curveData.ShowValueLabels
			};
		}

		private void dataManagerContractRemoved(object sender, GenericEventArgs<ContractData> e)
		{
			ContractsEventDelegate deletedEvent = ContractDeleted;
			// Removals made while a suspender is active are not reported.
			if (deletedEvent != null && !isContractEventsSuspended)
			{
				List<Contract> contracts = new List<Contract>();
				foreach (ContractData data in e.Collection)
				{
					contracts.Add(toContract(data));
				}
				deletedEvent(contracts.ToArray(), contracts.Count);
			}
		}

		#endregion

		private Contract toContract(ContractData sourceContract)
		{
			Contract c;
			c.ContractId = sourceContract.ContractId;
			c.RawName = sourceContract.Name;
			c.FullName = sourceContract.FullName;
			c.DisplayName = sourceContract.DisplayName;
			c.Error = sourceContract.ErrorMessage;
			// Precision is narrowed to a byte, so a value of 300 would come out as 44.
			c.DisplayPrecision = (byte)sourceContract.DecimalDisplayPrecision;
			c.DisplayScale = (ContractScale)sourceContract.DisplayScale;
			c.TickSize = sourceContract.TickSize;
			c.CommodityName = sourceContract.CommodityName;
			c.Expiration = sourceContract.Expiration;
			return c;
		}

		/// <summary>
		/// Contract is a struct, so the CommodityName default changes only this copy. A non-empty
		/// FullName marks the contract as resolved; otherwise a non-empty Error marks it as failed.
		/// When both are empty, nothing is applied.
		/// </summary>
		private void updateContractImpl(Contract contract)
		{
			contract.CommodityName = contract.CommodityName ?? String.Empty;
			if (!String.IsNullOrEmpty(contract.FullName))
			{
				_curveManager.DataManager.ResolveContract(
					contract.ContractId,
					contract.RawName,
					contract.FullName,
					contract.DisplayName,
					contract.CommodityName,
					contract.Expiration,
					contract.TickSize,
					(Market.Domain.Data.DisplayScale)contract.DisplayScale,
					contract.DisplayPrecision);
			}
			else if (!String.IsNullOrEmpty(contract.Error))
			{
				DataManager.ResolveContractError(
					contract.ContractId,
					contract.RawName,
					contract.Error);
			}
		}

		/// <summary>
		/// The result may be empty, and the host events below are still raised with a count of 0.
		/// </summary>
		private Contract[] getSelectedContracts()
		{
			List<Contract> contracts = new List<Contract>();
			IList<ContractData> dataArray = _curveManager.DataManager.Contracts;
			for (int i = 0; i < dataArray.Count; ++i)
			{
				if (dataArray[i].Selected)
				{
					contracts.Add(toContract(dataArray[i]));
				}
			}
			return contracts.ToArray();
		}

		/// <summary>
		/// Unlike getSelectedContracts, this returns every contract whether selected or not.
		/// </summary>
		private Contract[] getContracts()
		{
			List<Contract> contracts = new List<Contract>();
			IList<ContractData> dataArray = _curveManager.DataManager.Contracts;
			for (int i = 0; i < dataArray.Count; ++i)
			{
				contracts.Add(toContract(dataArray[i]));
			}
			return contracts.ToArray();
		}

		private ButtonsState getCurrentState()
		{
			// This builds the bitmask from the pressed buttons; for example, Days and Months
			// pressed gives 3.
			return (
				       // Enum.HasFlag() is not possible due to old framework version.
			       	(_curveManager.GetButton(ButtonsState.Days).ElementState == ElementState.Selected
			       		? ButtonsState.Days : 0) |
			       	(_curveManager.GetButton(ButtonsState.Months).ElementState == ElementState.Selected
			       		? ButtonsState.Months : 0) |
			       	(_curveManager.GetButton(ButtonsState.Years).ElementState == ElementState.Selected
			       		? ButtonsState.Years : 0));
		}

		private IDisposable suspendContractEvents()
		{
			return new ContractsEventsSuspender(this);
		}

		private bool isContractEventsSuspended
		{
			get { return _suspendContractEvents > 0; }
		}

		#region ICustomServiceProvider

		T ICustomServiceProvider.GetService<T>()
		{
			// Only IHostUIServices is served; every other type yields null.
			if (typeof(T) == typeof(IHostUIServices))
				return this as T;
			return default(T);
		}

		#endregion

		#region IHostUIServices

		void IHostUIServices.DefaultContractAction()
		{
			ContractsEventDelegate defaultEvent = DefaultContractAction;
			if (defaultEvent != null)
			{
				Contract[] contracts = getSelectedContracts();
				defaultEvent(contracts, contracts.Length);
			}
		}

		void IHostUIServices.DisplayChart()
		{
			ContractsEventDelegate displayChart = DisplayChart;
			if (displayChart != null)
			{
				Contract[] contracts = getSelectedContracts();
				displayChart(contracts, contracts.Length);
			}
		}

		void IHostUIServices.AddToPortfolio()
		{
			ContractsEventDelegate addPort = AddToPortfolio;
			if (addPort != null)
			{
				Contract[] contracts = getSelectedContracts();
				addPort(contracts, contracts.Length);
			}
		}

		void IHostUIServices.SaveAsPortfolio()
		{
			ContractsEventDelegate saveAs = SaveAsPortfolio;
			if (saveAs != null)
			{
				// Save-as sends all contracts, while the other actions send only the selected
				// ones.
				Contract[] contracts = getContracts();
				saveAs(contracts, contracts.Length);
			}
		}

		void IHostUIServices.OpenPortfolio()
		{
			OnOpenPortfolio();
		}

		void IHostUIServices.PlaceOrder()
		{
			ContractsEventDelegate placeOrder = PlaceOrder;
			if (placeOrder != null)
			{
				Contract[] contracts = getSelectedContracts();
				placeOrder(contracts, contracts.Length);
			}
		}

		void IHostUIServices.ChangeMainSymbol(string rawSymbol)
		{
			OnResolveMainSymbol(rawSymbol);
		}

		void IHostUIServices.ButtonStateChanged()
		{
			// The old state is captured before recomputing, because ButtonsStateChanged reports
			// the previous value. StateChanged is raised first.
			ButtonsState previousState = _buttonsState;
			_buttonsState = getCurrentState();
			OnStateChanged();
			OnButtonsStateChanged(previousState);
		}

		string IHostUIServices.UpdatePointLabel(int contractId, int curveId)
		{
			return OnUpdatePointLabel(contractId, curveId);
		}

		string[] IHostUIServices.FormatPrices(int contractId, double[] points)
		{
			return OnFormatPrices(contractId, points);
		}

		void IHostUIServices.RemoveCurve(int curveId)
		{
			OnRemoveCurve(curveId);
		}

		#endregion

		#region controller events

		protected void OnResolveMainSymbol(string symbolName)
		{
			StringFunctionDelegate resolveSymbol = ResolveMainSymbol;
			if (resolveSymbol != null)
			{
				resolveSymbol(symbolName);
			}
		}

		protected void OnButtonsStateChanged(ButtonsState previousState)
		{
			ButtonsStateFunctionDelegate btnStateChanged = ButtonsStateChanged;
			if (btnStateChanged != null)
			{
				btnStateChanged(previousState);
			}
		}

		protected string OnUpdatePointLabel(int contractId, int curveId)
		{
			UpdatePointLabelDelegate updateLabel = UpdatePointLabel;
			// Contract id 0 gets an empty label without calling the host.
			if (updateLabel != null && contractId != 0)
			{
				return updateLabel(contractId, curveId);
			}
			return String.Empty;
		}

		protected void OnRemoveCurve(int curveId)
		{
			RemoveCurveDelegate removeCurve = RemoveCurve;
			if (removeCurve != null)
			{
				removeCurve(curveId);
			}
		}

		protected string[] OnFormatPrices(int contractId, double[] values)
		{
			// The host fills this array in place; its length matches values, and a null values
			// throws here. With no handler or contract id 0, every entry is an empty string.
			string[] prices = new string[values.Length];
			FormatPricesDelegate formatPrices = FormatPrices;
			if (formatPrices != null && contractId != 0)
			{
				formatPrices(contractId, values, prices, values.Length);
			}
			else
			{
				for (int i = 0; i < prices.Length; ++i)
				{
					prices[i] = String.Empty;
				}
			}
			return prices;
		}

		protected void OnOpenPortfolio()
		{
			FunctionDelegate openPortfolio = OpenPortfolio;
			if (openPortfolio != null)
			{
				openPortfolio();
			}
		}

		protected void OnStateChanged()
		{
			FunctionDelegate stateChanged = StateChanged;
			if (stateChanged != null)
			{
				stateChanged();
			}
		}

		#endregion

		#region component designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is always set by InitializeComponent, so handlers are detached on every
			// disposing call. This stops contract events from reaching a disposed control.
			if (disposing && components != null)
			{
				_curveManager.DataManager.ContractAdded -= dataManagerContractAdded;
				_curveManager.DataManager.ContractRemoved -= dataManagerContractRemoved;
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}

		#endregion
	}
}
