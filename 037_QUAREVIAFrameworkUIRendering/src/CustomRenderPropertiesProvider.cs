using System;
using System.Collections;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Render properties provider that takes values from a custom dictionary
	/// and falls back to a parent provider.
	/// </summary>
	public class CustomRenderPropertiesProvider : IRenderPropertiesProvider
	{
		/// <summary>
		/// May be null. In that case, lookups use only the custom values.
		/// </summary>
		private IRenderPropertiesProvider _parentProvider;
		private IDictionary _customValues;

		/// <param name="parentProvider"></param>
		/// <param name="customValues"></param>
		/// <exception cref="ArgumentNullException">
		///			Thrown if <paramref name="customValues"/> is null.
		///			</exception>
		///	<remarks>
		///			If a key is not found in <paramref name="customValues"/>,
		///			this class uses <paramref name="parentProvider"/> when it is not null
		///			</remarks>
		public CustomRenderPropertiesProvider(IRenderPropertiesProvider parentProvider, IDictionary customValues)
		{
			if (customValues == null)
			{
				throw new ArgumentNullException("customValues");
			}
			_parentProvider = parentProvider;
			_customValues = customValues;
		}

		#region IRenderPropertiesProvider Members

		/// <summary>
		///	 Measure instrument provider
		///	</summary>
		///	<value>
		///	 Current measure instrument; may be null
		///	</value>
		public IRenderMeasureInstrument RenderMeasureInstrument
		{
			get
			{
				// The measure instrument always comes from the parent and never from the custom
				// values.
				if (_parentProvider == null)
				{
					return null;
				}
				return _parentProvider.RenderMeasureInstrument;
			}
		}

		/// <summary>
		/// Indexer that provides generic access to parameters regardless of renderer implementation
		///	</summary>
		///	<value>
		///	 Value of the parameters or null if it cannot be found
		///	</value>
		///	<remarks>
		///	If the key cannot be found among the custom values, this
		///	class uses the parent provider when it is not null
		///	</remarks>
		public object this[object key] 
		{
			get 
			{
				object result = _customValues[key];
				// A key stored with a null value cannot be told apart from a missing key, so the
				// parent's value is used for it too.
				if (result == null && _parentProvider != null)
				{
					result = _parentProvider[key];
				}
				return result;
			}
		}
		#endregion
	}
}
