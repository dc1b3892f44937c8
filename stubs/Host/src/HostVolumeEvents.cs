// Stand-in for the native host application (not part of this code and not rebuilt): the host's sink
// for the view events of the trading parameters dialog (part 144), which ask the host to format,
// parse and step leg volumes and for the symbol colours it offers.

using System.Drawing;
using System.Globalization;

using QUAREVIA.Trading.Parameters.COMInterop;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Formats volumes as whole or decimal lots, parses them back, steps them by whole lots, and keeps
    /// the user's custom symbol colours for the session.
    /// </summary>
    internal sealed class HostVolumeEvents : IModelViewEvents
    {
        private static readonly Color[] FixedSymbolColors =
        {
            Color.White, Color.FromArgb(200, 220, 240), Color.FromArgb(220, 240, 200), Color.FromArgb(240, 220, 200)
        };

        private int[] _customSymbolColors = new int[0];

        /// <inheritdoc />
        public void SymbolColorsRequested(out int[] fixedSymbolColors, out int[] customSymbolColors)
        {
            fixedSymbolColors = new int[FixedSymbolColors.Length];
            for (int i = 0; i < FixedSymbolColors.Length; i++)
            {
                fixedSymbolColors[i] = ColorTranslator.ToOle(FixedSymbolColors[i]);
            }

            customSymbolColors = (int[])_customSymbolColors.Clone();
        }

        /// <inheritdoc />
        public void SymbolColorsChanged(int[] customSymbolColors)
        {
            _customSymbolColors = customSymbolColors == null ? new int[0] : (int[])customSymbolColors.Clone();
        }

        /// <inheritdoc />
        public void FormatVolume(int legIndex, decimal volume, out string result)
        {
            result = volume.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public void ParseVolume(int legIndex, string volume, ref decimal result, ref bool success)
        {
            success = decimal.TryParse(volume, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }

        /// <inheritdoc />
        public void IncrementVolume(int legIndex, int increment, ref decimal volume)
        {
            volume += increment;
        }
    }
}
