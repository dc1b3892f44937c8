using System;
using System.Xml.Serialization;
using System.IO;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Encapsulates agent updates feature hash.
	/// </summary>
	[Serializable]
	public class AgentUpdateManifest
	{
		/// <summary>
		/// Gets an agent update hash code.
		/// </summary>
		public string Hash { get; private set; }

		/// <summary>
		/// Gets a package stream.
		/// </summary>
		public Stream Package { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="AgentUpdateManifest"/> class.
		/// </summary>
		public AgentUpdateManifest(string hash, Stream package)
		{
			// The Ensure helpers return the checked argument, so a null or empty hash or a null
			// package fails here before anything is stored.
			Hash = hash.EnsureArgumentNotNullOrEmpty("hash");
			Package = package.EnsureArgumentNotNull<Stream>("package");
		}
	}
}
