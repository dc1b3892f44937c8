/*
 * Adapts a COM property bag to the settings bag interface: the indexer's getter reads a named
 * value and its setter writes the value straight through to the wrapped bag.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Parameters.COMInterop;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
	/// <summary>
	/// COM wrapper for <see cref="ISettingsBag"/>.
	/// </summary>
	internal class PropertyBagCOM : ISettingsBag
	{
		public PropertyBagCOM(IPropertyBag propertyBag)
		{
			_propertyBag = propertyBag.EnsureArgumentNotNull();
		}

		public object this[string propertyName]
		{
			get
			{
				_propertyBag.Read(propertyName, out object propertyValue, null);
				return propertyValue;
			}
			set
			{
				_propertyBag.Write(propertyName, ref value);
			}
		}

		private readonly IPropertyBag _propertyBag;
	}
}
