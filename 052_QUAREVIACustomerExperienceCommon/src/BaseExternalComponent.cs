using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents base external component class.
	/// </summary>
	public abstract class BaseExternalComponent : BaseComponent
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseExternalComponent"/> class.
		/// </summary>
		protected BaseExternalComponent()
		{
		}
	}
}
