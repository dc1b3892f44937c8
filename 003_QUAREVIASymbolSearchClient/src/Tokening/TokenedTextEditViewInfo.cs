/*
 * Measures cell text made of styled fragments, so the grid can size and trim tokened values. When
 * the edit value is a TokenedText, CalcTextSizeCore measures each fragment with the font its style
 * maps to. If the total width exceeds the limit, it measures again within the width left after an
 * ellipsis and stops at the first fragment that does not fit. TokenedTextSize carries the
 * per-fragment sizes, the ellipsis size (empty when no trimming is needed) and the fragments'
 * summed width with their tallest height.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{

    /// <summary>Handles tokened text rendering</summary>
    public class TokenedTextEditViewInfo : TextEditViewInfo
    {
        /// <summary>
        /// Measured with the appearance font, not any fragment's style font.
        /// </summary>
        internal const string ELLIPSIS_CHARACTER = "...";

        /// <summary>Default constructor</summary>
        public TokenedTextEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        /// <summary>Calculates text size</summary>
        /// <param name="cache">Graphics cache</param>
        /// <param name="text">Text</param>
        /// <param name="maxWidth">Max width available for text</param>
        /// <returns>Size of text with given params</returns>
        protected override Size CalcTextSizeCore(GraphicsCache cache, string text, int maxWidth)
        {
            // Any other edit value, or empty text, falls back to the base measurement.
            TokenedText tokenedText = EditValue as TokenedText;
            if (string.IsNullOrEmpty(text) || tokenedText == null)
                return base.CalcTextSizeCore(cache, text, maxWidth);

            return CalcTokenedTextSize(cache, tokenedText, maxWidth).TotalSize;
        }


        internal TokenedTextSize CalcTokenedTextSize(GraphicsCache cache, TokenedText tokenedText, int maxWidth)
        {
            // A style provider over the appearance font is built per call. GetStyle maps each
            // fragment's style to the font used for measuring it.
            using (TextStyleProvider textStyleProvider = new TextStyleProvider(new TextStyle(Appearance.Font)))
            {
                System.Drawing.StringFormat stringFormat = Appearance.GetTextOptions().GetStringFormat(DefaultTextOptions);
                System.Drawing.StringFormat clonedStringFormat = (System.Drawing.StringFormat)stringFormat.Clone();
                // With trimming off, the first pass measures each fragment's full width.
                clonedStringFormat.Trimming = System.Drawing.StringTrimming.None;
                System.Drawing.Size size = System.Drawing.Size.Empty;
                List<Size> fragmentSizes = new List<Size>();

                foreach (StyledText styledText in tokenedText.Fragments)
                {
                    Font font = textStyleProvider.GetStyle(styledText.Style).Font;
                    System.Drawing.Size fragmentSize = cache.Paint.CalcTextSize(cache.Graphics, styledText.Text, font, clonedStringFormat, 0).ToSize();

                    fragmentSizes.Add(fragmentSize);
                    size.Width += fragmentSize.Width;
                    // Fragments sit on one line, so widths add up and the height is the tallest
                    // fragment.
                    size.Height = System.Math.Max(size.Height, fragmentSize.Height);
                }

                // A maxWidth of zero or less means no limit. Example: fragments 30 and 50 wide
                // with maxWidth 100 total 80, so full sizes are returned with an empty ellipsis
                // size.
                if(maxWidth <= 0 || size.Width <= maxWidth) 
                    return new TokenedTextSize(fragmentSizes, Size.Empty);

                StringFormat ellipsisStringFormat = (System.Drawing.StringFormat)stringFormat.Clone();
                ellipsisStringFormat.Trimming = System.Drawing.StringTrimming.Character;
                System.Drawing.Size ellipsisSize = cache.Paint.CalcTextSize(cache.Graphics, ELLIPSIS_CHARACTER, Appearance.Font, ellipsisStringFormat, maxWidth).ToSize();

                // available width without ellipsis
                int availableWidthWithoutEllipsis = maxWidth - ellipsisSize.Width;
                // From here the list holds only the trimmed sizes from the second pass.
                fragmentSizes.Clear();

                // Example: maxWidth 60 and ellipsis 12 leave 48. A fragment 30 wide fits whole,
                // leaving 18. The next fragment, 50 wide, is cut to at most 18, is added, and ends
                // the loop.
                int availableWidth = availableWidthWithoutEllipsis;
                foreach (StyledText styledText in tokenedText.Fragments)
                {
                    Font font = textStyleProvider.GetStyle(styledText.Style).Font;
                    System.Drawing.Size fragmentSizeInPartWidth;
                    if (availableWidth > 0)
                    {
                        fragmentSizeInPartWidth = cache.Paint.CalcTextSize(cache.Graphics, styledText.Text, font, ellipsisStringFormat, availableWidth).ToSize();
                    }
                    else
                    {
                        fragmentSizeInPartWidth = Size.Empty;
                    }
                    // A fragment that gets zero width ends the loop without being added.
                    if (fragmentSizeInPartWidth.Width == 0) break;

                    fragmentSizes.Add(fragmentSizeInPartWidth);
                    availableWidth -= fragmentSizeInPartWidth.Width;
                    System.Drawing.Size fragmentSize = cache.Paint.CalcTextSize(cache.Graphics, styledText.Text, font, clonedStringFormat, 0).ToSize();

                    if (fragmentSizeInPartWidth.Width < fragmentSize.Width) break; // stop if the fragment doesn't fit in rest of available width
                }
                return new TokenedTextSize(fragmentSizes, ellipsisSize);
            }
        }
    }

    internal class TokenedTextSize
    {
        private readonly IList<Size> _fragmentSizes;
        private readonly Size _ellipsisSize;
        private readonly Size _totalSize;

        public TokenedTextSize(IList<Size> fragmentSizes, Size ellipsisSize)
        {
            // The list is kept by reference, so FragmentSizes returns the same list the caller
            // passed in.
            _fragmentSizes = QUAREVIAUtils.EnsureArgumentNotNull(fragmentSizes, "fragmentSizes");
            _ellipsisSize = ellipsisSize;

            // The total covers only the fragments. EllipsisSize is not included in TotalSize.
            foreach (Size size in fragmentSizes)
            {
                // _totalSize is a struct field, so its members can be set in place inside the
                // constructor.
                _totalSize.Width += size.Width;
                _totalSize.Height = System.Math.Max(_totalSize.Height, size.Height);
            }
        }

        public IList<Size> FragmentSizes { [DebuggerStepThrough] get { return _fragmentSizes; } }

        public Size EllipsisSize { [DebuggerStepThrough] get { return _ellipsisSize; } }

        public Size TotalSize { [DebuggerStepThrough] get { return _totalSize; } }
    }

}
