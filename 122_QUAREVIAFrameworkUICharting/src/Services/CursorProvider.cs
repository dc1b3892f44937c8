/*
 * Chooses the mouse cursor for a chart from per-element cursors plus a default one, and pushes it
 * to the widget service. It hooks the container's Init and Uninit events, and on init subscribes
 * to the z-order manager's input and removal events. After each mouse movement event it walks from
 * the handling element up through its parents to the first one with a registered cursor. That
 * element becomes active and its cursor is shown; if none is found, the default cursor is shown.
 * Cursor changes made through SetCursor show up at the next mouse movement event.
 */
using QUAREVIA.Framework.UI.Rendering;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
namespace QUAREVIA.Framework.UI.Charting.Services
{
	public sealed class CursorProvider : ChartServiceBase, ICursorProvider, ICustomInitialization
	{
		/// <summary>
		/// Holds only elements given an explicit cursor; an element without an entry inherits one
		/// from the nearest registered ancestor.
		/// </summary>
		private readonly Dictionary<object, Cursor> _elementCursors = new Dictionary<object, Cursor>();

		/// <summary>
		/// The nearest registered element found for the last handled mouse event; null means the
		/// default cursor applies.
		/// </summary>
		private object _activeElement;

		private Cursor _defaultCursor;

		private ChartElementContainer _container;

		private const int RESOURCE_CURSORS = 2;

		/// <summary>
		/// Static, so one cache of cursors loaded from embedded resources serves every provider
		/// instance.
		/// </summary>
		private static readonly Dictionary<string, Cursor> _resourceCursors = new Dictionary<string, Cursor>(2);

		/// <summary>
		/// Sets the default cursor first. If the container is already initialized at this point,
		/// hooks up at once; otherwise initialization happens when its Init event fires.
		/// </summary>
		void ICustomInitialization.Initialize(ChartElementContainer container)
		{
			this._defaultCursor = CursorProvider.convertTo(CursorType.Default);
			this._container = container;
			this._container.Init += new EventHandler(this.container_Init);
			this._container.Uninit += new EventHandler(this.container_Uninit);
			if (this._container.IsInitialized)
			{
				this.initialize();
			}
		}

		/// <summary>
		/// A null element replaces the default cursor. A null cursor removes the element's entry;
		/// otherwise the entry is added or replaced. The widget is not updated here.
		/// </summary>
		void ICursorProvider.SetCursor(ChartElement element, Cursor cursor)
		{
			if (element == null)
			{
				this._defaultCursor = cursor;
				return;
			}
			if (cursor == null)
			{
				this._elementCursors.Remove(element);
				return;
			}
			this._elementCursors[element] = cursor;
		}

		/// <summary>
		/// Returns null for an element with no entry; the default cursor is never returned from
		/// here.
		/// </summary>
		Cursor ICursorProvider.GetCursor(ChartElement element)
		{
			Cursor result;
			this._elementCursors.TryGetValue(element, out result);
			return result;
		}

		/// <summary>
		/// The cursor type is converted through convertTo. A type it does not map yields null,
		/// which the other overload treats as removal, or as a null default when the element is
		/// null.
		/// </summary>
		void ICursorProvider.SetCursor(ChartElement element, CursorType cursorType)
		{
			((ICursorProvider)this).SetCursor(element, CursorProvider.convertTo(cursorType));
		}

		/// <summary>
		/// Does nothing without a widget service. Otherwise it applies the active element's cursor,
		/// falling back to the default when there is no active element or no entry.
		/// </summary>
		private void updateWidget()
		{
			IWidgetServices service = this._container.GetService<IWidgetServices>();
			if (service != null)
			{
				Cursor value = null;
				if (this._activeElement != null)
				{
					this._elementCursors.TryGetValue(this._activeElement, out value);
				}
				service.Cursor = (value ?? this._defaultCursor);
			}
		}

		private void container_Uninit(object source, EventArgs e)
		{
			this.uninitialize();
		}

		private void container_Init(object source, EventArgs e)
		{
			this.initialize();
		}

		private void zorderManager_ElementRemoved(object sender, ChartElementEventArgs e)
		{
			// Acts only when the removed element both had an entry and was active; removing any
			// other element just drops its entry.
			if (this._elementCursors.Remove(e.ChartElement) && this._activeElement == e.ChartElement)
			{
				this._activeElement = null;
				this.updateWidget();
			}
		}

		private void zorderManager_AfterUserEvent(object sender, QUAREVIA.Framework.UI.Rendering.UserInputEventArgs e)
		{
			if (CursorProvider.shouldHandle(e.InputType))
			{
				this._activeElement = null;
				// The dictionary is checked before the type test, so a handler that is not a
				// ChartElement can still match. The walk stops at the first such object without an
				// entry, so the cast only runs on ChartElements. For example, if a child with no
				// entry handled the event and its parent has Cross registered, the parent becomes
				// active and Cross is shown.
				for (object obj = e.HandledBy; obj != null; obj = ((ChartElement)obj).Parent)
				{
					if (this._elementCursors.ContainsKey(obj))
					{
						this._activeElement = obj;
						break;
					}
					if (!(obj is ChartElement))
					{
						break;
					}
				}
				this.updateWidget();
			}
		}

