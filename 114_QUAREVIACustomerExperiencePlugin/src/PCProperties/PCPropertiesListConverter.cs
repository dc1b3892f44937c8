/*
 * Shows a list of PC properties in the editor as text, with each property's name on its own line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
	public class PCPropertiesListConverter : CollectionConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Strings are the only target type this converter reports it can produce.
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				var list = value as IList<PCPropertyBase>;
				if (list != null)
				{
					StringBuilder result = new StringBuilder();

					foreach (PCPropertyBase property in list)
					{
						result.AppendLine(property.Name);
					}
					
					return result.ToString();
				}
			}
			// Non-string targets, and values that are not an IList<PCPropertyBase>, give null
			// without falling back to the base converter.
			return null;
		}
	}
}
