/*
 * Event data that passes a newly created nugget to its subscribers.
 */
using System;
using QUAREVIA.Framework.UI.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	public class NuggetCreatedEventArgs : EventArgs
	{
		public readonly INugget Nugget;

		public NuggetCreatedEventArgs(INugget nugget)
		{
			Nugget = nugget;
		}
	}
}
