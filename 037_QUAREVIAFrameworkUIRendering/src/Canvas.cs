/*
 * Keeps each host's layers in a group, found by host GUID through a dictionary and kept in drawing
 * order on a stack. Hosts get layers through GetOrCreateLayer. Adding a new host sets
 * IsSortingNeeded, and Arrange rebuilds the stack from the caller's GUID order, clearing the flag.
 * Render sorts every group's layers into per-level buckets and draws them level by level. Changing
 * Size drops all layers, so hosts must create them again at the new size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Rendering
{
	internal class Canvas : ICanvas, IDisposable
	{
		private static ReadOnlyCollection<ZOrderLevel> _zOrderLevels;

		static ReadOnlyCollection<ZOrderLevel> zOrderLevels
		{
			get
			{
				// Built once, in the order Enum.GetValues returns the levels. Aliased enum members
				// share a value, so Contains skips them and no level is rendered twice.
				if (_zOrderLevels == null)
				{
					List<ZOrderLevel> zOrderLevels = new List<ZOrderLevel>();
					foreach (ZOrderLevel obj in Enum.GetValues(typeof(ZOrderLevel)))
					{
						if (!zOrderLevels.Contains(obj))
						{
							zOrderLevels.Add(obj);
						}
					}
					_zOrderLevels = new ReadOnlyCollection<ZOrderLevel>(zOrderLevels);
				}

				return _zOrderLevels;
			}
		}

		private Dictionary<Guid, LayerGroup> _groupDictionary;
		private Stack<LayerGroup> _groupList;
		private bool _isSortingNeeded;
		private IRenderer _renderer;
		private Size _size;
		private Dictionary<ZOrderLevel, List<ILayer>> _layersCache;

		internal Canvas(IRenderer currentRenderer)
		{
			_groupDictionary = new Dictionary<Guid, LayerGroup>();
			_groupList = new Stack<LayerGroup>();
			_isSortingNeeded = true;
			_renderer = currentRenderer;

			_layersCache = new Dictionary<ZOrderLevel, List<ILayer>>();
			// Every level gets a bucket in advance, so Render and arrangeLayersByLevels can index
			// the bucket without checking for it.
			foreach (ZOrderLevel level in zOrderLevels) 
				_layersCache[level] = new List<ILayer>();
		}

		public bool IsSortingNeeded
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _isSortingNeeded; }
		}

		public System.Drawing.Size Size
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _size; }
			set
			{
				if (_size != value)
				{
					// Layers may be created for a given Size (see CreateLayer), so all of them are
					// dropped and the hosts must create them again.
					foreach (LayerGroup group in _groupList)
						group.DropLayers();

					_size = value;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Disposes every group still on the stack, so their layers are disposed too. The
			// renderer is released but not disposed.
			foreach (LayerGroup group in _groupList)
				group.Dispose();

			_groupList.Clear();
			_groupDictionary.Clear();
			_renderer = null;
		}

		public ILayer GetOrCreateLayer(Guid hostID,string layerID, ZOrderLevel level)
		{
			LayerGroup group;
			ILayer layer;
			if (!_groupDictionary.TryGetValue(hostID, out group))
			{
				group = new LayerGroup(hostID);
				// The new group goes on top of the stack and sorting is flagged, so the caller
				// should call Arrange to place it properly.
				_groupList.Push(group);
				_groupDictionary.Add(hostID, group);
				_isSortingNeeded = true;
				layer = createAndAddLayerToGroup(group, layerID, level);
			}
			else
			{
				// An existing layer is returned as is, even if the requested level is different.
				layer = group.GetLayer(layerID);
				if (layer == null)
				{
					layer = createAndAddLayerToGroup(group, layerID, level);
				}
			}

			return layer;
		}

		public ILayer ResetOrCreateLayer(Guid hostID, string layerID, ZOrderLevel level)
		{
			ILayer result = GetOrCreateLayer(hostID, layerID, level);
			result.Reset();
			return result;
		}

		public ILayer GetLayer(Guid hostID, string layerID)
		{
			LayerGroup group;
			ILayer layer = null;
			if (_groupDictionary.TryGetValue(hostID, out group))
			{
				layer = group.GetLayer(layerID);
			}
			return layer;
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<ILayer> GetHostLayers(Guid hostID)
		{
			LayerGroup group;
			if (_groupDictionary.TryGetValue(hostID, out group))
			{
				// Wraps the group's live list, so later changes to the group show through this
				// collection.
				return new ReadOnlyCollection<ILayer>(group.Layers);
			}
			return null;
		}

		public void DropHostLayers(Guid hostID)
		{
			LayerGroup group;
			if (_groupDictionary.TryGetValue(hostID, out group))
			{
				group.DropLayers();
			}
		}
		
		public void ResetHostLayers(Guid hostID)
		{
			LayerGroup group;
			if (_groupDictionary.TryGetValue(hostID, out group))
			{
				group.ResetLayers();
			}
		}

		public void DropLayer(Guid hostID, string layerID)
		{
			LayerGroup group;
			if (_groupDictionary.TryGetValue(hostID, out group))
			{
				group.DropLayer(layerID);
			}
		}

		public void Arrange(IEnumerable<Guid> enumerator)
		{
			_groupList.Clear();
			// Stack enumeration is last-in-first-out, so the last GUID given is drawn first within
			// each level and the first GUID ends up on top. Unknown GUIDs are ignored.
			foreach (Guid guid in enumerator)
			{
				LayerGroup group;
				if (_groupDictionary.TryGetValue(guid, out group))
					_groupList.Push(group);
			}
			// If fewer groups were pushed than are registered, some hosts were left out, and those
			// groups are disposed.
			if (_groupDictionary.Count != _groupList.Count) removeResidualGroups();
			_isSortingNeeded = false;
		}

		public virtual void Render(QUAREVIA.Framework.UI.Rendering.IRender renderer, RenderingPriority priority)
		{
			arrangeLayersByLevels();
			foreach (ZOrderLevel level in zOrderLevels)
			{
				List<ILayer> layers = _layersCache[level];
				foreach (ILayer layer in layers)
				{
					// A layer is drawn only if its priority is at least the requested one.
					// Settings are reset before each layer so one layer's state does not carry
					// over to the next.
					if (layer.RenderingPriority >= priority)
					{
						renderer.ResetSettings();
						layer.Render(renderer);
					}
				}
				// The buckets are reused between calls, so each one is emptied here; otherwise
				// layers would pile up with every Render.
				layers.Clear();
			}
		}

		public ReadOnlyCollection<ZOrderLevel> ZOrderLevels
		{
			get { return zOrderLevels; }
		}

		protected virtual ILayer CreateLayer(string layerID, ZOrderLevel level)
		{
			ILayer layer = null;
			// The renderer may return a specialised layer for the current Size. If it returns
			// null, or after Dispose, a GenericLayer is used instead.
			if (_renderer != null)
				layer = _renderer.CreateSpecificLayer(layerID, level, Size);
			if (layer == null)
				layer = new GenericLayer(layerID, level);
			return layer;
		}

		private void arrangeLayersByLevels()
		{
			foreach (LayerGroup group in _groupList)
				foreach (ILayer layer in group.Layers)
					_layersCache[layer.Level].Add(layer);
		}

		private ILayer createAndAddLayerToGroup(LayerGroup group, string layerID, ZOrderLevel level)
		{
			ILayer layer = CreateLayer(layerID, level);
			group.AddLayer(layer);
			return layer;
		}

		private void removeResidualGroups()
		{
			// Groups still on the stack move into a new dictionary and are removed from the old
			// one. Whatever is left in the old dictionary is residual and gets disposed before the
			// swap.
			Dictionary<Guid, LayerGroup> groupDictionary = new Dictionary<Guid, LayerGroup>(_groupList.Count);
			foreach (LayerGroup group in _groupList)
			{
				groupDictionary.Add(group.GroupID, group);
				_groupDictionary.Remove(group.GroupID);
			}
			foreach (KeyValuePair<Guid, LayerGroup> pair in _groupDictionary)
			{
				pair.Value.Dispose();
			}
			_groupDictionary = groupDictionary;
		}

		private class LayerGroup : IDisposable
		{
			private readonly System.Guid _groupID;
			private List<ILayer> _layers;

			public IList<ILayer> Layers
			{
				get { return _layers; }
			}

			public System.Guid GroupID
			{
				get { return _groupID; }
			}

			public LayerGroup(System.Guid guid)
			{
				_groupID = guid;
				_layers = new List<ILayer>();
			}

			public ILayer GetLayer(string layerID)
			{
				int index = findLayer(layerID);
				if (index >= 0)
				{
					return _layers[index];
				}
				return null;
			}

			public void AddLayer(ILayer layer)
			{
				_layers.Add(layer);
			}

			public void DropLayer(string layerID)
			{
				int index = findLayer(layerID);
				if (index >= 0)
				{
					_layers[index].Dispose();
					_layers.RemoveAt(index);
				}
			}

			public void DropLayers()
			{
				foreach (ILayer layer in _layers) 
					layer.Dispose();
				_layers.Clear();
			}
			
			public void ResetLayers()
			{
				foreach (ILayer layer in _layers)
					layer.Reset();
			}

			public void Dispose()
			{
				// Setting _layers to null makes a second Dispose do nothing.
				if (_layers != null)
				{
					DropLayers();
					_layers = null;
				}
			}

			private int findLayer(string layerID)
			{
				// Linear search that returns the first layer whose ID matches, or -1 if none does.
				for (int i = 0; i < _layers.Count; i++)
					if (_layers[i].ID.Equals(layerID))
						return i;
				return -1;
			}
		}
	}
}
