namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Layers with a higher level are drawn above lower ones; AnnotationEvents has the same value
	/// as Top, so the two cannot be told apart. User input is offered to the levels from the top
	/// down. The upper-case names stand for the same levels as their mixed-case forms.
	/// </summary>
	public enum ZOrderLevel
	{
		/// <summary>The chart's own background fill, under everything.</summary>
		Surface,
		Background,
		BACKGROUND = Background,
		Bottom,
		/// <summary>Grid lines drawn over the background.</summary>
		Grid,
		/// <summary>The data series (curves).</summary>
		Data,
		Top,
		AnnotationEvents = Top,
		HorizontalCursor,
		VerticalCursor,
		/// <summary>Value boxes over the data.</summary>
		ValueBox,
		/// <summary>Base of the user's own drawing elements (the slider).</summary>
		UserBase,
		/// <summary>User's elements (horizontal cursors).</summary>
		User,
		/// <summary>Input level of the cursor bubbles.</summary>
		BubbleCursor,
		ThumbnailBackground,
		ThumbnailStudy,
		ThumbnailLabels,
		ScrollElement,
		HeaderElement,
		BarHighlite,
		/// <summary>Input level of the scales.</summary>
		Foreground,
		/// <summary>Input level of the curve control's value scale.</summary>
		D,
		/// <summary>Buttons.</summary>
		Controls,
		/// <summary>Supporting elements over the controls (the slider's disclosure).</summary>
		SUPPORTING_1,
		Annotations,
		ANNOTATIONS = Annotations,
		/// <summary>Input level of the tooltips.</summary>
		TOOLTIP,
		Topmost
	}
}
