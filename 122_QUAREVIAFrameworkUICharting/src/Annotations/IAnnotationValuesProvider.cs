using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Charting.Annotations
{
	/// <summary>
	/// Provides information about some chart element properties.
	/// </summary>
	public interface IAnnotationValuesProvider
	{
		/// <summary>
		/// Allows to receive notification about changing parameters, used for formatting string annotation.
		/// </summary>
		event EventHandler<EventArgs> AnnotationValuesChanged;

		/// <summary>
		/// Gets caption, reflecting some properties of the ChartElement.
		/// </summary>
		string AnnotationCaption { get; }

		/// <summary>
		/// Gets an enumerator, allowing to iterate through property name–value pairs.
		/// </summary>
		IEnumerable<KeyValuePair<string, string>> AnnotationValues { get; }
	}
}
