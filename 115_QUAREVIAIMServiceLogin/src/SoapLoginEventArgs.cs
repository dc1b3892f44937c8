/*
 * Passed to the AsyncLogin handler when a login attempt ends. It holds the login data that was
 * used and the exception that was caught, or null when the attempt succeeded.
 */
using System;
using QUAREVIA.Metadata.Service.LoginContract;

namespace QUAREVIA.IM.Service.Login
{
	public class SoapLoginEventArgs : EventArgs
	{
		private readonly ILoginInformation		_login;
		private readonly Exception				_exception = null;

		public SoapLoginEventArgs(ILoginInformation login, Exception exception)
		{
			_login		= login;
			_exception	= exception;
		}

		public Exception Exception
		{
			get { return _exception; }
		}

		public ILoginInformation Login
		{
			get { return _login; }
		}
	}
}
