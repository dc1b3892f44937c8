/*
 * Carries messages between this process and its parent process through Win32 window messages.
 * Incoming data arrives as WM_COPYDATA on the given control's window, whose procedure is replaced
 * by windowProc. Copies from the parent process become SupervisorMessage objects raised through
 * MessageReceived, and other messages fall through to the previous procedure. Outgoing
 * notifications are posted to the parent's main window under a registered message id, and are
 * skipped if either the window or the id was not obtained at construction. Subclassing is applied
 * at construction when a handle exists and again when a handle is created; it is removed when the
 * handle is destroyed.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor;
using QUAREVIA.News.Utility;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.News.System.SplashScreen.Client.Supervisor
{
	public sealed class SupervisorMessageProxy : ISupervisorMessageProxy
	{
		#region Public Events

		#region ISupervisorMessageProxy Members

		public event DataEventHandler<SupervisorMessage> MessageReceived;

		#endregion

		#endregion

		#region Public Methods

		#region ISupervisorMessageProxy Members

		public void SendMessage(SplashMessageType messageType)
		{
			// Both values are fixed in the constructor; when either is missing the call does
			// nothing. PostMessage queues the type in wParam and returns without waiting for the
			// parent.
			if( _parentProcessWnd != IntPtr.Zero && _intertaskMessage != 0 )
			{
				Log.Info( "[{0}]: SendMessage({1})", GetType().Name, messageType );
				Win32.PostMessage( _parentProcessWnd, _intertaskMessage, (IntPtr)(int)messageType, IntPtr.Zero );
			}
		}

		#endregion

		#endregion

		#region Constructors if any

		public SupervisorMessageProxy(Control control, Process parentProcess)
		{
			Log.Info("[{0}]: Constructing", GetType().Name);
			_control = Guard.ArgumentNotNull(control, "control");
			_parentProcessId = Guard.ArgumentNotNull( parentProcess, "parentProc" ).Id;
			_parentProcessWnd = FormUtil.FindMainQuareviaWindow(_parentProcessId);
			_intertaskMessage = Win32.RegisterWindowMessage( "QUAREVIA Splash Screen" );
			if( _parentProcessWnd == IntPtr.Zero || _intertaskMessage == 0 )
			{
				Log.Error("[{0}]: Constructing: Unable to send messages - _parentProcessWnd={1} _intertaskMessage={2}", GetType().Name, _parentProcessWnd, _intertaskMessage);
			}

			// The delegate is kept in a field so it stays reachable while native code holds the
			// function pointer made from it.
			_newCallback = windowProc;

			startSubclassing();

			// A handle created later is subclassed through control_OnHandleCreated.
			_control.HandleCreated += control_OnHandleCreated;
			_control.HandleDestroyed += control_OnHandleDestroyed;
			Log.Info("[{0}]: Constructed", GetType().Name);
		}

		private void control_OnHandleDestroyed(object sender, EventArgs e)
		{
			Log.Info("[{0}]: control_OnHandleDestroyed", GetType().Name);
			stopSubclassing();
			// Both handle handlers are detached here, so a handle created after this one is
			// destroyed is not subclassed.
			_control.HandleCreated -= control_OnHandleCreated;
			_control.HandleDestroyed -= control_OnHandleDestroyed;
		}

		private void control_OnHandleCreated(object sender, EventArgs e)
		{
			Log.Info("[{0}]: control_OnHandleCreated", GetType().Name);
			startSubclassing();
		}

		#endregion

		#region Private

		private readonly Control _control;
		/// <summary>
		/// Holds the procedure that windowProc replaced; zero means the control is not subclassed.
		/// </summary>
		private nint _oldWndProc = IntPtr.Zero;
		private readonly Win32.WndProcCallback _newCallback;
		private readonly int _parentProcessId;
		private readonly int _intertaskMessage;
		private readonly nint _parentProcessWnd;

		private bool _isControlSubclassed
		{
			get { return _oldWndProc != IntPtr.Zero; }
		}

		private bool _isControlReadyForSubclassing
		{
			get { return _control.IsHandleCreated; }
		}

		private nint windowProc(nint hwnd, uint msg, nint wParam, nint lParam)
		{
			// Messages for any other window go to DefWindowProc instead of the saved procedure.
			if (_control.IsHandleCreated && hwnd == _control.Handle)
			{
				if (msg == FormUtil.WM_COPYDATA)
				{
					// wParam is read as the sender's process id, and only copies from the parent
					// process are accepted.
					int senderProcessId = (int)wParam;
					if (senderProcessId == _parentProcessId)
					{
						Log.Info("[{0}]: windowProc - Received new message - hwnd={1}, wParam={2}, lParam={3}", GetType().Name, hwnd, wParam, lParam);
						var message = marshalCopyDataMessage(lParam);
						if (message != null)
						{
							onMessageReceived(message);
							// Returning TRUE reports the copy as handled. Copies from other
							// senders and unrecognised data fall through to the original
							// procedure.
							return Win32.TRUE;
						}
					}
					else
					{
						Log.Error("[{0}]: windowProc - Message from an unknown process recieved. Possible process id {1}", GetType().Name, senderProcessId);
					}
				}
				return Win32.CallWindowProc(_oldWndProc, hwnd, msg, wParam, lParam);
			}

			return Win32.DefWindowProc(hwnd, msg, wParam, lParam);
		}

		private SupervisorMessage marshalCopyDataMessage(nint copyDataPtr)
		{
			SupervisorMessage message = null;
			Win32.COPYDATASTRUCT copyData;
			try
			{
				copyData = (Win32.COPYDATASTRUCT)Marshal.PtrToStructure(copyDataPtr, typeof(Win32.COPYDATASTRUCT));
			}
			catch (ArgumentException ex)
			{
				Log.Error(ex, "[{0}]: exception during demarshaling", GetType().Name);
				return null;
			}
			// dwData is cast through uint to int, keeping its low 32 bits, and checked against the
			// defined SupervisorMessageType values. An undefined value yields null, so windowProc
			// forwards the message instead.
			if (Enum.IsDefined(typeof(SupervisorMessageType), (int)(uint)copyData.dwData))
			{
				// lpData is kept as a raw pointer; SupervisorMessageProcessor decodes it according
				// to the type.
				message = new SupervisorMessage((SupervisorMessageType)(int)(uint)copyData.dwData, copyData.lpData);
			}
			else
			{
				Log.Error("[{0}]: proxy_OnMessageReceived - Wrong enum value {1}", GetType().Name, copyData.dwData);
			}
			return message;
		}

		private void startSubclassing()
		{
			Log.Info("[{0}]: startSubclassing", GetType().Name);
			
			if (!_isControlReadyForSubclassing)
			{
				Log.Debug("[{0}]: Control is not ready for subclassing", GetType().Name);
				return;
			}

			if (!_isControlSubclassed)
			{
				Win32.SetWindowLong(_control.Handle, Win32.GWL_HWNDPARENT, new IntPtr(FormUtil.QUAREVIA_MAGIC));
				// SetWindowLong returns the previous procedure. It is saved both to forward
				// unhandled messages and to mark the control as subclassed.
				_oldWndProc = Win32.SetWindowLong(_control.Handle, Win32.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate<Win32.WndProcCallback>(_newCallback));
			}
			else
			{
				Log.Error("Can't start subclassing twice");
			}
		}

		private void stopSubclassing()
		{
			Log.Info("[{0}]: stop subclassing", GetType().Name);
			
			// Without a handle nothing is restored, and _oldWndProc keeps its value.
			if (!_isControlReadyForSubclassing)
			{
				Log.Debug("[{0}]: Control is not ready for subclassing", GetType().Name);
				return;
			}
			
			if (_isControlSubclassed)
			{
				Win32.SetWindowLong(_control.Handle, Win32.GWL_WNDPROC, _oldWndProc);
				// Clearing the saved procedure lets startSubclassing run again.
				_oldWndProc = IntPtr.Zero;
			}
		}

		private void onMessageReceived(SupervisorMessage message)
		{
			Log.Debug("[{0}]: onMessageReceived", GetType().Name);

			var handler = MessageReceived;
			if(handler != null)
			{
				handler(this, new DataEventArgs<SupervisorMessage>(message));
			}
		}

		#endregion
	}
}
