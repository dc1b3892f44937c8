/*
 * Pairs a received file with the user name it came from. Neither value is checked, so either may
 * be null.
 */
using System;
using System.IO;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	[Serializable]
	public class FileReceivedEventArgs : EventArgs
	{
		private FileInfo _file;
		private string _userName;
		
		public FileReceivedEventArgs( FileInfo file, string userName )
		{
			_file = file;
			_userName = userName;
		}

		public FileInfo File
		{
			get
			{
				return _file;
			}
		}

		public string UserName
		{
			get
			{
				return _userName;
			}
		}
	}
}
