/*
 * Keeps the last seen Last-Modified stamp for each pac location, keyed by URI, in a shape
 * XmlUtility can serialize. The PacFilesInfo array is the serialized view: reading it copies the
 * dictionary values, and assigning it rebuilds the dictionary, keeping the first entry per URI.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	public sealed class PacUpdaterState
	{
		#region Private Fields

		private readonly Dictionary<Uri, PacFileInfo> _pacFilesInfo = new Dictionary<Uri, PacFileInfo>();

		#endregion

		#region Construction

		public PacUpdaterState()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>Gets or sets information about pac files.</summary>
		public PacFileInfo[] PacFilesInfo
		{
			get
			{
				var result = new PacFileInfo[_pacFilesInfo.Count];
				_pacFilesInfo.Values.CopyTo(result, 0);
				return result;
			}
			set
			{
				_pacFilesInfo.Clear();
				foreach (var pacFileInfo in value)
				{
					var uri = new Uri(pacFileInfo.Path);
					if (!_pacFilesInfo.ContainsKey(uri))
					{
						_pacFilesInfo.Add(uri, pacFileInfo);
					}
				}
			}
		}

		#endregion

		#region Public Methods

		public PacFileInfo GetPacFileInfo(Uri uri)
		{
			PacFileInfo result;
			_pacFilesInfo.TryGetValue(uri, out result);
			return result;
		}

		public void AddPacFileInfo(PacFileInfo pacFileInfo)
		{
			// Replaces any entry with the same URI. Path must be set first, because an unset Uri
			// is a null key and the indexer throws.
			_pacFilesInfo[pacFileInfo.Uri] = pacFileInfo;
		}

		#endregion
	}

	public sealed class PacFileInfo
	{
		#region Private Fields

		private string _path;
		private Uri _uri;

		#endregion

		#region Construction

		public PacFileInfo()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>Gets or sets the path to the pac file.</summary>
		public string Path
		{
			get { return _path; }
			set
			{
				_uri = new Uri(value);
				_path = Uri.AbsoluteUri;
			}
		}

		[XmlIgnore]
		public Uri Uri
		{
			get { return _uri; }
		}

		/// <summary>Gets or sets the last modification date and time of the pac file.</summary>
		public string LastModified { get; set; }

		#endregion
	}
}