		private void zorderManager_BeforeUserEvent(object sender, QUAREVIA.Framework.UI.Rendering.UserInputEventArgs e)
		{
			if (CursorProvider.shouldHandle(e.InputType))
			{
				// Reapplies the cursor chosen after the previous event before the new one is
				// dispatched.
				this.updateWidget();
			}
		}

		private void initialize()
		{
			// Without a z-order manager no events are hooked, and only the default cursor is
			// applied.
			IZOrderManager service = this._container.GetService<IZOrderManager>();
			if (service != null)
			{
				service.BeforeUserEvent += new EventHandler<QUAREVIA.Framework.UI.Rendering.UserInputEventArgs>(this.zorderManager_BeforeUserEvent);
				service.AfterUserEvent += new EventHandler<QUAREVIA.Framework.UI.Rendering.UserInputEventArgs>(this.zorderManager_AfterUserEvent);
				service.ElementRemoved += new EventHandler<ChartElementEventArgs>(this.zorderManager_ElementRemoved);
			}
			this.updateWidget();
		}

		private void uninitialize()
		{
			// All per-element cursors are dropped; the default cursor is kept.
			this._elementCursors.Clear();
			IZOrderManager service = this._container.GetService<IZOrderManager>();
			if (service != null)
			{
				service.BeforeUserEvent -= new EventHandler<QUAREVIA.Framework.UI.Rendering.UserInputEventArgs>(this.zorderManager_BeforeUserEvent);
				service.AfterUserEvent -= new EventHandler<QUAREVIA.Framework.UI.Rendering.UserInputEventArgs>(this.zorderManager_AfterUserEvent);
				service.ElementRemoved -= new EventHandler<ChartElementEventArgs>(this.zorderManager_ElementRemoved);
			}
		}

		/// <summary>
		/// Only pointer movement, hover, enter, leave and wheel events change the cursor; clicks
		/// and key events do not.
		/// </summary>
		private static bool shouldHandle(UserInputType inputType)
		{
			switch (inputType)
			{
			case UserInputType.MouseEnter:
			case UserInputType.MouseHover:
			case UserInputType.MouseLeave:
			case UserInputType.MouseMove:
			case UserInputType.MouseWheel:
				return true;
			case UserInputType.MouseDown:
			case UserInputType.MouseUp:
			case UserInputType.KeyDown:
			case UserInputType.KeyPress:
			case UserInputType.KeyUp:
				return false;
			default:
				return false;
			}
		}

		private static string getResourceCursorName(string cursorName)
		{
			return string.Format("QUAREVIA.Framework.UI.Charting.Resources.{0}.cur", cursorName);
		}

		/// <summary>
		/// A load is attempted only while the name is not yet cached, and any exception thrown
		/// while loading is caught here.
		/// </summary>
		private static Cursor getResourceCursor(string cursorName)
		{
			if (!CursorProvider._resourceCursors.ContainsKey(cursorName))
			{
				try
				{
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					CursorProvider._resourceCursors.Add(cursorName, new Cursor(executingAssembly.GetManifestResourceStream(CursorProvider.getResourceCursorName(cursorName))));
				}
				catch
				{
				}
			}
			return CursorProvider._resourceCursors[cursorName] ?? Cursors.Default;
		}

		/// <summary>
		/// Maps each CursorType to the matching WinForms stock cursor. Grab comes from an embedded
		/// resource, and any other value gives null.
		/// </summary>
		private static Cursor convertTo(CursorType cursorType)
		{
			switch (cursorType)
			{
			case CursorType.AppStarting:
				return Cursors.AppStarting;
			case CursorType.Arrow:
				return Cursors.Arrow;
			case CursorType.Cross:
				return Cursors.Cross;
			case CursorType.Default:
				return Cursors.Default;
			case CursorType.Hand:
				return Cursors.Hand;
			case CursorType.Help:
				return Cursors.Help;
			case CursorType.HSplit:
				return Cursors.HSplit;
			case CursorType.IBeam:
				return Cursors.IBeam;
			case CursorType.No:
				return Cursors.No;
			case CursorType.NoMove2D:
				return Cursors.NoMove2D;
			case CursorType.NoMoveHoriz:
				return Cursors.NoMoveHoriz;
			case CursorType.NoMoveVert:
				return Cursors.NoMoveVert;
			case CursorType.PanEast:
				return Cursors.PanEast;
			case CursorType.PanNE:
				return Cursors.PanNE;
			case CursorType.PanNorth:
				return Cursors.PanNorth;
			case CursorType.PanNW:
				return Cursors.PanNW;
			case CursorType.PanSE:
				return Cursors.PanSE;
			case CursorType.PanSouth:
				return Cursors.PanSouth;
			case CursorType.PanSW:
				return Cursors.PanSW;
			case CursorType.PanWest:
				return Cursors.PanWest;
			case CursorType.SizeAll:
				return Cursors.SizeAll;
			case CursorType.SizeNESW:
				return Cursors.SizeNESW;
			case CursorType.SizeNS:
				return Cursors.SizeNS;
			case CursorType.SizeNWSE:
				return Cursors.SizeNWSE;
			case CursorType.SizeWE:
				return Cursors.SizeWE;
			case CursorType.UpArrow:
				return Cursors.UpArrow;
			case CursorType.VSplit:
				return Cursors.VSplit;
			case CursorType.WaitCursor:
				return Cursors.WaitCursor;
			case CursorType.Grab:
				return CursorProvider.getResourceCursor("Grab");
			default:
				return null;
			}
		}
	}
}
