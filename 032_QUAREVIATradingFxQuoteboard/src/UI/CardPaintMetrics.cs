namespace QUAREVIA.Trading.FxQuoteboard.UI {
using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Utility;

/// <summary>
/// A class that holds cards metrics.
/// </summary>
/// 
internal sealed class CardPaintMetrics {

    /// <summary>
    /// Initializes a new instance of the CardPaintMetrics class.
    /// </summary>
    /// 
    /// <param name="majorFont">The major font to use</param>
    /// <param name="minorFont">The minor font to use</param>
    /// <param name="cornerRadius">The radius of rounded corners of the card field.</param>
    public CardPaintMetrics(Font majorFont, Font minorFont, int cornerRadius) {
        // The fonts are stored by reference and are neither copied nor disposed here, so the
        // caller keeps ownership.
        MajorFont = majorFont;
        MinorFont = minorFont;
        // Painters subtract twice this value from field heights and deflate text bounds by half of
        // it, so it should stay small compared with the card field size.
        CornerRadius = cornerRadius;
    }

    /// <summary>
    /// Gets the major font to use.
    /// </summary>
    ///
    /// <value>This is the major font.</value>
    public Font MajorFont { get; private set; }
    /// <summary>
    /// Gets the minor font to use.
    /// </summary>
    ///
    /// <value>This is the minor font.</value>
    public Font MinorFont { get; private set; }
    /// <summary>
    /// Gets the radius of rounded corners of the card field.
    /// </summary>
    ///
    /// <value>This is the corner radius.</value>
    public int CornerRadius { get; private set; }
}
}
