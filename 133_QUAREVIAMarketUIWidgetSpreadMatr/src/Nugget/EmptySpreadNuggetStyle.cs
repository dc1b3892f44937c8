using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	/// <summary>
	/// An INuggetStyle adapter for SpreadNuggetStyle
	/// </summary>
	public class EmptySpreadNuggetStyle : INuggetStyle
	{
		/// <summary>
		/// Use this operator to set an SpreadNuggetStyle as an INuggetStyle,<br/>
		/// and to get the SpreadNuggetStyle from an EmptySpreadNuggetStyle
		/// </summary>
		/// <param name="style"></param>
		/// <returns></returns>
		public static implicit operator SpreadNuggetStyle(EmptySpreadNuggetStyle style)
		{
			// A null adapter converts to a null style instead of throwing.
			if (style == null)
			{
				return null;
			}
			return style._style;
		}

		/// <summary>
		/// Constructs an EmptySpreadNuggetStyle
		/// </summary>
		/// <param name="style"></param>
		public EmptySpreadNuggetStyle(SpreadNuggetStyle style)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(style, "style");
			_style = style;
		}

		#region INuggetStyle Members
		/// <summary>
		/// The type of nugget to which this style pertains.<br/>
		/// Returns typeof(EmptySpreadNugget).
		/// </summary>
		public Type NuggetType
		{
			get { return typeof(EmptySpreadNugget); }
		}

		/// <summary>
		/// Occurs when a property of the style has changed.  Use AddHandler only.
		/// </summary>
		public event EventHandler<NuggetStyleChangedEventArgs> Changed
		{
			// Handlers go straight onto the wrapped style, so the sender seen is the wrapped
			// style, not this adapter.
			add { _style.Changed += value; }
			remove { _style.Changed -= value; }
		}

		private readonly SpreadNuggetStyle _style;
		#endregion
	}
}
