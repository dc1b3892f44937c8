/*
 * Builds header caption variants and picks the one that best fits a given width.
 * GetAvailableCaptions lists candidates from long to short, adding an active-condition count
 * through a resource template when one applies. SelectBestFitCaption measures each candidate with
 * the DevExpress string painter and returns the widest that fits, or else the narrowest overall.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.Resources;
using DevExpress.Utils;
using DevExpress.Utils.Text;

namespace QUAREVIA.Monitor.UI.Domain
{
	public static class HeaderCaptionUtility
	{
		public static string SelectBestFitCaption(Graphics graphics, AppearanceObject appearance, Rectangle bounds, IEnumerable<string> captions)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(graphics, "graphics");
			QUAREVIAUtils.VerifyArgumentNotNull(appearance, "appearance");
			QUAREVIAUtils.VerifyArgumentNotNull(bounds, "bounds");
			QUAREVIAUtils.VerifyArgumentNotNull(captions, "captions");

			// The narrowest caption is tracked as a fallback in case nothing fits.
			Pair<string, float> shortestAvailableCaption =
				new Pair<string, float>(string.Empty, float.PositiveInfinity);
			Pair<string, float> widestFitCaption =
				new Pair<string, float>(string.Empty, float.NegativeInfinity);
			foreach (string caption in captions)
			{
				SizeF size = (SizeF)StringPainter.Default.Calculate(graphics,
					appearance, caption, 0).Bounds.Size;

				if (size.Width < shortestAvailableCaption.Second)
				{
					shortestAvailableCaption.First = caption;
					shortestAvailableCaption.Second = size.Width;
				}

				// Using a strict greater-than means that of two equally wide fitting captions, the
				// earlier one wins.
				if (size.Width <= bounds.Width && size.Width > widestFitCaption.Second)
				{
					widestFitCaption.First = caption;
					widestFitCaption.Second = size.Width;
				}
			}

			// An empty result means nothing fit; the fallback may then still overflow the bounds,
			// for example when every caption is wider than 40 pixels and the bounds are 40 wide.
			if (!string.IsNullOrEmpty(widestFitCaption.First))
			{
				return widestFitCaption.First;
			}
			return shortestAvailableCaption.First;
		} // SelectBestFitCaption


		public static IEnumerable<string> GetAvailableCaptions(
			string shortCaption,
			string longCaption,
			bool isCondition, int conditionsCount)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(shortCaption, "shortCaption");
			QUAREVIAUtils.VerifyArgumentNotNull(longCaption, "longCaption");

			// Long caption first, then short; order only settles ties of equal width.
			List<string> result = new List<string>
			{
				ConstructCaptionWithConditions(longCaption, isCondition, conditionsCount),
				ConstructCaptionWithConditions(shortCaption, isCondition, conditionsCount),
			};

			// The bare short caption is the narrowest last resort when the count text makes every
			// other variant too wide.
			if (isCondition)
			{
				result.Add(shortCaption);
			}

			return result;
		} // GetAvailableCaptions


		public static string ConstructCaptionWithConditions(string caption, bool isCondition, int conditionsCount)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(caption, "caption");
			// With a count of 0 the caption is returned unchanged, so the list may then hold the
			// short caption twice.
			if (!isCondition || conditionsCount <= 0)
				return caption;

			return string.Format(Resource.ActiveConditionsCountHeaderBoldTemplate, caption, conditionsCount);
		} // ConstructCaptionWithConditions


	} // HeaderCaptionUtility

} // QUAREVIA.Monitor.UI.Domain
