/*
 * Attaches named integer properties to a native window through user32 SetProp and remembers their
 * names, so Dispose or the finalizer can remove them again.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	internal sealed class WndProp : IDisposable
	{
		[DllImport("user32")]
		public static extern int GetProp(IntPtr hWnd, string propName);

		[DllImport("user32")]
		private static extern bool SetProp(IntPtr hWnd, string propName, int prop);

		[DllImport("user32")]        
		private static extern int RemoveProp(IntPtr hWnd, string propName);

		public WndProp(IntPtr handle)
		{
			this._handle = handle;
		}

		~WndProp()
		{
			this.Dispose();
		}

		public void Dispose()
		{
			// Removes properties in reverse order of addition.
			while (this._props.Count > 0)
			{
				WndProp.RemoveProp(this._handle, this._props.Pop());
			}
			this._props = null;
			this._handle = IntPtr.Zero;
			GC.SuppressFinalize(this);
		}

		public void AddProperty(string propName, int propValue)
		{
			WndProp.SetProp(this._handle, propName, propValue);
			// Setting an existing name overwrites its value without stacking the name twice.
			if (!this._props.Contains(propName))
			{
				this._props.Push(propName);
			}
		}

		private IntPtr _handle;
		private Stack<string> _props = new Stack<string>();
	}
}
