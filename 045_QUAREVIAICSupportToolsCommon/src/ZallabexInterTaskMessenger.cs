using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Arguments of a ZALLABEX inter-task message.
	/// </summary>
	public class MessageArgs : EventArgs
	{
		/// <summary>
		/// Message type.
		/// </summary>
		public ZallabexInterTaskMessage WParam { get; set; }

		/// <summary>
		/// Message sub-type.
		/// </summary>
		public int LParam { get; set; }

		/// <summary>
		/// Message data.
		/// </summary>
		public byte[] Data { get; set; }
	}

	/// <summary>
	/// A specialized inter-process communication tool that encapsulates sending and receiving Windows messages that ZALLABEX uses.
	/// </summary>
	public class ZallabexInterTaskMessenger : Control
	{
		/// <summary>
		/// Posting to HWND_BROADCAST delivers the message to every top-level window. That is why
		/// the constructor makes this control top-level.
		/// </summary>
		const int HWND_BROADCAST	= 0xFFFF; // broadcasts messages to top-level windows
		const int MAPPING_OBJECT_MAX_SIZE = 1024;
		const int INVALID_HANDLE_VALUE = -1;

		private static int _quareviaIntertaskMessage = 0;
		private SafeMailslotHandle _mailslot = null;
		private NativeMethods.WindowProcedure _windowProcedure;
		private IntPtr _previousWindowProcedure;

		/// <summary>
		/// Notifies a subscriber when a inter-task ZALLABEX message is received (commonly, with <see cref="Send(ZallabexInterTaskMessage)"/> method).
		/// </summary>
		/// <param name="args">QUAREVIA intercask message arguments/description.</param>
		/// <param name="sender">The sender messenger on whose properties this message is to be changed.</param>
		public event EventHandler<MessageArgs> QuareviaIntertaskMessageRecieved;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZallabexInterTaskMessenger"/> class as a hidden top-level window.
		/// </summary>
		public ZallabexInterTaskMessenger() {
			Visible = false;
			// The handle must exist before SetTopLevel, and before Send reads Handle as the reply
			// address.
			CreateHandle();
			SetTopLevel(true);
			// Off Windows no window messages pass between processes: the window is handed to the
			// Windows API stand-in, which calls this procedure for the messages posted to it.
			if (Environment.OSVersion.Platform == PlatformID.Unix) {
				_windowProcedure = receivePostedMessage;
				_previousWindowProcedure = NativeMethods.SetWindowLong(Handle, NativeMethods.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(_windowProcedure));
			}
		}

		/// <summary>
		/// Takes a message that another process posted to this window to the window's thread.
		/// </summary>
		private IntPtr receivePostedMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam) {
			try {
				BeginInvoke(new MethodInvoker(() => {
					Message m = Message.Create(hwnd, msg, wParam, lParam);
					WndProc(ref m);
				}));
			}
			catch (InvalidOperationException) {
				// The messenger has been disposed: the message has no receiver.
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Releases the mailslot held by the messenger.
		/// </summary>
		/// <param name="disposing">True if called from Dispose; false if called from the finalizer.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && _mailslot != null) {
				_mailslot.Close();
			}
			// The stand-in stops calling the procedure before it goes.
			if (disposing && _windowProcedure != null && IsHandleCreated) {
				NativeMethods.SetWindowLong(Handle, NativeMethods.GWL_WNDPROC, _previousWindowProcedure);
				_windowProcedure = null;
			}
			_mailslot = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises <see cref="QuareviaIntertaskMessageRecieved"/> when a ZALLABEX inter-task window message is received.
		/// </summary>
		/// <param name="m">The window message to process.</param>
		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
		protected override void WndProc(ref Message m) {
			// The message ID is registered by name, so every process that uses the same string
			// gets the same ID at run time.
			if (m.Msg == quareviaIntertaskMessage) {
				// The message type travels in WParam and the sub-type in LParam. Mailslot messages
				// use the same fields but carry data as well.
				var args = new MessageArgs {WParam = (ZallabexInterTaskMessage)m.WParam.ToInt32(), LParam = m.LParam.ToInt32()};
				Log.Info("ZALLABEX intertask message [{0}] received", args.WParam);
				EventsHelper.InvokeEventHandler(QuareviaIntertaskMessageRecieved, this, args);
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Gets the window message ID for the window messages that are exchanged between QUAREVIA customer experience programs.
		/// Registers the message from the ZALLABEX's settings if its value is not set.
		/// </summary>
		/// <exception cref="InvalidOperationException">If the message fails to be registered.</exception>
		private static int quareviaIntertaskMessage {
			get {
				// Zero means not registered yet. RegisterWindowMessage never returns 0 on success,
				// so 0 is safe to use as the sentinel.
				if (_quareviaIntertaskMessage == 0) {
					_quareviaIntertaskMessage = registerMessage(ICUtil.GetQuareviaIntertaskMessageString());
				}

				return _quareviaIntertaskMessage;
			}
		}
		/// <summary>
		/// Creates a Windows message identifier and returns it.
		/// </summary>
		/// <param name="i_messageString">A string that identifies the message to be registered.</param>
		/// <returns>An uint value by which Windows identifies a message for client applications.</returns>
		/// <exception cref="InvalidOperationException">If the method fails to register a specified message.</exception>
		/// <exception cref="ArgumentException">If returned message ID is 0, i.e. wrong.</exception>
		private static int registerMessage(string i_messageString)
		{
			int result;
			try {
				Log.Info("Registering [{0}] message", i_messageString);
				result = NativeMethods.RegisterWindowMessage(i_messageString);
				Log.Info("registerMessage result={0}", result);
			}
			catch (Exception e) {
				throw new InvalidOperationException(
					string.Format("Failed to register {0} window message. Error code ({1}).", i_messageString, Marshal.GetLastWin32Error()), e);
			}

			QUAREVIAUtils.Verify(result != 0, "'{0}' message identifier equals to 0.", i_messageString);

			return result;
		}

		/// <summary>
		/// Sends a ZALLABEX message to all applications in the system.
		/// </summary>
		/// <param name="message">A ZALLABEX message identifier.</param>
		/// <param name="lParam">The value to be passed as the lParam parameter of the message.</param>
		public static void Send(ZallabexInterTaskMessage message, IntPtr lParam) {
			Log.Info("Sending intertask ZALLABEX message {0}, lParam {1}", message, lParam);

			IntPtr messageReceivers = new IntPtr(HWND_BROADCAST);
			// PostMessage does not wait for delivery, so success only means the message was
			// queued.
			int operationResult = NativeMethods.PostMessage(messageReceivers, quareviaIntertaskMessage, (IntPtr)(int)message, lParam);
			if (operationResult == 0) {
				Log.Error("Failed to send {0} window message. Error code ({1}).", message, Marshal.GetLastWin32Error());
			}
			else {
				Log.Info("ZALLABEX message sent");
			}
		}
		/// <summary>
		/// Sends a specified ZALLABEX message to all ZALLABEX modules.
		/// </summary>
		/// <param name="message">A <see cref="ZallabexInterTaskMessage"/> value that specifies the type of the message to send.</param>
		/// <remarks>
		/// The message is posted via the Windows API with the control's handle as its lParam. 
		/// If called from a thread other than the control's thread, the message is posted asynchronously on the control's thread.
		/// </remarks>
		public void Send(ZallabexInterTaskMessage message)
		{
			// Handle must be read on the thread that owns the control, so calls from other threads
			// are re-posted to that thread.
			if (InvokeRequired) {
				BeginInvoke(new MethodInvoker1<ZallabexInterTaskMessage>(Send), message);
				return;
			}

			Send(message, Handle);
		}
		/// <summary>
		/// Sends a ZALLABEX message to the broadcast window and waits for the specified message to come back.
		/// </summary>
		/// <param name="messageToSend">A specified message to send.</param>
		/// <param name="messageToWait">The message to wait for in response.</param>
		/// <param name="timeout">Value, in milliseconds, that indicates the timeout period, or the System.Threading.Timeout.Infinite value that indicates no timeout.
		/// If this parameter is System.Threading.Timeout.Infinite, the method returns if the IPC message is received. If this parameter is zero,
		/// the method indicates the status of the IPC message and returns immediately.</param>
		/// <returns>true if the IPC message is received; false if the timeout elapsed.</returns>
		public bool SendWait(ZallabexInterTaskMessage messageToSend, ZallabexInterTaskMessage messageToWait, TimeSpan timeout) {
			// The handler runs on the UI thread. If SendWait is also called on that thread,
			// WaitOne blocks the message pump and the reply cannot arrive until the timeout.
			var waitResponseEvent = new AutoResetEvent(false);

			EventHandler<MessageArgs> handler = (sender, args) => {
				if (args.WParam == messageToWait) {
					waitResponseEvent.Set();
				}
			};

			// The handler is subscribed before sending, so a reply that comes back quickly is not
			// missed.
			QuareviaIntertaskMessageRecieved += handler;
			Send(messageToSend);

			var receivedInTime = waitResponseEvent.WaitOne(timeout);

			QuareviaIntertaskMessageRecieved -= handler;

			return receivedInTime;
		}

		#region mailslot communication

		/// <summary>
		/// Initializes a new instance of the <see cref="ZallabexInterTaskMessenger"/> class.
		/// </summary>
		/// <param name="i_processName">A name of a ZALLABEX module to create a mailbox for.</param>
		/// <exception cref="Win32Exception">If a method fails to create mailbox.</exception>
		public ZallabexInterTaskMessenger(string i_processName) : this() {
			// The mailslot name is built from the private path and the process name. Senders must
			// build the same lowercase name to reach it.
			_mailslot = NativeMethods.CreateMailslot(getMailslotPath(i_processName), 0, 0, IntPtr.Zero);
			if (_mailslot.IsInvalid) {
				throw new Win32Exception("Failed to create mailslot for process: " + getMailslotPath(i_processName));
			}
		}

		/// <summary>
		/// Sends a specified mail to a specified destination (<paramref name="i_processName"/>)
		/// </summary>
		/// <param name="i_processName">A name of a ZALLABEX module to send a message to.</param>
		/// <param name="i_messageType">A value of the <see cref="ZallabexInterTaskMessage"/> enumeration.</param>
		/// <param name="i_messageParam">A parameter of the message.</param>
		/// <param name="i_data">Data to be sent with a mail.</param>
		/// <exception cref="Win32Exception">If a method fails to create mailbox.</exception>
		public static void Send(string i_processName, ZallabexInterTaskMessage i_messageType, int i_messageParam, byte[] i_data) {
			using (var safeMailslotHandle = NativeMethods.CreateFile(getMailslotPath(i_processName), FileDesiredAccess.GenericWrite,
					FileShareMode.FileShareRead, IntPtr.Zero, FileCreationDisposition.OpenExisting, 0, IntPtr.Zero)) {
				if (safeMailslotHandle.IsInvalid) {
					throw new Win32Exception("Failed to create message for mailslot: " + getMailslotPath(i_processName));
				}

				var data = prepareData(ref i_data, (int)i_messageType, i_messageParam);
				uint numberOfWritten;
				if (!NativeMethods.WriteFile(safeMailslotHandle, data, (uint)data.Length, out numberOfWritten, IntPtr.Zero) ||
					data.Length != numberOfWritten) {
					throw new Win32Exception("Failed to write message to mailslot: " + getMailslotPath(i_processName));
				}
			}
		}

		public static void Send(string i_processName, ZallabexInterTaskMessage i_messageType, int i_messageParam, string i_data, Encoding i_encoding) {
			// A NUL terminator is added so the receiver can read the data as a C string.
			Send(i_processName, i_messageType, i_messageParam, i_encoding.GetBytes(i_data + '\0'));
		}

		public void PumpMessages() {
			QUAREVIAUtils.Verify(_mailslot != null && !_mailslot.IsInvalid, "");
			uint nextSize;
			uint numberOfMessages;
			while (true) {
				if (!NativeMethods.GetMailslotInfo(_mailslot, IntPtr.Zero, out nextSize, out numberOfMessages, IntPtr.Zero)) {
					throw new Win32Exception("Can't get mailslot info. ");
				}

				// MAILSLOT_NO_MESSAGE (uint.MaxValue) or a count of 0 ends the pump. This reads
				// only what is queued now and never blocks.
				if (nextSize == uint.MaxValue || numberOfMessages == 0) {
                    return;
				}

				var data = new byte[nextSize];
				uint numberOfBytesWritten;
				if (!NativeMethods.ReadFile(_mailslot, data, nextSize, out numberOfBytesWritten, IntPtr.Zero)) {
					throw new Win32Exception("Error while reading mailslot. ");
				}

				// Each message is laid out as a QUAREVIAInterTaskHeader followed by dataLen bytes
				// of data.
				var headerSize = Marshal.SizeOf(typeof (QUAREVIAInterTaskHeader));

				var headerData = data.Take(headerSize).ToArray();

				var ptr = Marshal.AllocHGlobal(headerData.Length);
				Marshal.Copy(headerData, 0, ptr, headerData.Length);
				var header = (QUAREVIAInterTaskHeader)Marshal.PtrToStructure(ptr, typeof(QUAREVIAInterTaskHeader));
				Marshal.FreeHGlobal(ptr);
				
				var restData = data.Skip(headerSize).ToArray();
				// Messages whose length does not match the header, or that carry a different
				// message ID, are dropped silently and the loop moves on.
				if (header.dataLen != restData.Length) {
					continue;
				}

				if (header.wm != quareviaIntertaskMessage) {
					continue;
				}

				var args = new MessageArgs {WParam = (ZallabexInterTaskMessage) header.subtype, LParam = header.lparam, Data = restData};
				EventsHelper.InvokeEventHandler(QuareviaIntertaskMessageRecieved, this, args);
			}
		}

		private static string getMailslotPath(string i_processName) {
			return (@"\\.\"
			       	+ @"mailslot\"
			       	+ ICUtil.GetZallabexPrivatePath()
			       	+ i_processName).ToLower();
		}

		private static byte[] prepareData(ref byte[] i_data, int i_messageType, int i_messageParam) {
			var header = new QUAREVIAInterTaskHeader();

			var headerLen = (short)Marshal.SizeOf(typeof (QUAREVIAInterTaskHeader));
			header.headerLen = headerLen;
			// dataLen is a short, so the data must be under 32768 bytes to keep its length
			// correct.
			header.dataLen = (short)i_data.Length;
			header.wm = quareviaIntertaskMessage;
			header.subtype = i_messageType;
			header.lparam = i_messageParam;

			var result = new byte[headerLen + i_data.Length];
			var bufferPtr = Marshal.AllocHGlobal(headerLen);
			// Each buffer is newly allocated and its contents are undefined. Passing fDeleteOld as
			// true therefore frees memory that was never set up as a structure.
			Marshal.StructureToPtr(header, bufferPtr, true);
			Marshal.Copy(bufferPtr, result, 0, headerLen);
			Marshal.FreeHGlobal(bufferPtr);
			Array.Copy(i_data, 0, result, headerLen, i_data.Length);

			return result;
		}

		#endregion
	}
}
