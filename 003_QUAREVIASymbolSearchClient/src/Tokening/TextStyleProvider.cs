/*
 * Builds and caches one style per style kind, each derived from a base style supplied at
 * construction. GetStyle creates a style on first request and hands back the same instance
 * afterward, so repeated lookups share one font. The cached styles belong to the provider and are
 * disposed with it, while the base style is left to its owner.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{
	internal enum TextStyleKind
	{ 
		Regular,
		Selected
	};

	internal sealed class TextStyleProvider : Component
	{
		public TextStyleProvider(TextStyle baseStyle)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(baseStyle, "baseStyle");
			_baseStyle = baseStyle;
		}

		public TextStyle GetStyle(TextStyleKind styleKind)
		{
			TextStyle style;
			// Creation is lazy, so only kinds that are actually requested allocate a Font.
			if (!_styles.TryGetValue(styleKind, out style))
			{
				style = createSyle(styleKind);
				_styles.Add(styleKind, style);
			}
			return style;
		}

		private TextStyle createSyle(TextStyleKind styleKind)
		{
			FontStyle fontStyle = FontStyle.Regular;
			switch (styleKind)
			{
				case TextStyleKind.Regular:
					fontStyle = FontStyle.Regular;
					break;
				case TextStyleKind.Selected:
					fontStyle = FontStyle.Bold;
					break;
				default:
					// After a failed check the font stays regular, so an unknown kind still yields
					// a usable style.
					QUAREVIAUtils.Verify(false, "Unknown text style: {0}", styleKind);
					break;
			}
			// The new font keeps the base family and size and changes only the style, so Selected
			// differs from Regular only by being bold.
			return new TextStyle(new Font(_baseStyle.Font, fontStyle));
		}

		protected override void Dispose(bool isDisposing)
		{
			if (_disposed)
				return;

			try
			{
				if (isDisposing)
				{
					foreach (TextStyle style in _styles.Values)
						style.Dispose();
				}
			}
			finally
			{
				base.Dispose(isDisposing);
			}

			// The flag is set only after base disposal, so a second Dispose call returns early
			// instead of disposing the cached styles twice.
			_disposed = true;
		}

		private bool				_disposed;
		private readonly TextStyle	_baseStyle;
		private readonly Dictionary<TextStyleKind, TextStyle> _styles = new Dictionary<TextStyleKind, TextStyle>();
	}
}
