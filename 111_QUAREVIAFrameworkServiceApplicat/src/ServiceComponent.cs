/*
 * Defines the data and interfaces exchanged between a host and an external application controller.
 * A callback object is handed to Start, and the controller reports login results, exit and help
 * requests back through it. The structs carry settings across the boundary, with strings
 * marshalled as BSTRs and bools as VARIANT_BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Service.ApplicationControllerContract
{
	[Serializable]
	public struct LoginInfo
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string Login;
		[MarshalAs(UnmanagedType.BStr)]
		public string Password;
		public int Rom;
		/// <summary>
		/// VariantBool marshals as a 16-bit value where true is -1, not the default 4-byte Win32
		/// BOOL.
		/// </summary>
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool VersionIsLan;
		[MarshalAs(UnmanagedType.BStr)]
		public string SessionId;
	}

	[Serializable]
	public struct ConnectionSettings
	{
		public ProxyTypes ProxyType;
		public int ProxyReplyTimeout;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool DNS;
		[MarshalAs(UnmanagedType.BStr)]
		public string ProxyHost;
		public int ProxyPort;
		[MarshalAs(UnmanagedType.BStr)]
		public string UseFor;
		[MarshalAs(UnmanagedType.BStr)]
		public string DirectFor;
		[MarshalAs(UnmanagedType.BStr)]
		public string ProxyUserName;
		[MarshalAs(UnmanagedType.BStr)]
		public string ProxyPassword;
	}

	[Serializable]
	public struct PathInfo
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string ConfigPath;
		[MarshalAs(UnmanagedType.BStr)]
		public string LogPath;
		[MarshalAs(UnmanagedType.BStr)]
		public string SoundsPath;
	}

	/// <summary>
	/// Values are implicit (None=0, Socks4=1, Socks5=2, Http=3); inserting or reordering members changes
	/// what peers receive.
	/// </summary>
	public enum ProxyTypes
	{
		None,
		Socks4,
		Socks5,
		Http
	}

	/// <summary>
	/// With no InterfaceType attribute this interface gets the default dual layout, unlike the
	/// IUnknown-only callback interface below.
	/// </summary>
	[Guid(Constants.ExtAppControllerInterfaceGuid)]
	public interface IExtAppController
	{
		void Start(IExtAppControllerCallback host);

		void Login(ConnectionSettings settings, LoginInfo loginInfo);

		void Redirect(string hostname, ushort port);

		void Logout();

		uint GetProcessId();

		void Stop();

		void Show();

		void SetPath(PathInfo pathInfo);
	}

	[Guid(Constants.ExtAppControllerCallbackInterfaceGuid)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IExtAppControllerCallback
	{
		void OnLogin(bool isLoggedIn);

		void OnExit();

		void OnHelp(uint helpId);
	}
}
