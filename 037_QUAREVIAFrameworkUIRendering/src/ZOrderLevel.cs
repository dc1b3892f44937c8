namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Layers with a higher level are drawn above lower ones; AnnotationEvents has the same value
	/// as Top, so the two cannot be told apart.
	/// </summary>
	public enum ZOrderLevel
	{
		Background,
		Bottom,
		Top,
		AnnotationEvents = Top,
		HorizontalCursor,
		VerticalCursor,
		ThumbnailBackground,
		ThumbnailStudy,
		ThumbnailLabels,
		ScrollElement,
		HeaderElement,
		BarHighlite,
		Annotations,
		Topmost
	}
}
