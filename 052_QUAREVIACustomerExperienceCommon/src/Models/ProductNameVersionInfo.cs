namespace QUAREVIA.CustomerExperience.Common.Models
{
	/// <summary>
	/// An installed product and its version, reported as one line "name version".
	/// </summary>
	public class ProductNameVersionInfo
	{
		private readonly string _name;
		private readonly string _version;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductNameVersionInfo"/> class.
		/// </summary>
		/// <param name="name">The product name.</param>
		/// <param name="version">The product version; may be null when the product does not tell it.</param>
		public ProductNameVersionInfo(string name, string version)
		{
			_name = name;
			_version = version;
		}

		/// <summary>
		/// Returns the product name followed by its version, or the name alone when no version is known.
		/// </summary>
		public override string ToString()
		{
			return string.IsNullOrEmpty(_version) ? _name : string.Format("{0} {1}", _name, _version);
		}
	}
}
