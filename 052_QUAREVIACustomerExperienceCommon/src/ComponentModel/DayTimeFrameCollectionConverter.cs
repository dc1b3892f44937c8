/*
 * Lets the component model turn a DayTimeFrameCollection into text and back, leaving parsing and
 * formatting to the collection's own Deserialize and Serialize; every other source or target type
 * goes to the TypeConverter base.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
	/// <summary>
	/// Converts a <see cref="DayTimeFrameCollection"/> to and from its text form, e.g.
	/// "8:00-12:30; 14:00-18:00" (see <see cref="DayTimeFrameCollection.Serialize"/>).
	/// </summary>
	public class DayTimeFrameCollectionConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				// Outer whitespace is trimmed first, so text typed with spaces around it parses
				// like the bare text.
				return DayTimeFrameCollection.Deserialize(text.Trim());
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			DayTimeFrameCollection collection = value as DayTimeFrameCollection;
			// A null value, or any non-collection value, falls through to the base converter.
			if (destinationType == typeof(string) && collection != null)
			{
				return DayTimeFrameCollection.Serialize(collection);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
