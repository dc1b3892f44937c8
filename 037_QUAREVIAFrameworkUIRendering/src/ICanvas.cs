/*
 * Keeps layers keyed by host ID and layer ID, each at a z-order level. Hosts get, reset or drop
 * their layers; Arrange takes a sequence of host IDs, and Render draws onto a renderer at a given
 * priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QUAREVIA.Framework.UI.Rendering
{
	public interface ICanvas
	{
		ILayer GetOrCreateLayer(Guid hostID, string layerID, ZOrderLevel level);
		ILayer ResetOrCreateLayer(Guid hostID, string layerID, ZOrderLevel level);
		void DropHostLayers(Guid hostID);
		void ResetHostLayers(Guid hostID);
		void DropLayer(Guid hostID, string layerID);
		void Arrange(IEnumerable<Guid> enumerator);
		void Render(IRender renderer, RenderingPriority priority);
		ReadOnlyCollection<ZOrderLevel> ZOrderLevels { get; }
	}
}
