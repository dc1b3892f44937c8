/*
 * Managed wrappers hold raw pointers to native objects and pass calls on to static Module1
 * functions, exposing them through the QUAREVIA contract interfaces. A proxy class lets native
 * code receive managed RFQ row callbacks through a target pointer that detach can clear. The
 * account selector, enablement provider and buy/sell button wrappers raise ordinary .NET events
 * and release their native state through the IDisposable pattern, while the two factories free
 * their native fonts on dispose. Many methods end with GC.KeepAlive(this), so the object stays
 * reachable until the native calls that read its fields have returned. The msclr.interop types
 * keep disposable objects in a context's list and dispose them together, and the string marshalers
 * hold unmanaged memory until they are disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Market.UI.ActiveRfq;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;

/// <summary>
/// StructLayout fixes the size at 704 bytes but declares only the first field, so managed code
/// treats the rest as opaque storage and reaches it only through pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 704)]
[UnsafeValueType]
[NativeCppClass]
internal struct ActiveRfqView
{
	private long _nativeStorage;

	/// <summary>
	/// Each handler forwards the row to a Module1 function together with the stored native pointer,
	/// and throws ArgumentNullException if the pointer was never set or has been cleared.
	/// </summary>
	public class delegate_proxy_type
	{
		private unsafe ActiveRfqView* m_p_native_target;

		public unsafe delegate_proxy_type(ActiveRfqView* pNativeTarget)
		{
			this.m_p_native_target = pNativeTarget;
		}

		/// <summary>
		/// Call this before the native target is destroyed, so that later callbacks throw instead
		/// of passing a dangling pointer to native code.
		/// </summary>
		public unsafe void detach()
		{
			this.m_p_native_target = null;
		}

		public unsafe void OnRespondButtonHit(RfqDataSet.RfqListRow row)
		{
			// Reading the field into a local once means a detach on another thread between the
			// check and the call cannot turn the passed pointer into null.
			ActiveRfqView* ptr = this.m_p_native_target;
			if (ptr == null)
			{
				throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
			}
			Module1.OnRfqRespondButtonHit(ptr, row);
			// Keeps the proxy reachable until the native handler has returned.
			GC.KeepAlive(this);
		}

		public unsafe void OnCurrentRowChanged(RfqDataSet.RfqListRow row)
		{
			ActiveRfqView* ptr = this.m_p_native_target;
			if (ptr == null)
			{
				throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
			}
			// The row-changed callback is routed to the native row-updated handler.
			Module1.OnRfqRowUpdated(ptr, row);
			GC.KeepAlive(this);
		}
	}
}

/// <summary>
/// An opaque 8-byte value handled only through pointers; assignment and release go to Module1
/// functions.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeValue
{
	private long _value;

	[SpecialName]
	public static unsafe void Assign(NativeValue* target, NativeValue* source)
	{
		// A null target makes assignment a no-op, and the source pointer is passed on as given.
		if (target != null)
		{
			Module1.MoveAssignLaunchInfo(target, source);
		}
	}

	[SpecialName]
	public static unsafe void Release(NativeValue* value)
	{
		// No null check is made here, so behaviour on null is whatever Module1.DestroyLaunchInfo
		// does.
		Module1.DestroyLaunchInfo(value);
	}
}

namespace DotNet.AccountSelector
{
	/// <summary>
	/// Creates one native font in its constructor, passes that same pointer to every selector that
	/// Create builds, and frees it in Dispose.
	/// </summary>
	internal sealed class CAccountSelectorFactory : MarshalByRefObject, IAccountSelectorFactory, IDisposable
	{
		private unsafe WTL.CLogFont* _accountSelectorFont;

		public unsafe CAccountSelectorFactory()
		{
			this._accountSelectorFont = Module1.createFont();
		}

		private unsafe void ReleaseFont()
		{
			// Nulling the field after the delete means a Create call after disposal passes a null
			// font pointer.
			Module1.delete((void*)this._accountSelectorFont, 60UL);
			this._accountSelectorFont = null;
		}

		public unsafe IAccountSelector Create(Control parentControl)
		{
			return new CAccountSelectorWrapper(this._accountSelectorFont, parentControl);
		}

		/// <summary>
		/// A null lease makes the remoting lifetime infinite, so the object is not disconnected
		/// while clients across an AppDomain boundary still hold a proxy.
		/// </summary>
		public sealed override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Only the disposing path frees the font.
		/// </summary>
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseFont();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			// Keeps the object reachable until the dispose work above has finished.
			GC.KeepAlive(this);
		}
	}
}

namespace DotNet.AccountSelector
{
	internal sealed partial class CAccountSelectorWrapper : UserControl, IAccountSelector
	{
		/// <summary>
		/// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
		/// calls cannot lose a handler.
		/// </summary>
		public event EventHandler<EventArgs> SelectedAccountsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._selectedAccountsChanged = (EventHandler<EventArgs>)Delegate.Combine(this._selectedAccountsChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._selectedAccountsChanged = (EventHandler<EventArgs>)Delegate.Remove(this._selectedAccountsChanged, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected void raise_SelectedAccountsChanged(object value0, EventArgs value1)
		{
			// Copying the delegate to a local means an unsubscribe on another thread after the
			// null check cannot cause a null invocation.
			EventHandler<EventArgs> eventHandler = this._selectedAccountsChanged;
			if (eventHandler != null)
			{
				eventHandler(value0, value1);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected sealed override bool ProcessDialogKey(Keys keyData)
		{
			Keys keys = keyData;
			// For Return, Escape, Up and Down the base chain is skipped and false is returned, so
			// a containing form's accept, cancel or arrow navigation does not consume these keys
			// and they go on to normal message dispatch.
			if (keys != Keys.Return && keys != Keys.Escape && keys != Keys.Up && keys != Keys.Down)
			{
				return base.ProcessDialogKey(keyData);
			}
			return false;
		}

		protected sealed override unsafe void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Native focus follows every managed focus gain.
			Module1.FocusAccountSelector(this._accountSelector);
			GC.KeepAlive(this);
		}

		protected sealed override unsafe void OnHandleCreated(EventArgs e)
		{
			// Native attach needs the window handle, so it happens once the handle exists; if
			// WinForms recreates the handle, this runs again and attaches again.
			base.OnHandleCreated(e);
			IntPtr handle = this.Handle;
			// The HWND value is reinterpreted as a pointer to the native window type.
			NativeWindowHandle* window = (NativeWindowHandle*)handle.ToPointer();
			Module1.AttachAccountSelector(this._accountSelector, window);
			NativeDocument* document = Module1.GetWindowDocument(window);
			// Cached so that later selection changes can push the picker context without looking
			// up the window again.
			this.m_document = document;
			Module1.UpdateAccountPickerContext(document, this._accountPickerContext);
			GC.KeepAlive(this);
		}

		private unsafe void onSelectedAccountsChanged()
		{
			this.raise_SelectedAccountsChanged(this, EventArgs.Empty);
			// Subscribers run first, then the picker context goes to the cached document, which
			// relies on OnHandleCreated having set m_document.
			Module1.UpdateAccountPickerContext(this.m_document, this._accountPickerContext);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The return inside try still runs the finally block, so base.Dispose(true)
					// runs even if DestroyNativeControls throws; the non-disposing path only
					// reaches the base class.
					this.DestroyNativeControls();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}

		public unsafe void SetEnabled([MarshalAs(UnmanagedType.U1)] bool enabled)
		{
			// Enabled state is set on the native data setter, not through the Control.Enabled
			// property.
			Module1.SetAccountSelectorEnabled(this._accountSelectorDataSetter, enabled);
			GC.KeepAlive(this);
		}

		public void SetTabIndex(int tabIndex)
		{
			base.TabIndex = tabIndex;
		}

		private EventHandler<EventArgs> _selectedAccountsChanged;

		private unsafe ZAccountSelector* _accountSelector;

		private unsafe CAccountPickerContext* _accountPickerContext;

		private unsafe CAccountSelectorDataSetter* _accountSelectorDataSetter;

		private GCHandle _onSelectedAccountsChangedGcHandle;

		/// <summary>
		/// Null until OnHandleCreated has run.
		/// </summary>
		private unsafe NativeDocument* m_document;
	}
}

namespace DotNet.EnablementProvider
{
	internal sealed partial class CEnablementProvider : MarshalByRefObject, IEnablementProvider, IDisposable
	{
		private EventHandler<EventArgs> _enablementChanged;

		private unsafe CEnablementObserver* _enablementObserver;

		private GCHandle _onEnablementChangedGcHandle;

		/// <summary>
		/// Uses the same synchronized add and remove pattern as the account selector event.
		/// </summary>
		public event EventHandler<EventArgs> EnablementChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._enablementChanged = (EventHandler<EventArgs>)Delegate.Combine(this._enablementChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._enablementChanged = (EventHandler<EventArgs>)Delegate.Remove(this._enablementChanged, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected void raise_EnablementChanged(object value0, EventArgs value1)
		{
			EventHandler<EventArgs> eventHandler = this._enablementChanged;
			if (eventHandler != null)
			{
				eventHandler(value0, value1);
			}
		}

		/// <summary>
		/// Raises EnablementChanged with this provider as sender and empty arguments.
		/// </summary>
		private void onEnablementChanged()
		{
			this.raise_EnablementChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// An infinite remoting lease, as for the other MarshalByRefObject types here.
		/// </summary>
		public sealed override object InitializeLifetimeService()
		{
			return null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderFillsStudyEnabled()
		{
			// Each study check below calls isEnabled with first argument 36 and a distinct second
			// argument; the pair is passed on unchanged.
			return this.isEnabled(36, 73);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderFillQtyStudyEnabled()
		{
			return this.isEnabled(36, 95);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsAggressiveFillQtyStudyEnabled()
		{
			return this.isEnabled(36, 96);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsPassiveFillQtyStudyEnabled()
		{
			return this.isEnabled(36, 97);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderAverageFillPriceStudyEnabled()
		{
			return this.isEnabled(36, 92);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderFracOfDailyVolumeStudyEnabled()
		{
			return this.isEnabled(36, 74);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaArrivalAskPxStudyEnabled()
		{
			return this.isEnabled(36, 75);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaArrivalBidPxStudyEnabled()
		{
			return this.isEnabled(36, 76);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaArrivalMidPxStudyEnabled()
		{
			return this.isEnabled(36, 77);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaTerminalAskPxStudyEnabled()
		{
			return this.isEnabled(36, 78);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaTerminalBidPxStudyEnabled()
		{
			return this.isEnabled(36, 79);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaTerminalMidPxStudyEnabled()
		{
			return this.isEnabled(36, 80);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaMidRetBpsStudyEnabled()
		{
			return this.isEnabled(36, 81);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaSpreadBpsStudyEnabled()
		{
			return this.isEnabled(36, 82);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaSpreadCurrStudyEnabled()
		{
			return this.isEnabled(36, 83);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaIntervalVolStudyEnabled()
		{
			return this.isEnabled(36, 84);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaIntervalVwapStudyEnabled()
		{
			return this.isEnabled(36, 85);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaIntervalVolInLimitStudyEnabled()
		{
			return this.isEnabled(36, 86);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaIntervalVwapInLimitStudyEnabled()
		{
			return this.isEnabled(36, 87);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaIntervalTwapStudyEnabled()
		{
			return this.isEnabled(36, 88);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaParticipationRateStudyEnabled()
		{
			return this.isEnabled(36, 89);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaArrivalMidSlipBpsStudyEnabled()
		{
			return this.isEnabled(36, 90);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaVwapSlipBpsStudyEnabled()
		{
			return this.isEnabled(36, 91);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTcaMetricEnabled()
		{
			return this.isEnabled(36, 32);
		}

		/// <summary>
		/// Starts from GlobalCanView, which every result contains, and only considers the other
		/// flags when isEnabled(1, 90) holds; for example, if (1, 90) and (1, 37) hold but (1, 31)
		/// does not, the result is GlobalCanView | FxPriceTrigger.
		/// </summary>
		public AlertEnablements GetAlertEnablements()
		{
			AlertEnablements alertEnablements = AlertEnablements.GlobalCanView;
			if (this.isEnabled(1, 90))
			{
				AlertEnablements alertEnablements2;
				if (!this.isEnabled(1, 31))
				{
					alertEnablements2 = alertEnablements;
				}
				else
				{
					alertEnablements2 = (alertEnablements | AlertEnablements.GlobalPhoneAndEmail);
				}
				alertEnablements = alertEnablements2;
				// The FX price trigger check does not depend on the phone and email check.
				if (this.isEnabled(1, 37))
				{
					alertEnablements |= AlertEnablements.FxPriceTrigger;
				}
			}
			return alertEnablements;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsAnalyticsInMonitorEnabled()
		{
			// The monitor checks use first argument 1, the same as the alert checks.
			return this.isEnabled(1, 235);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsLabelInMonitorEnabled()
		{
			return this.isEnabled(1, 206);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsTradingInMonitorEnabled()
		{
			return this.isEnabled(1, 219);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderPlacementFromNonSstSpreadsheetEnabled()
		{
			// The spreadsheet order checks and the two checks after them use first argument 47.
			return this.isEnabled(47, 3);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderModificationFromNonSstSpreadsheetEnabled()
		{
			return this.isEnabled(47, 4);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderCancellationFromNonSstSpreadsheetEnabled()
		{
			return this.isEnabled(47, 5);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOrderPlaceInQueueEnabled()
		{
			return this.isEnabled(47, 25);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsDetailedDomViewEnabled()
		{
			return this.isEnabled(47, 24);
		}

		/// <summary>
		/// Only the disposing path releases the native observer; the non-disposing path does
		/// nothing.
		/// </summary>
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseObserver();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}

namespace DotNet.IniFile
{
	/// <summary>
	/// An IIniFile whose remoting lease never expires, with no fields of its own.
	/// </summary>
	public class CIniFile : MarshalByRefObject, IIniFile
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public CIniFile()
		{
		}
	}
}

namespace DotNet.MetricReporter
{
	/// <summary>
	/// An IMetricReporter whose remoting lease never expires, with no fields of its own.
	/// </summary>
	internal sealed class CMetricReporter : MarshalByRefObject, IMetricReporter
	{
		public sealed override object InitializeLifetimeService()
		{
			return null;
		}

		public CMetricReporter()
		{
		}
	}
}

namespace msclr.interop
{
	/// <summary>
	/// Base class of the two string marshaling helpers below; _Needs_Context is a static flag
	/// initialised to true.
	/// </summary>
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		public static bool _Needs_Context = true;
	}
}

/// <summary>
/// Owns the buffer pointed to by _ptr and frees it with Module1.FreeMemory.
/// </summary>
internal class NativeAnsiBuffer : msclr.interop.context_node_base, IDisposable
{
	private unsafe sbyte* _ptr;

	private unsafe void DestroyBuffer()
	{
		Module1.FreeMemory((void*)this._ptr);
		GC.KeepAlive(this);
	}

	private unsafe void FinalizeBuffer()
	{
		Module1.FreeMemory((void*)this._ptr);
		GC.KeepAlive(this);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both branches free the same pointer; the non-disposing one only goes through
		// FinalizeBuffer to do so.
		if (disposing)
		{
			Module1.FreeMemory((void*)this._ptr);
			GC.KeepAlive(this);
			return;
		}
		this.FinalizeBuffer();
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

internal class UnicodeStringMarshaler : msclr.interop.context_node_base, IDisposable
{
	private IntPtr _ip;

	/// <summary>
	/// StringToHGlobalUni copies the string as null-terminated UTF-16 into unmanaged memory, and
	/// the pointer written to *_to_object stays valid only until this object is disposed; for a
	/// null string it returns IntPtr.Zero, so the caller receives a null pointer.
	/// </summary>
	public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
	{
		IntPtr intPtr = Marshal.StringToHGlobalUni(_from_object);
		this._ip = intPtr;
		*_to_object = (char*)this._ip.ToPointer();
		GC.KeepAlive(this);
	}

	private void DestroyString()
	{
		this.FreeString();
	}

	private void FreeString()
	{
		// The zero check means nothing is freed when the input string was null.
		if (this._ip != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(this._ip);
		}
		GC.KeepAlive(this);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both branches free the string the same way.
		if (disposing)
		{
			this.FreeString();
			return;
		}
		this.FreeString();
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

namespace msclr.interop
{
	/// <summary>
	/// Disposing the context disposes every entry of _clean_up_list that implements IDisposable and
	/// skips the others.
	/// </summary>
	internal class marshal_context : IDisposable
	{
		public marshal_context()
		{
		}

		private void CleanUp()
		{
			// Entries are disposed in list order, first added first, and an empty list does
			// nothing.
			LinkedList<object>.Enumerator enumerator = this._clean_up_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					IDisposable disposable = enumerator.Current as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				while (enumerator.MoveNext());
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Nothing is cleaned up on the non-disposing path.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.CleanUp();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Readonly, so the list reference is fixed, but entries can still be added to it after
		/// construction.
		/// </summary>
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();
	}
}

namespace FxQuoteboard.BuySellButton
{
	internal sealed partial class CFxQuoteboardBuySellButtonWrapper : IBuySellButton
	{
		private EventHandler<OrderPlacementRequestedEventArgs> _orderPlacementRequested;

		private unsafe CFxQuoteboardBuySellButtonDataProvider* _provider;

		private unsafe CFxQuoteboardBuySellButton* _button;

		private GCHandle _onOrderPlacementRequestedGcHandle;

		public event EventHandler<OrderPlacementRequestedEventArgs> OrderPlacementRequested
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._orderPlacementRequested = (EventHandler<OrderPlacementRequestedEventArgs>)Delegate.Combine(this._orderPlacementRequested, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._orderPlacementRequested = (EventHandler<OrderPlacementRequestedEventArgs>)Delegate.Remove(this._orderPlacementRequested, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected void raise_OrderPlacementRequested(object value0, OrderPlacementRequestedEventArgs value1)
		{
			EventHandler<OrderPlacementRequestedEventArgs> eventHandler = this._orderPlacementRequested;
			if (eventHandler != null)
			{
				eventHandler(value0, value1);
			}
		}

		/// <summary>
		/// The provider is updated first and the button is refreshed second, so the refresh runs
		/// after the new state has been set.
		/// </summary>
		public unsafe void SetAccount(int gatewayAccountId)
		{
			Module1.SetProviderAccount(this._provider, gatewayAccountId);
			// The concrete button pointer is cast to the base button type that the refresh call
			// takes.
			Module1.RefreshBuySellButton((ZBuySellButton*)this._button);
			GC.KeepAlive(this);
		}

		public unsafe void OnPreferencesChanged()
		{
			Module1.OnProviderPreferencesChanged(this._provider);
			Module1.RefreshBuySellButton((ZBuySellButton*)this._button);
			GC.KeepAlive(this);
		}

		public unsafe void OnEnablementChanged()
		{
			Module1.OnProviderEnablementChanged(this._provider);
			Module1.RefreshBuySellButton((ZBuySellButton*)this._button);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Any value other than ButtonModePrice, including values outside the enum, maps to Action.
		/// </summary>
		private static EBuySellButtonMode convertButtonMode(ButtonMode mode)
		{
			if (mode == ButtonMode.ButtonModeAction)
			{
				return EBuySellButtonMode.EBuySellButtonMode_Action;
			}
			if (mode != ButtonMode.ButtonModePrice)
			{
				return EBuySellButtonMode.EBuySellButtonMode_Action;
			}
			return EBuySellButtonMode.EBuySellButtonMode_Price;
		}

		/// <summary>
		/// Values that are not listed fall back to None, the same as MarketDirectionNone.
		/// </summary>
		private static EMarketDirection convertMarketDirection(MarketDirection marketDirection)
		{
			switch (marketDirection)
			{
			case MarketDirection.MarketDirectionNone:
				return EMarketDirection.EMarketDirection_None;
			case MarketDirection.MarketDirectionUp:
				return EMarketDirection.EMarketDirection_Up;
			case MarketDirection.MarketDirectionDown:
				return EMarketDirection.EMarketDirection_Down;
			}
			return EMarketDirection.EMarketDirection_None;
		}

		/// <summary>
		/// Values that are not listed fall back to None, the same as LastTradeTypeNone.
		/// </summary>
		private static ELastTradeType convertLastTradeType(LastTradeType lastTradeType)
		{
			switch (lastTradeType)
			{
			case LastTradeType.LastTradeTypeNone:
				return ELastTradeType.ELastTradeType_None;
			case LastTradeType.LastTradeTypeBid:
				return ELastTradeType.ELastTradeType_Bid;
			case LastTradeType.LastTradeTypeAsk:
				return ELastTradeType.ELastTradeType_Ask;
			}
			return ELastTradeType.ELastTradeType_None;
		}

		/// <summary>
		/// Maps the native side enum to the contract one; values that are not listed fall back to
		/// OrderSideSell.
		/// </summary>
		private static OrderSide convertOrderSide(eOMOrderSide orderSide)
		{
			switch (orderSide)
			{
			case eOMOrderSide.AtsSell:
				return OrderSide.OrderSideSell;
			case eOMOrderSide.AtsBuy:
				return OrderSide.OrderSideBuy;
			case eOMOrderSide.AtsSellShort:
				return OrderSide.OrderSideSellShort;
			}
			return OrderSide.OrderSideSell;
		}

		/// <summary>
		/// Maps the twelve listed actions one to one; any other value falls back to
		/// PlaceOrderActionLimitIsoSell, the same result as the last case.
		/// </summary>
		private static PlaceOrderAction convertPlaceOrderAction(EPlaceOrderAction action)
		{
			switch (action)
			{
			case EPlaceOrderAction.EPlaceOrderAction_MarketBuy:
				return PlaceOrderAction.PlaceOrderActionMarketBuy;
			case EPlaceOrderAction.EPlaceOrderAction_MarketSell:
				return PlaceOrderAction.PlaceOrderActionMarketSell;
			case EPlaceOrderAction.EPlaceOrderAction_MarketPeggedBuy:
				return PlaceOrderAction.PlaceOrderActionMarketPeggedBuy;
			case EPlaceOrderAction.EPlaceOrderAction_MarketPeggedSell:
				return PlaceOrderAction.PlaceOrderActionMarketPeggedSell;
			case EPlaceOrderAction.EPlaceOrderAction_MarketIsoBuy:
				return PlaceOrderAction.PlaceOrderActionMarketIsoBuy;
			case EPlaceOrderAction.EPlaceOrderAction_MarketIsoSell:
				return PlaceOrderAction.PlaceOrderActionMarketIsoSell;
			case EPlaceOrderAction.EPlaceOrderAction_LimitBuy:
				return PlaceOrderAction.PlaceOrderActionLimitBuy;
			case EPlaceOrderAction.EPlaceOrderAction_LimitSell:
				return PlaceOrderAction.PlaceOrderActionLimitSell;
			case EPlaceOrderAction.EPlaceOrderAction_LimitPeggedBuy:
				return PlaceOrderAction.PlaceOrderActionLimitPeggedBuy;
			case EPlaceOrderAction.EPlaceOrderAction_LimitPeggedSell:
				return PlaceOrderAction.PlaceOrderActionLimitPeggedSell;
			case EPlaceOrderAction.EPlaceOrderAction_LimitIsoBuy:
				return PlaceOrderAction.PlaceOrderActionLimitIsoBuy;
			case EPlaceOrderAction.EPlaceOrderAction_LimitIsoSell:
				return PlaceOrderAction.PlaceOrderActionLimitIsoSell;
			default:
				return PlaceOrderAction.PlaceOrderActionLimitIsoSell;
			}
		}

		/// <summary>
		/// Only the disposing path releases the native button.
		/// </summary>
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseNativeButton();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}

namespace FxQuoteboard.BuySellButton
{
	internal sealed class CFxQuoteboardBuySellButtonWrapperFactory : MarshalByRefObject, IBuySellButtonFactory, IDisposable
	{
		/// <summary>
		/// Null once ReleaseFonts has run.
		/// </summary>
		private unsafe NativeFontCollection* _fonts;

		private unsafe void ReleaseFonts()
		{
			// The contents are destroyed before the memory block is freed, and clearing the field
			// makes a second call skip both steps.
			NativeFontCollection* fonts = this._fonts;
			if (fonts != null)
			{
				Module1.DestroyWq((NativeFontSet*)fonts);
				Module1.delete((void*)fonts, 16UL);
			}
			this._fonts = null;
		}

		public sealed override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Button types that are not listed fall back to Bid.
		/// </summary>
		private static ZBuySellButton.EButtonType convertButtonType(ButtonType type)
		{
			switch (type)
			{
			case ButtonType.ButtonTypeBid:
				return ZBuySellButton.EButtonType.EButtonType_Bid;
			case ButtonType.ButtonTypeAsk:
				return ZBuySellButton.EButtonType.EButtonType_Ask;
			}
			return ZBuySellButton.EButtonType.EButtonType_Bid;
		}

		/// <summary>
		/// Only the disposing path frees the fonts.
		/// </summary>
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseFonts();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
