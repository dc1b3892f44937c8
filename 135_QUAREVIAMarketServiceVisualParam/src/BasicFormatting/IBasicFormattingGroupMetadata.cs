/*
 * Declares what a basic formatting editor reads: captions for font sizes and styles, a no-value
 * caption, and the font families on offer.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting
{
    public interface IBasicFormattingGroupMetadata
        : IVisualParametersGroupMetadata<BasicFormattingGroup, BasicFormattingGroupParameters>, IContextHelpProvider
    {
        IReadOnlyDualMap<string, FontSize?/*the first is displayable caption*/> FontSizeCaptions { get; }

        /// <summary>
        /// Style captions depend on the font family name passed in.
        /// </summary>
        IReadOnlyDualMap<string, FontStyle?>/*the first is font style caption*/
            GetFontStyleCaptions(string fontFamilyName);

        string NoneValueCaption { get; }

        IEnumerable<string> FontFamilies { get; }
    }
}
