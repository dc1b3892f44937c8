/*
 * Exposes a trading parameters dialog to COM clients by forwarding calls and properties to the
 * wrapped dialog and re-raising the dialog's events as COM events. Handlers on the dialog are
 * attached when it is shown. They are removed after a modal show returns or when the dialog is
 * disposed. ApplyModel turns COM model parameters into a symbol model, then reuses or replaces the
 * dialog's symbol model presenter and returns a control interface for the model. Presenter
 * callbacks for symbol colors and for formatting, parsing and stepping volumes are passed on to
 * COM listeners, with colors converted between Color and int arrays.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Presentation.Parameters;
using QUAREVIA.Trading.Presentation.ParametersContract;
using QUAREVIA.Trading.UI.ParametersContract;
using FontSize = QUAREVIA.Trading.Parameters.COMInterop.FontSize;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
	/// <summary>
	/// COM wrapper of Trading Parameters Dialog.
	/// </summary>
	[ComSourceInterfaces(
		typeof(IDialogEvents), 
		typeof(IExecutionPatternViewEvents), 
		typeof(IModelViewEvents),
		typeof(IContextHelpEvents)
	)]
	[ClassInterface(ClassInterfaceType.None)]
	internal class DialogCOM :
		IDialog,
		IExecutionPatternView,
		IExtendedUIInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DialogCOM"/> class.
		/// </summary>
		/// <param name="tradingParametersDialog">
		/// The <see cref="ITradingParametersDialog"/> instance
		/// that represents a symbol model specific dialog target.
		/// </param>
		public DialogCOM(ITradingParametersDialog tradingParametersDialog)
		{
			// The dialog is checked for null once here, and every member below uses _target
			// without further checks.
			_target = tradingParametersDialog.EnsureArgumentNotNull();
		}

		#region IDialog Members

		public void Show(IntPtr ownerHandle)
		{
			// Handlers are removed before they are added, because removing a handler that is not
			// attached does nothing; a second Show on the same wrapper therefore leaves one copy
			// of each handler instead of two.
			unsubscibeFromEvents();
			subscribeToEvents();
			// A zero owner handle becomes a null owner window rather than a wrapper around a zero
			// handle.
			_target.Show(wrapWindow(ownerHandle));
		}

		public bool ShowModal(IntPtr ownerHandle)
		{
			// For a modal show the handlers stay attached only while the modal loop runs, and they
			// are removed once ShowModal returns normally, whatever the dialog result.
			subscribeToEvents();
			bool result = _target.ShowModal(wrapWindow(ownerHandle));
			unsubscibeFromEvents();
			return result;
		}

		public void Activate()
		{
			_target.Activate();
		}

		public void Hide()
		{
			_target.Hide();
		}

		public bool Visible
		{
			get { return _target.Visible; }
			set { _target.Visible = value; }
		}

		public int Height
		{
			get { return _target.Height; }
			set { _target.Height = value; }
		}

		public Point Location
		{
			get { return _target.Location; }
			set { _target.Location = value; }
		}

		public void Reset()
		{
			// If current dialog is valid we will call ITradingParametersDialog.Reset
			if (_target != null)
			{
				_target.Reset();
			}
		}

		public event EventHandler TargetShown;
		public event EventHandler TargetClosing;

		/// <summary>
		/// This method and the two after it adapt the dialog's EventArgs events to parameterless
		/// COM events, and each does nothing when no COM sink is connected.
		/// </summary>
		private void raiseActivated(object sender, EventArgs args)
		{
			if (Activated != null)
				Activated.Invoke();
		}

		private void raiseDeactivate(object sender, EventArgs args)
		{
			if (Deactivate != null)
				Deactivate.Invoke();
		}

		private void raiseClosed(object sender, EventArgs args)
		{
			if (Closed != null)
				Closed.Invoke();
		}

		#endregion

		#region IModelView Members

		public string Title
		{
			get { return _target.Title; }
			// The setter passes the value through EnsureArgumentNotNull before it reaches the
			// dialog; QFormulaButtonText does the same.
			set { _target.Title = value.EnsureArgumentNotNull("value"); }
		}

		public ChromeStyle ChromeStyle
		{
			// The dialog's AppearanceStyle is converted to the COM ChromeStyle.
			get { return _target.AppearanceStyle.Convert(); }
			set
			{
				AppearanceStyle type = value.Convert();
				_target.AppearanceStyle = type;
			}
		}

		public FontSize GlobalFontSize
		{
			get { return _target.GlobalFontSize.Convert(); }
			set { _target.GlobalFontSize = value.Convert(); }
		}

		/// <summary>
		/// The dialog's font size is converted to the COM FontSize enum only when a listener
		/// exists.
		/// </summary>
		private void raiseGlobalFontSizeChanged(object sender, FontSizeChangeEventArgs args)
		{
			if (GlobalFontSizeChanged != null)
			{
				FontSize fontSize = args.FontSize.Convert();
				GlobalFontSizeChanged.Invoke(fontSize);
			}
		}

		public bool QFormulaButtonVisible
		{
			get { return _target.QFormulaButtonVisible; }
			set { _target.QFormulaButtonVisible = value; }
		}

		public string QFormulaButtonText
		{
			get { return _target.QFormulaButtonText; }
			set { _target.QFormulaButtonText = value.EnsureArgumentNotNull("value"); }
		}

		public bool ApplyToAllTradingInterfacesVisible
		{
			get { return _target.ApplyToAllTradingInterfacesVisible; }
			set { _target.ApplyToAllTradingInterfacesVisible = value; }
		}

		public bool ApplyToAllTradingInterfacesChecked
		{
			get { return _target.ApplyToAllTradingInterfacesChecked; }
			set { _target.ApplyToAllTradingInterfacesChecked = value; }
		}

		public bool ChangeQFormulaDefaultsVisible
		{
			get { return _target.ChangeQFormulaDefaultsVisible; }
			set { _target.ChangeQFormulaDefaultsVisible = value; }
		}

		public bool ChangeQFormulaDefaultsChecked
		{
			get { return _target.ChangeQFormulaDefaultsChecked; }
			set { _target.ChangeQFormulaDefaultsChecked = value; }
		}
		
		public bool CopyExecutionPatternEnabled
		{
			get { return _target.CopyExecutionPatternEnabled; }
			set { _target.CopyExecutionPatternEnabled = value; }
		}

		/// <summary>
		/// Builds the model first, so an unsupported type or bad parameters fail before any
		/// presenter state changes. It then reuses the current presenter if it accepts the model,
		/// or else creates and wires a new one. The dialog is always given the resulting presenter,
		/// and a replaced presenter is disposed last.
		/// </summary>
		public IModel ApplyModel(COMInterop.ModelType modelType,
			IModelParameters parameters, IModelEnablements enablements, IPropertyBag modelVisualSettings)
		{
			Log.Info("[DialogCOM::ApplyModel(modelType = {0}, parameters, enablements)]", modelType);
			SymbolModel model = ModelFactory.CreateSymbolModel(
				modelType.ConvertEnum<QUAREVIA.Trading.Parameters.ModelType>(),
				parameters, enablements);
			// The COM visual settings bag is wrapped so that the presenter reads and writes
			// settings through the ISettingsBag indexer.
			ISettingsBag settingsBag = new PropertyBagCOM(modelVisualSettings);
			// The previous presenter is kept so it can be disposed after the dialog has switched
			// to its replacement.
			SymbolModelPresenter oldPresenter = _symbolModelPresenter;
			// Because of short-circuit evaluation, ApplySymbolModel is tried only on an existing
			// presenter. A new presenter is built when there is none, or when To reports that the
			// model and settings could not be applied in place.
			if (_symbolModelPresenter == null ||
				!new ApplySymbolModel(model, settingsBag).To(_symbolModelPresenter))
			{
				// We should create new instance of presenter in case if the custom settings were changed
				_symbolModelPresenter = SymbolModelPresenterFactory.CreateSymbolModelPresenter(model, settingsBag);
				// subscribe and repeat request
				_symbolModelPresenter.SymbolColorsRequested +=
					raiseSymbolColorsRequested;
				_symbolModelPresenter.SymbolColorsChanged +=
					raiseSymbolColorsChanged;
				_symbolModelPresenter.FormatVolume +=
					OnFormatVolume;
				_symbolModelPresenter.ParseVolume +=
					OnParseVolume;
				_symbolModelPresenter.IncrementVolume +=
					OnIncrementVolume;

				// The handlers are attached before UpdateView, so any callbacks raised while the
				// view updates already reach the COM listeners.
				_symbolModelPresenter.UpdateView();
			}
			// Set model presenter to ITradingParametersDialog if model was created successfully
			// In other case will be thrown an exception during creation of model
			_target.SymbolModelPresenter = _symbolModelPresenter;

			// The old presenter is disposed only after the dialog holds the new one, so the dialog
			// never refers to a disposed presenter. When the same presenter was reused, it is left
			// alone.
			if (_symbolModelPresenter != oldPresenter)
			{
				DisposeUtility.Dispose(ref oldPresenter);
			}
			return new CreateModelControlInterface().From(model);
		}

		protected event MethodInvoker Activated;
		protected event MethodInvoker Deactivate;
		protected event MethodInvoker Closed;
		/// <summary>
		/// COM listeners receive the font size as the COM FontSize enum rather than as event args.
		/// </summary>
		public delegate void GlobalFontSizeChangedEventHandler(FontSize fontSize);
		protected event GlobalFontSizeChangedEventHandler GlobalFontSizeChanged;

		#endregion

		#region IModelView Members

		public void SetSymbolTooltip(string customSymbolTooltip)
		{
			_target.SetSymbolTooltip(customSymbolTooltip);
		}

		public bool Enabled
		{
			get { return _target.Enabled; }
			set { _target.Enabled = value; }
		}

		protected event MethodInvoker QFormulaActionRequested;

		protected event MethodInvoker ModelCommitRequested;

		private void raiseQFormulaActionRequested(object sender, EventArgs args)
		{
			if (QFormulaActionRequested != null)
		    QFormulaActionRequested();
		}

		private void raiseModelCommitRequested(object sender, EventArgs args)
		{
			if (ModelCommitRequested != null)
				ModelCommitRequested.Invoke();
		}

		/// <summary>
		/// The COM listener returns the pattern through an out parameter instead of through event
		/// args.
		/// </summary>
		protected delegate void ExecutionPatternRequestedEventHandler(out string executionPattern);

		protected event ExecutionPatternRequestedEventHandler ExecutionPatternRequested;

		/// <summary>
		/// The listener's out value is written directly into the ExecutionPattern field of args, so
		/// the dialog reads the pattern from the same args object once the event returns.
		/// </summary>
		private void raiseExecutionPatternRequested(object sender, ExecutionPatternRequestedEventArgs args)
		{
			if (ExecutionPatternRequested != null)
				ExecutionPatternRequested.Invoke(out args.ExecutionPattern);
		}

		protected delegate void SymbolColorsRequestedEventHandler(out int[] fixedSymbolColors,
			out int[] customSymbolColors);

		protected delegate void SymbolColorsChangedEventHandler(int[] customSymbolColors);

		protected event SymbolColorsRequestedEventHandler SymbolColorsRequested;

		protected event SymbolColorsChangedEventHandler SymbolColorsChanged;

		/// <summary>
		/// The color arrays change only when a COM listener exists; otherwise the caller's ref
		/// arrays come back as they were passed in. When a listener exists, the int arrays it
		/// returns are converted back to Color arrays and replace the caller's arrays.
		/// </summary>
		private void raiseSymbolColorsRequested(ref Color[] fixedSymbolColors, ref Color[] customSymbolColors)
		{
			if (SymbolColorsRequested != null)
			{
				int[] reversedFixedSymbolColors = fixedSymbolColors.Convert();
				int[] reversedCustomSymbolColors = customSymbolColors.Convert();
				SymbolColorsRequested(out reversedFixedSymbolColors, out reversedCustomSymbolColors);
				fixedSymbolColors = reversedFixedSymbolColors.Convert();
				customSymbolColors = reversedCustomSymbolColors.Convert();
			}
		}

		/// <summary>
		/// The changed custom colors go to COM listeners as an int array.
		/// </summary>
		private void raiseSymbolColorsChanged(Color[] customSymbolColors)
		{
			if (SymbolColorsChanged != null)
			{
				SymbolColorsChanged(customSymbolColors.Convert());
			}
		}

		protected event FormatVolumeEventHandler FormatVolume;
		protected event ParseVolumeEventHandler ParseVolume;
		protected event IncrementVolumeEventHandler IncrementVolume;

		/// <summary>
		/// The volume delegates mirror the presenter callbacks. Format returns its text through
		/// out, while parse and increment update the caller's ref values in place.
		/// </summary>
		protected delegate void FormatVolumeEventHandler(int legIndex, decimal volume, out string result);
		protected delegate void ParseVolumeEventHandler(
			int legIndex, string volume, ref decimal result, ref bool success);
		protected delegate void IncrementVolumeEventHandler(int legIndex, int increment, ref decimal volume);

		#endregion

		#region IContextHelpGetter Members

		protected delegate void ContextHelpRequestedEventHandler(IntPtr helpId);

		protected event ContextHelpRequestedEventHandler ContextHelpRequested;

		/// <summary>
		/// The help context is cast to IntPtr, which is the type the COM event carries.
		/// </summary>
		private void raiseContextHelpRequested(object sender, ContextHelpEventArgs args)
		{
			if (ContextHelpRequested != null)
				ContextHelpRequested.Invoke((IntPtr)args.Context);
		}

		#endregion

		private void subscribeToEvents()
		{
			// The Disposed handler is what finally detaches every handler and disposes the
			// presenter when the dialog goes away.
			_target.Disposed += handleDialogDisposed;

			_target.Activated += raiseActivated;
			_target.Deactivate += raiseDeactivate;
			_target.Shown += raiseTargetShown;
			_target.Closing += handleClosing;
			_target.Closed += raiseClosed;

			_target.GlobalFontSizeChanged += raiseGlobalFontSizeChanged;
			_target.QFormulaActionRequested += raiseQFormulaActionRequested;
			_target.ModelCommitRequested += raiseModelCommitRequested;
			_target.ExecutionPatternRequested +=
				raiseExecutionPatternRequested;
			_target.ContextHelpRequested +=
				raiseContextHelpRequested;
		}

		/// <summary>
		/// Each handler removed here mirrors one added in subscribeToEvents, so that the two
		/// methods cancel each other out.
		/// </summary>
		private void unsubscibeFromEvents()
		{
			_target.Disposed -= handleDialogDisposed;
			_target.Activated -= raiseActivated;
			_target.Deactivate -= raiseDeactivate;
			_target.Shown -= raiseTargetShown;
			_target.Closing -= handleClosing;
			_target.Closed -= raiseClosed;

			_target.GlobalFontSizeChanged -= raiseGlobalFontSizeChanged;
			_target.QFormulaActionRequested -= raiseQFormulaActionRequested;
			_target.ModelCommitRequested -= raiseModelCommitRequested;
			_target.ExecutionPatternRequested -=
				raiseExecutionPatternRequested;
			_target.ContextHelpRequested -=
				raiseContextHelpRequested;
		}

		private void raiseTargetShown(object sender, EventArgs args)
		{
			TargetShown.InvokeEventHandler(this, args);
		}

		private void raiseTargetClosing(object sender, EventArgs args)
		{
			TargetClosing.InvokeEventHandler(this, args);
		}

		/// <summary>
		/// The same CancelEventArgs instance is passed on to TargetClosing listeners as the event
		/// argument.
		/// </summary>
		private void handleClosing(object sender, CancelEventArgs args)
		{
			raiseTargetClosing(this, args);
		}

		/// <summary>
		/// Handlers are detached before the presenter is disposed, so that dialog events can no
		/// longer reach this wrapper afterwards.
		/// </summary>
		private void handleDialogDisposed(object sender, EventArgs args)
		{
			unsubscibeFromEvents();
			DisposeUtility.Dispose(ref _symbolModelPresenter);
		}

		private static IWin32Window wrapWindow(IntPtr ownerHandle)
		{
			if (ownerHandle == IntPtr.Zero)
				return null;
			return new Win32Window(ownerHandle);
		}

		/// <summary>
		/// The ref result is handed to the COM listener as out. Without a listener, the caller's
		/// result is left as passed in.
		/// </summary>
		private void OnFormatVolume(int legIndex, decimal volume, ref string result)
		{
			if (FormatVolume != null)
				FormatVolume(legIndex, volume, out result);
		}

		/// <summary>
		/// Without a listener, both result and success keep the caller's values, and those values
		/// act as the defaults.
		/// </summary>
		private void OnParseVolume(int legIndex, string volume, ref decimal result, ref bool success)
		{
			if (ParseVolume != null)
				ParseVolume(legIndex, volume, ref result, ref success);
		}

		private void OnIncrementVolume(int legIndex, int increment, ref decimal volume)
		{
			if (IncrementVolume != null)
				IncrementVolume(legIndex, increment, ref volume);
		}

		/// <summary>
		/// The wrapper does not own _target and never disposes it.
		/// </summary>
		private readonly ITradingParametersDialog _target;
		// dialog-specific symbol model presenter
		private SymbolModelPresenter _symbolModelPresenter;
	}
}
