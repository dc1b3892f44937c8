using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Data of <see cref="RenderPropertiesChangedEventHandler"/>.
	/// </summary>
	public class RenderPropertiesChangedEventArgs : EventArgs
	{
	}
}
