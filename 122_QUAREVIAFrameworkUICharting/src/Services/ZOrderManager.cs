/*
 * Keeps, for every chart element under a root, an ordered copy of its children in which index 0 is
 * the top. This copy is updated from the root's ElementAdded and ElementRemoved events. Initialize
 * must be called once before use, and Dispose undoes it. Promote and Activate reorder the lists.
 * Elements walks the tree topmost-first, and that order drives both user-input dispatch over the
 * canvas z-order levels and Represent.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections;
using QUAREVIA.Framework.UI.Charting.Collections;
using QUAREVIA.Framework.UI.Rendering;

#endregion

namespace QUAREVIA.Framework.UI.Charting.Services
{
	public sealed class ZOrderManager : IZOrderManager, ICustomInitialization, IDisposable
	{
		public event EventHandler<ChartElementEventArgs> ElementAdded;
		public event EventHandler<ChartElementEventArgs> ElementRemoved;
		public event EventHandler<EventArgs> ElementOrderChanged;
		public event EventHandler<UserInputEventArgs> BeforeUserEvent;
		public event EventHandler<UserInputEventArgs> AfterUserEvent;

		public ICanvas Canvas
		{
			get { return _canvas;}
		}

		private ChartElement _rootElement;
		private ICanvas _canvas;

		/// <summary>
		/// Every attached element has an entry, including leaves with an empty list. promote,
		/// GetElements and IsActive rely on index 0 being the top.
		/// </summary>
		private Dictionary<ChartElement, List<ChartElement>> _elementsOrder
			= new Dictionary<ChartElement, List<ChartElement>>();

		public ZOrderManager(ICanvas canvas)
		{
			_canvas = canvas;
		}

		public void Initialize(ChartElementContainer rootElement)
		{
			if (rootElement == null)
				throw new ArgumentNullException("rootElement");
			if (_rootElement != null)
				throw new InvalidOperationException("Already initialized");

			// The container must also be a ChartElement or the cast throws. The subscriptions are
			// to the root's events only, and the sender of each event is taken as the parent.
			_rootElement = (ChartElement)rootElement;
			_rootElement.ElementAdded += element_ElementAdded;
			_rootElement.ElementRemoved += element_ElementRemoved;

			attachToElement(_rootElement);
		}

		private void onBeforeUserEvent(object sender, UserInputEventArgs ev)
		{
			if (BeforeUserEvent != null)
				BeforeUserEvent(sender, ev);
		}

		private void onAfterUserEvent(object sender, UserInputEventArgs ev)
		{
			if (AfterUserEvent != null)
				AfterUserEvent(sender, ev);
		}

		/// <summary>
		/// With siblings [A,B,C]: C to Top gives [C,A,B], A to Bottom gives [B,C,A], C Up gives
		/// [A,C,B], and A Down gives [B,A,C]. Up and Down stop at the ends, and lists of zero or
		/// one element stay unchanged.
		/// </summary>
		private void promote(List<ChartElement> elementsList, ChartElement element, PromoteDirection direction)
		{
			if (elementsList.Count <= 1) return;
			int idx = elementsList.IndexOf(element);
			switch (direction)
			{
				case PromoteDirection.Top:
					elementsList.RemoveAt(idx);
					elementsList.Insert(0, element);
					return;
				case PromoteDirection.Bottom:
					elementsList.RemoveAt(idx);
					elementsList.Add(element);
					return;
				case PromoteDirection.Up:
					if (idx > 0)
					{
						ChartElement tmp = elementsList[idx - 1];
						elementsList[idx - 1] = elementsList[idx];
						elementsList[idx] = tmp;
					}
					return;
				case PromoteDirection.Down:
					if (idx < elementsList.Count - 1)
					{
						ChartElement tmp = elementsList[idx + 1];
						elementsList[idx + 1] = elementsList[idx];
						elementsList[idx] = tmp;
					}
					return;
				default:
					throw new InvalidProgramException("Enum value is out of range");
			}
		}

		/// <summary>
		/// Copies element.Elements as it is now and recurses, so each descendant gets its own
		/// entry. Attaching the same element twice throws.
		/// </summary>
		private void attachToElement(ChartElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (_elementsOrder.ContainsKey(element))
				throw new ArgumentException("element already in order");

			List<ChartElement> elements =
				new List<ChartElement>(element.Elements);
			_elementsOrder.Add(element, elements);

			foreach (ChartElement childElement in elements)
				attachToElement(childElement);
		}

		/// <summary>
		/// Descendants are removed before the element itself, walking the stored lists rather than
		/// the element's current children.
		/// </summary>
		private void detachFromElement(ChartElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (!_elementsOrder.ContainsKey(element))
				throw new ArgumentException("element not in order");

			foreach (ChartElement childElement in _elementsOrder[element])
				detachFromElement(childElement);

			_elementsOrder.Remove(element);
		}

		/// <summary>
		/// The new child is appended, so it starts at the bottom of its siblings. Its subtree is
		/// registered before ElementAdded is raised again to subscribers.
		/// </summary>
		private void element_ElementAdded(object sender, ChartElementEventArgs e)
		{
			ChartElement chartElement = (ChartElement)e.ChartElement;
			ChartElement newParent = (ChartElement)sender;
			_elementsOrder[newParent].Add(chartElement);

			attachToElement(chartElement);
			if (ElementAdded != null)
				ElementAdded(sender, e);
		}

		private void element_ElementRemoved(object sender, ChartElementEventArgs e)
		{
			ChartElement chartElement = (ChartElement)e.ChartElement;
			ChartElement oldParent = (ChartElement)sender;
			_elementsOrder[oldParent].Remove(chartElement);

			detachFromElement(chartElement);
			if (ElementRemoved != null)
				ElementRemoved(sender, e);
		}

		#region IZOrderManager Members

		/// <summary>
		/// Post-order walk: each child comes after its own descendants, and siblings come in list
		/// order, with the root last. For a root with [A,B], where A has [A1], the order is A1, A,
		/// B, root.
		/// </summary>
		public IEnumerable<ChartElement> Elements
		{
			get
			{
				foreach (ChartElement element in GetElements(_rootElement))
					yield return element;
				yield return _rootElement;
			}
		}

		public IEnumerable<ChartElement> GetElements(ChartElement parent)
		{
			List<ChartElement> elements;
			if (_elementsOrder.TryGetValue(parent, out elements))
			{
				foreach (ChartElement element in elements)
				{
					foreach (ChartElement childElement in GetElements(element))
						yield return childElement;
					yield return element;
				}
			}
		}

		public void Promote(ChartElement element, PromoteDirection direction)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			// The element must resolve this same manager through its own services, which ties it
			// to this tree.
			if (element.GetService<IZOrderManager>() != this)
				throw new InvalidOperationException("ZOrderManager is incorrect");

			// An element whose parent is not a ChartElement is not moved, yet ElementOrderChanged
			// is still raised, as it is whenever no actual move happens.
			ChartElement parent = element.Parent as ChartElement;
			if (parent != null)
			{
				List<ChartElement> elementsList = _elementsOrder[parent];
				promote(elementsList, element, direction);
			}

			if (ElementOrderChanged != null)
				ElementOrderChanged(element, EventArgs.Empty);
		}

		public void Activate(ChartElement element)
		{
			if (element == null) throw new ArgumentNullException("element");
			if (element.GetService<IZOrderManager>() != this)
				throw new InvalidOperationException("ZOrderManager is incorrect");

			// Brings each ancestor to the top of its siblings, from the element up to but not
			// including the root, so the whole chain ends up first in Elements.
			ChartElement child = element;
			while ((child != null) && (child != _rootElement))
			{
				Promote(child, PromoteDirection.Top);
				child = child.Parent as ChartElement;
			}
		}

		public bool IsActive(ChartElement element)
		{
			if (element == null) throw new ArgumentNullException("element");
			if (element.GetService<IZOrderManager>() != this)
				throw new InvalidOperationException("ZOrderManager is incorrect");

			ChartElement child = element;
			ChartElement parent = child.Parent as ChartElement;
			// Checks that each element is at index 0 under its parent, walking upward and stopping
			// at the root. An element whose parent is the root returns true without any check.
			while ((parent != null) && (parent != _rootElement))
			{
				if (_elementsOrder[parent][0] != child)
					return false;
				child = parent;
				parent = child.Parent as ChartElement;
			}
			return true;
		}

		/// <summary>
		/// Every visible element gets the post-processing call, whether or not the event was
		/// handled.
		/// </summary>
		private void doProcessPostUserEvent(object sender, UserInputEventArgs args)
		{
			foreach (ChartElement element in this.Elements)
			{
				if (element.Visible)
					element.PostProcessUserEvent(sender, args);
			}
		}

		/// <summary>
		/// Walks the canvas levels from the last index down to 0 and sets args.Level for each. At
		/// each level every visible element is offered the event in Elements order, top first. The
		/// first element that returns true ends all dispatch. HandledBy is set to it only if the
		/// element has not already set it.
		/// </summary>
		private void doProcessUserEvent(object sender, UserInputEventArgs args)
		{
			for (int i = Canvas.ZOrderLevels.Count - 1; i >= 0; i--)
			{
				args.Level = Canvas.ZOrderLevels[i];
				foreach (ChartElement element in this.Elements)
				{
					if (element.Visible)
						if (element.ProcessUserEvent(sender, args))
						{
							if (args.HandledBy == null)
								args.HandledBy = element;
							return;
						}
				}
			}
		}

		/// <summary>
		/// Order: BeforeUserEvent is raised with this manager as sender, then dispatch, then
		/// post-processing, then AfterUserEvent. The result is true when HandledBy ended up set.
		/// </summary>
		public bool ProcessUserEvent(object sender, UserInputEventArgs args)
		{
			onBeforeUserEvent(this, args);
			doProcessUserEvent(sender, args);
			doProcessPostUserEvent(sender, args);
			onAfterUserEvent(this, args);
			return args.HandledBy != null;
		}

		public void Represent()
		{
			foreach (ChartElement element in this.Elements)
				element.Represent();
		}

		#endregion

		/// <summary>
		/// Removes the whole tree from the order map and unhooks the root events. _rootElement
		/// becomes null, so a repeated Dispose does nothing.
		/// </summary>
		public void Dispose()
		{
			if (_rootElement != null)
			{
				detachFromElement(_rootElement);
				_rootElement.ElementAdded -= element_ElementAdded;
				_rootElement.ElementRemoved -= element_ElementRemoved;
				_rootElement = null;
			}
		}
	}
}
