using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// order to multiply matrices 
	/// </summary>
	[Serializable] 
	public enum MatrixOrder
	{
		/// <summary>
		/// Multiply so that the transformation vector on the right
		/// is multiplied by the transformation matrix on the left.
		/// </summary>
		Append,
		/// <summary>
		/// Multiply so that the transformation vector on the left
		/// is multiplied by the transformation matrix on the right. 
		/// </summary>
		Prepend
	}
}
