/*
 * Exposes a symbol group form to COM clients and relays the form's requests back to a COM host.
 * The host has to be set through SetHost before either Show method runs, since both verify it.
 * Calls from the form arrive through ISymbolGroupProvider. They are converted from control types
 * to COM types and forwarded to the host. Symbol resolution is asynchronous: the host is handed
 * this wrapper as the callback, and its success or failure call is converted and raised as the
 * ResolveSymbolCompleted event. The form is created in the constructor and released in Dispose.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Framework.UI.Gadgets;
using QUAREVIA.Market.UI.Preferences.COMConvertors;
using QUAREVIA.Market.UI.Preferences.COMContract;
using QUAREVIA.Market.UI.SymbolGroup.Controls;
using QUAREVIA.Market.UI.SymbolGroup.COMContract;
using AppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;

namespace QUAREVIA.Market.UI.SymbolGroup.COM
{
	/// <summary>
	/// Wrapper class that exposes SymbolGroupControl to COM clients.
	/// </summary>
	public sealed class SymbolGroupFormWrapper : ISymbolGroup, ISymbolResolutionCallback, ISymbolGroupProvider, IDisposable
	{
		/// <summary>
		/// Owned by this wrapper: created once in the constructor and disposed and set to null in
		/// Dispose.
		/// </summary>
		SymbolGroupForm _form;

		/// <summary>
		/// Provider calls forward to it without checking it, so SetHost has to run before the form
		/// triggers any of them.
		/// </summary>
		ISymbolGroupHost _host;
		/// <summary>
		/// Backing delegate for ResolveSymbolCompleted; its add and remove accessors lock on this
		/// instance.
		/// </summary>
		EventHandler<ResolveSymbolCompletedEventArgs> _resolveSymbolCompleted;

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolGroupFormWrapper"/> class.
		/// </summary>
		public SymbolGroupFormWrapper()
		{
			// Branding is set up once per process; if it was already initialized, the existing
			// brand and window frame icon stay.
			if (!BrandingHelper.Instance.Initialized)
			{
				BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
				WindowFrame.BrandingIcon = BrandingHelper.Instance.Icon;
			}

			createFormInstance();
		}

		#region ISymbolGroup Members

		void ISymbolGroup.SetHost(ISymbolGroupHost host)
		{
			if (host == null)
				throw new ArgumentNullException("host");

			_host = host;
		}

		void ISymbolGroup.ShowNewGroup()
		{
			QUAREVIAUtils.Verify(_host != null, "The symbol group host must be set.");
			_form.SetNewGroup();
			showModelessForm();
		}

		void ISymbolGroup.ShowExistingGroup(ref COMContract.GroupInfo group)
		{
			QUAREVIAUtils.Verify(_host != null, "The symbol group host must be set.");
			// The conversion copies only the name and the read-only flag into the control's group
			// type.
			QUAREVIA.Market.UI.SymbolGroup.Controls.GroupInfo gi = SymbolGroupCOMTypesConverter.GetGroup(group);
			_form.SetExistingGroup(gi);
			showModelessForm();
		}

		void ISymbolGroup.UpdateCurrentGroup()
		{
			_form.UpdateCurrentGroup();
		}

		void ISymbolGroup.SetLocationSizePreferences(ref LocationSizePreferences preferences)
		{
			// Takes effect as given because the form's StartPosition is Manual.
			_form.SetBounds(preferences.X, preferences.Y,
				preferences.Width, preferences.Height);
		}

		/// <summary>
		/// All four fields of the out struct are assigned from the form's current bounds.
		/// </summary>
		void ISymbolGroup.GetLocationSizePreferences(out LocationSizePreferences preferences)
		{
			preferences.X = _form.Left;
			preferences.Y = _form.Top;
			preferences.Width = _form.Width;
			preferences.Height = _form.Height;
		}

		int ISymbolGroup.SymbolCountLimit
		{
			get { return _form.SymbolCountLimit; }
			set { _form.SymbolCountLimit = value; }
		}

		string ISymbolGroup.GetCurrentSymbolGroupName()
		{
			return _form.GetCurrentSymbolGroupName();
		}

        AppearanceStyle ISymbolGroup.AppearanceStyle
        {
            get
            {
                return QUAREVIA.Market.UI.Preferences.COMConvertors.AppearanceStyleConvertor.ConvertToCOM(_form.AppearanceStyle);
            }
            set
            {
                _form.AppearanceStyle = QUAREVIA.Market.UI.Preferences.COMConvertors.AppearanceStyleConvertor.ConvertFromCOM(value);
            }
        }

	    int ISymbolGroup.SymbolGroupNameMaxLength
	    {
	        get { return _form.SymbolGroupNameMaxLength; }
            set { _form.SymbolGroupNameMaxLength = value; }
	    }

		#endregion

		#region ISymbolResolutionCallback Members

		void ISymbolResolutionCallback.OnSymbolResolved(string proposedName, ref COMContract.SymbolInfo symbol)
		{
			// The converter upper-cases Name and DisplayName, so "msft" becomes "MSFT"; a null or
			// empty value becomes an empty string, while Description is passed unchanged.
			Controls.SymbolInfo si = SymbolGroupCOMTypesConverter.GetSymbol(symbol);
			var eventArgs = new ResolveSymbolCompletedEventArgs(proposedName, si);
	
			onResolveSymbolCompleted(eventArgs);
		}

		/// <summary>
		/// The failure path raises the same event type, adding the error message to the converted
		/// display info.
		/// </summary>
		void ISymbolResolutionCallback.OnSymbolResolutionFailed(string proposedName, ref COMContract.SymbolInfo displayInfo,
			string errorMessage)
		{
			Controls.SymbolInfo di = SymbolGroupCOMTypesConverter.GetSymbol(displayInfo);
			var eventArgs = new ResolveSymbolCompletedEventArgs(proposedName, di, errorMessage);

			onResolveSymbolCompleted(eventArgs);
		}

		#endregion

		#region ISymbolGroupProvider Members

		void ISymbolGroupProvider.AddGroup(string groupName, Controls.SymbolInfo[] symbolNames)
		{
			// This direction copies names as they are, without upper-casing.
			COMContract.SymbolInfo[] nn = SymbolGroupCOMTypesConverter.GetSymbolsCOM(symbolNames);
			_host.AddGroup(groupName, nn);
		}

		void ISymbolGroupProvider.DeleteGroup(string groupName)
		{
			_host.DeleteGroup(groupName);
		}

		void ISymbolGroupProvider.ChangeGroup(string groupNameOld, string groupNameNew, Controls.SymbolInfo[] symbolNames)
		{
			COMContract.SymbolInfo[] nn = SymbolGroupCOMTypesConverter.GetSymbolsCOM(symbolNames);
			_host.ChangeGroup(groupNameOld, groupNameNew, nn);
		}

		Controls.SymbolInfo[] ISymbolGroupProvider.GetGroupSymbols(string groupName)
		{
			// Starts as an empty array, so a host that leaves the ref argument unchanged yields an
			// empty result.
			COMContract.SymbolInfo[] symbols = new COMContract.SymbolInfo[0];
			_host.GetGroupSymbols(groupName, ref symbols);

			return SymbolGroupCOMTypesConverter.GetSymbols(symbols);
		}

		Controls.GroupInfo[] ISymbolGroupProvider.GetGroups()
		{
			COMContract.GroupInfo[] groups = new COMContract.GroupInfo[0];
			_host.GetGroups(ref groups);

			return SymbolGroupCOMTypesConverter.GetGroups(groups);
		}

		void ISymbolGroupProvider.ResolveSymbolAsync(bool isCommodity, string proposedName)
		{
			// Passing this as the callback routes the host's answer to OnSymbolResolved or
			// OnSymbolResolutionFailed.
			_host.AsyncResolveSymbol(isCommodity, proposedName, this);
		}

		event EventHandler<ResolveSymbolCompletedEventArgs> ISymbolGroupProvider.ResolveSymbolCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _resolveSymbolCompleted += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _resolveSymbolCompleted -= value; }
		}

		void ISymbolGroupProvider.LaunchTradeInterface(string symbolName)
		{
			_host.LaunchTradeInterface(symbolName);
		}

		void ISymbolGroupProvider.SymbolGroupFormClosed()
		{
			_host.SymbolGroupFormClosed();
		}

		#endregion

		#region Private Methods

		void onResolveSymbolCompleted(ResolveSymbolCompletedEventArgs e)
		{
			// With no subscribers, the resolution result is dropped.
			if (_resolveSymbolCompleted != null)
				_resolveSymbolCompleted(this, e);
		}

		void createFormInstance()
		{
			_form = new SymbolGroupForm(this);
			// Manual start position keeps the bounds set through SetLocationSizePreferences rather
			// than letting Show place the form.
			_form.StartPosition = FormStartPosition.Manual;
			// KeyPreview lets onFormKeyDown see Tab before the focused control does.
			_form.KeyPreview = true;
			_form.KeyDown += onFormKeyDown;
		}

		void showModelessForm()
		{
			// Only the first show sets position and owner; later calls just bring the open form to
			// the front.
			if (!_form.Visible)
			{
				WindowPositioningHelper.CorrectPosition(_form);
				_form.Show(new MainWindowWrapper());
			}

			_form.Activate();
		}

		/// <summary>
		/// Moves focus to the next (or, with Shift, the previous) selectable control when Tab is pressed on the form.
		/// </summary>
		void onFormKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Tab)
			{
				Control originalenabledControl = _form.ActiveControl;
				Control nextControl = _form.ActiveControl;
				// Walks the tab order and stops at the first selectable control. For example, with
				// A active, B disabled and C enabled, Tab skips B and stops at C; the loop also
				// stops if the walk returns to the starting control.
				do
				{
					nextControl = _form.GetNextControl(nextControl, !e.Shift);
					if (nextControl != null && nextControl.CanSelect)
						break;
				}
				while (nextControl != originalenabledControl);

				// If no other control is selectable, the walk ends back at the original control,
				// which regains focus if it can be selected.
				if (nextControl != null && nextControl.CanSelect)
					nextControl.Focus();
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// The null check and reset make a second Dispose call do nothing.
			if (_form != null)
			{
				_form.Dispose();
				_form = null;
			}
		}

		#endregion

		/// <summary>
		/// Supplies the process's main window as the owner passed to Show.
		/// </summary>
		class MainWindowWrapper : IWin32Window
		{
			#region IWin32Window Members

			IntPtr IWin32Window.Handle
			{
				get
				{
					// The handle is read each time it is requested rather than cached. Mono reports
					// none; there the process's first visible form is its main window.
					IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
					foreach (Form form in Application.OpenForms)
						if (handle == IntPtr.Zero && form.Visible)
							return form.Handle;
					return handle;
				}
			}

			#endregion
		}
	}
}
