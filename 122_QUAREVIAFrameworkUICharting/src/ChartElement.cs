using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Rendering;

#nullable enable

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// This is the one and only chart element entity that all other
    /// chart element types are derived from.
    /// </summary>
    public abstract class ChartElement : ChartElementContainer, IUserInputHandler
    {
        #region Public interface definition
        /// <summary>
        /// This holds the engine assigned or created lazily by LayoutManager. Read it only through
        /// that property.
        /// </summary>
        private LayoutEngine? _layoutEngine;
        /// <summary>
        /// The backing store for Extents. Writing it directly skips layout and the ExtentsChanged
        /// event.
        /// </summary>
        private Rectangle _extents;

        #region User input events

        /// <summary>
        /// Event fired when the mouse is pressed while acting on the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseDown
        {
            // Synchronized accessors lock on the instance, so adding and removing handlers from
            // several threads are serialized on this element.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseDown, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseDown, value); }
        }

        /// <summary>
        /// Event fired when the mouse is released while acting on the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseUp, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseUp, value); }
        }

        /// <summary>
        /// Event fired when the mouse is clicked while acting on the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseClick, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseClick, value); }
        }

        /// <summary>
        /// Event fired when the mouse is double-clicked while acting on the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseDoubleClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseDoubleClick, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseDoubleClick, value); }
        }

        /// <summary>
        /// Event fired when the mouse moves over the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseMove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseMove, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseMove, value); }
        }

        /// <summary>
        /// Event fired when the mouse wheel is rolled while acting on the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseWheel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseWheel, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseWheel, value); }
        }

        /// <summary>
        /// Event fired when the mouse leaves the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseLeave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseLeave, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseLeave, value); }
        }

        /// <summary>
        /// Event fired when the chart element got control of the mouse events.
        /// </summary>
        public event EventHandler<UserInputEventArgs> MouseEventsCaptured
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventMouseEventsCaptured, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventMouseEventsCaptured, value); }
        }

        /// <summary>
        /// Event fired when the chart element accepts key down event.
        /// </summary>
        public event EventHandler<UserInputEventArgs> KeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventKeyDown, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventKeyDown, value); }
        }

        /// <summary>
        /// Event fired when the chart element accepts key press event.
        /// </summary>
        public event EventHandler<UserInputEventArgs> KeyPress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventKeyPress, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventKeyPress, value); }
        }

        /// <summary>
        /// Event fired when the chart element accepts key up event.
        /// </summary>
        public event EventHandler<UserInputEventArgs> KeyUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventKeyUp, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventKeyUp, value); }
        }

        /// <summary>
        /// Raises MouseDown event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseDown(object sender, UserInputEventArgs e)
        {
            // The handler is read from the list at the moment of raising, so handlers added or
            // removed during dispatch take effect from the next event. Nothing is raised when
            // there are no subscribers.
            if (Events[EventMouseDown] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseUp event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseUp(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseUp] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseClick event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseClick(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseClick] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseDoubleClick event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseDoubleClick(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseDoubleClick] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseMove event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseMove(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseMove] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseWheel event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseWheel(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseWheel] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseLeave event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseLeave(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseLeave] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises MouseEventsCaptured event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnMouseEventsCaptured(object sender, UserInputEventArgs e)
        {
            if (Events[EventMouseEventsCaptured] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises KeyDown event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnKeyDown(object sender, UserInputEventArgs e)
        {
            if (Events[EventKeyDown] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises KeyPress event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnKeyPress(object sender, UserInputEventArgs e)
        {
            if (Events[EventKeyPress] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises KeyUp event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnKeyUp(object sender, UserInputEventArgs e)
        {
            if (Events[EventKeyUp] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Event fired after mouse down has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseDown, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseDown, value); }
        }

        /// <summary>
        /// Event fired after mouse up has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseUp, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseUp, value); }
        }

        /// <summary>
        /// Event fired after mouse click has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseClick, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseClick, value); }
        }

        /// <summary>
        /// Event fired after mouse double click has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseDoubleClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseDoubleClick, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseDoubleClick, value); }
        }

        /// <summary>
        /// Event fired after mouse the move event has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseMove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseMove, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseMove, value); }
        }

        /// <summary>
        /// Event fired after the mouse wheel roll event has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseWheel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseWheel, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseWheel, value); }
        }

        /// <summary>
        /// Event fired after the leave event has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseLeave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseLeave, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseLeave, value); }
        }

        /// <summary>
        /// Event fired after control of the mouse events has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostMouseEventsCaptured
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostMouseEventsCaptured, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostMouseEventsCaptured, value); }
        }

        /// <summary>
        /// Event fired after key down event has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostKeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostKeyDown, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostKeyDown, value); }
        }

        /// <summary>
        /// Event fired after key press event has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostKeyPress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostKeyPress, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostKeyPress, value); }
        }

        /// <summary>
        /// Event fired after key up event has been handled by the chart element.
        /// </summary>
        public event EventHandler<UserInputEventArgs> PostKeyUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Events.AddHandler(EventPostKeyUp, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Events.RemoveHandler(EventPostKeyUp, value); }
        }

        /// <summary>
        /// Raises PostMouseDown event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseDown(object sender, UserInputEventArgs e)
        {
            // The same pattern as the first-stage raisers, but keyed by the Post event object.
            if (Events[EventPostMouseDown] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseUp event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseUp(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseUp] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseClick event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseClick(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseClick] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseDoubleClick event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseDoubleClick(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseDoubleClick] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseMove event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseMove(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseMove] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseWheel event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseWheel(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseWheel] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseLeave event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseLeave(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseLeave] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostMouseEventsCaptured event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostMouseEventsCaptured(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostMouseEventsCaptured] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostKeyDown event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostKeyDown(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostKeyDown] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostKeyPress event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostKeyPress(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostKeyPress] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Raises PostKeyUp event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="e">Parameters of the event being raised.</param>
        protected virtual void OnPostKeyUp(object sender, UserInputEventArgs e)
        {
            if (Events[EventPostKeyUp] is EventHandler<UserInputEventArgs> handler)
                handler(sender, e);
        }

        /// <summary>
        /// Returns true if the ZOrderLevel is considered valid for the chart element
        /// (e.g. the level is at the top ZOrderLevel for the chart element). Allows
        /// additional user input and post user input events/processing to be ignored
        /// if the ZOrderLevel is not relevant to the chart element.
        /// </summary>
        /// <param name="level">The given ZOrderLevel.</param>
        /// <returns>True if the ZOrderLevel is considered valid for the chart element.</returns>
        protected virtual bool IsLevelValid(ZOrderLevel level)
        {
            // By default every level is accepted. Derived elements override this to ignore input
            // aimed at other z-order levels.
            return true;
        }

        /// <summary>
        /// Processes user input event.
        /// </summary>
        /// <param name="sender">Sender of events.</param>
        /// <param name="args">User input event details.</param>
        /// <returns>Returns true, if the event is handled.</returns>
        /// <remarks>
        /// Note that if an event is handled, the <see cref="UserInputEventArgs.HandledBy">HandledBy</see>
        /// property of the passed arguments must be assigned to <see langword="this"/> object and <see langword="true"/> is returned.
        /// </remarks>
        public virtual bool ProcessUserEvent(object sender, UserInputEventArgs args)
        {
            // The level filter applies only to this first stage. When IsLevelValid rejects the
            // level, no handler runs and false is returned, whatever HandledBy holds.
            if (IsLevelValid(args.Level))
            {
                // Input types not listed here raise nothing. The result then depends only on the
                // HandledBy value already in the arguments.
                switch (args.InputType)
                {
                    case UserInputType.MouseDown:
                        OnMouseDown(sender, args);
                        break;
                    case UserInputType.MouseUp:
                        OnMouseUp(sender, args);
                        break;
                    case UserInputType.MouseClick:
                        OnMouseClick(sender, args);
                        break;
                    case UserInputType.MouseDoubleClick:
                        OnMouseDoubleClick(sender, args);
                        break;
                    case UserInputType.MouseMove:
                        OnMouseMove(sender, args);
                        break;
                    case UserInputType.MouseWheel:
                        OnMouseWheel(sender, args);
                        break;
                    case UserInputType.MouseLeave:
                        OnMouseLeave(sender, args);
                        break;
                    case UserInputType.MouseEventsCaptured:
                        OnMouseEventsCaptured(sender, args);
                        break;
                    case UserInputType.KeyDown:
                        OnKeyDown(sender, args);
                        break;
                    case UserInputType.KeyPress:
                        OnKeyPress(sender, args);
                        break;
                    case UserInputType.KeyUp:
                        OnKeyUp(sender, args);
                        break;
                }
                // Handlers report handling by setting HandledBy on the arguments. The return value
                // depends only on that property, not on which handler ran. If HandledBy was
                // already set when the arguments arrived, this returns true even when no handler
                // touched them.
                return args.HandledBy != null;
            }
            return (false);
        }

        /// <summary>
        /// Post processes the user input event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">User input event details.</param>
        public virtual void PostProcessUserEvent(object sender, UserInputEventArgs args)
        {
            // The post stage has no level check. It raises the Post event for every listed input
            // type, so subscribers see events this element skipped in the first stage. Types not
            // listed are ignored.
            switch (args.InputType)
            {
                case UserInputType.MouseDown:
                    OnPostMouseDown(sender, args);
                    break;
                case UserInputType.MouseUp:
                    OnPostMouseUp(sender, args);
                    break;
                case UserInputType.MouseClick:
                    OnPostMouseClick(sender, args);
                    break;
                case UserInputType.MouseDoubleClick:
                    OnPostMouseDoubleClick(sender, args);
                    break;
                case UserInputType.MouseMove:
                    OnPostMouseMove(sender, args);
                    break;
                case UserInputType.MouseWheel:
                    OnPostMouseWheel(sender, args);
                    break;
                case UserInputType.MouseLeave:
                    OnPostMouseLeave(sender, args);
                    break;
                case UserInputType.MouseEventsCaptured:
                    OnPostMouseEventsCaptured(sender, args);
                    break;
                case UserInputType.KeyDown:
                    OnPostKeyDown(sender, args);
                    break;
                case UserInputType.KeyPress:
                    OnPostKeyPress(sender, args);
                    break;
                case UserInputType.KeyUp:
                    OnPostKeyUp(sender, args);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Calls chart invalidation for all elements that are registered as chart services.
        /// </summary>
        /// <param name="invalidateData">Additional data.</param>
        protected virtual void OnInvalidate(DocumentInvalidatedEventArgs invalidateData)
        {
            // Invalidation is passed to the chart resolved from services. Derived elements can
            // override this to add their own handling.
            Chart.Invalidate(invalidateData);
        }

        /// <summary>
        /// Determines whether the chart element is visible.
        /// </summary>
        public virtual bool Visible
        {
            // The value is the effective visibility, not the raw flag. The element is visible only
            // if its own flag is set and every ChartElement ancestor is visible too. A parent that
            // is not a ChartElement ends the walk. Example: the flag is true but the grandparent
            // is hidden, so this returns false.
            get { return Parent is not ChartElement parent || parent.Visible ? visible : false; }
            set
            {
                // The comparison uses the raw flag, not the effective value. Changing the flag
                // under a hidden parent still calls RedrawAll, and RedrawAll then drops the layers
                // because Visible reads false.
                if (visible != value)
                {
                    visible = value;
                    RedrawAll();
                }
            }
        }

        /// <summary>
        /// A new ID is created for each instance and never changes. The canvas uses it as the host
        /// key for this element's layers, so layers are never shared between elements.
        /// </summary>
        private readonly Guid _chartElementID = Guid.NewGuid();

        /// <summary>
        /// Gets the chart element ID.
        /// </summary>
        public Guid ID
        {
            get { return (_chartElementID); }
        }

        /// <summary>
        /// Gets or sets the location and size of the chart element.
        /// </summary>
        public virtual Rectangle Extents
        {
            get
            {
                return _extents;
            }
            set
            {
                // Nothing happens when the rectangle is unchanged, so assigning the same value
                // does not trigger layout or raise the event.
                if (_extents != value)
                {
                    _extents = value;
                    // Layout runs before ExtentsChanged is raised, so subscribers see child
                    // elements already arranged for the new extents.
                    DoLayout();
                    OnExtentsChanged();
                }
            }
        }

        /// <summary>
        /// This is the key for ExtentsChanged in the Events list, shared by all instances.
        /// </summary>
        private static readonly object EventExtentsChanged = new();

        /// <summary>
        /// Event raised when back end control layout is updated.
        /// </summary>
        public event EventHandler<EventArgs> ExtentsChanged
        {
            // Unlike the input events, these accessors carry no synchronization attribute.
            add { Events.AddHandler(EventExtentsChanged, value); }
            remove { Events.RemoveHandler(EventExtentsChanged, value); }
        }

        /// <summary>
        /// Raises ExtentsChanged event.
        /// </summary>
        protected virtual void OnExtentsChanged()
        {
            (Events[EventExtentsChanged] as EventHandler<EventArgs>)?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets or sets <see cref="QUAREVIA.Framework.UI.Charting.Layout.LayoutEngine"/> component that is responsible
        /// for the chart element layout.
        /// </summary>
        public LayoutEngine LayoutManager
        {
            // The layout engine is created lazily on first read through the overridable factory.
            // Assigning a value replaces it. If null is assigned, the next read creates a fresh
            // engine.
            get { return _layoutEngine ??= CreateLayoutEngine(); }
            set { _layoutEngine = value; }
        }

        /// <summary>
        /// Returns the preferred size of the chart element.
        /// </summary>
        /// <param name="proposedSize">The custom-sized area for a control.</param>
        /// <returns>The prefered size that fits into the specified proposed constraints.</returns>
        public virtual Size GetPrefferedSize(Size proposedSize)
        {
            // The base element accepts whatever size is proposed.
            return proposedSize;
        }

        /// <summary>
        /// Determines if the chart element is contained in (or is same as) another one.
        /// </summary>
        /// <param name="containerElement">Another element against which the checking is performed.</param>
        /// <returns>True if the chart element is contained in another element.</returns>
        public bool IsContained(ChartElement containerElement)
        {
            // This walks up the parent chain recursively and returns true for the element itself.
            // The walk stops with false at the first parent that is not a ChartElement.
            return this == containerElement ||
                Parent is ChartElement parent && parent.IsContained(containerElement);
        }

        #endregion //Public interface definition

        #region Generalized helpers

        protected IChart? Chart
        {
            // The chart is resolved as a service on each access. It is not cached, so the result
            // can differ as the element's container changes.
            get { return this.GetService<IChart>(); }
        }

        protected ICanvas? DefaultCanvas
        {
            get
            {
                var chart = Chart;
                // The result is null whenever no chart service can be resolved.
                return chart != null ? chart.Canvas : null;
            }
        }

        protected IRenderPropertiesProvider? DefaultRenderProperties
        {
            get { return this.GetService<IRenderPropertiesProvider>(); }
        }

        /// <summary>
        /// Creates instance of <see cref="QUAREVIA.Framework.UI.Charting.Layout.LayoutEngine"/> to use with
        /// the chart element.
        /// </summary>
        /// <returns>The custom <see cref="QUAREVIA.Framework.UI.Charting.Layout.LayoutEngine"/> component.</returns>
        /// <remarks>Can be reimplemented in derived types to create domain specific layouts.</remarks>
        protected virtual LayoutEngine CreateLayoutEngine()
        {
            // The default engine is told which element it lays out. A replacement engine created
            // by an override needs the same link to this element.
            return new SimpleLayout { Container = this };
        }

        /// <summary>
        /// Recalculates layout of this chart element and all contained chart
        /// elements.
        /// </summary>
        public void DoLayout()
        {
            // Layout is a no-op until the element is initialized, so extents and children can be
            // set up during construction without running layout early.
            if (IsInitialized)
            {
                LayoutManager.DoLayout();
            }
        }

        /// <summary>
        /// Layout runs after the base class has handled the addition, so the new element takes part
        /// in the layout.
        /// </summary>
        protected internal override void OnElementAdded(ChartElementEventArgs e)
        {
            base.OnElementAdded(e);
            if (IsInitialized)
            {
                DoLayout();
            }
        }

        /// <summary>
        /// On removal the order is reversed: layout runs first, then the base class handles the
        /// removal.
        /// </summary>
        protected internal override void OnElementRemoved(ChartElementEventArgs e)
        {
            if (IsInitialized)
            {
                DoLayout();
            }
            base.OnElementRemoved(e);
        }

        public void Represent()
        {
            // Layers are rebuilt only when the area is non-empty and the element is effectively
            // visible. A width or height of zero or less drops all layers for this element.
            // Example: extents 0×50 go to the else branch.
            if (Extents.Width > 0 && Extents.Height > 0 && Visible)
            {
                // Layers are reset before UpdateLayers so drawing starts from empty layers owned
                // by this element's ID.
                DefaultCanvas!.ResetHostLayers(ID);
                UpdateLayers();
            }
            else
                DefaultCanvas!.DropHostLayers(ID);
        }

        /// <summary>
        /// The base element draws nothing and returns false. Derived elements fill the layers after
        /// they have been reset.
        /// </summary>
        protected virtual bool UpdateLayers()
        {
            return false;
        }

        /// <summary>
        /// Only the named layer under this element's ID is removed. When there is no canvas,
        /// nothing happens.
        /// </summary>
        protected void DropLayer(string layerName)
        {
            DefaultCanvas?.DropLayer(ID, layerName);
        }

        protected virtual void RedrawAll()
        {
            // Without a chart canvas nothing is drawn or dropped, and no invalidation is raised.
            if (DefaultCanvas is { } canvas)
            {
                // Unlike Represent, this checks only visibility and not the size of the extents.
                if (Visible)
                {
                    canvas.ResetHostLayers(ID);
                    UpdateLayers();
                }
                else
                {
                    canvas.DropHostLayers(ID);
                }
                // Invalidation follows every reset or drop, so the chart repaints with the changed
                // layers.
                OnInvalidate(DocumentInvalidatedEventArgs.Empty);
            }
        }

        /// <summary>
        /// This is the element's own flag. Visible combines it with the ancestors, so read Visible
        /// for the effective state.
        /// </summary>
        protected bool visible = true;

        #endregion

        private static readonly object EventMouseDown = new();
        private static readonly object EventMouseUp = new();
        private static readonly object EventMouseClick = new();
        private static readonly object EventMouseDoubleClick = new();
        private static readonly object EventMouseMove = new();
        private static readonly object EventMouseWheel = new();
        private static readonly object EventMouseLeave = new();
        private static readonly object EventMouseEventsCaptured = new();
        private static readonly object EventKeyDown = new();
        private static readonly object EventKeyPress = new();
        private static readonly object EventKeyUp = new();
        private static readonly object EventPostMouseDown = new();
        private static readonly object EventPostMouseUp = new();
        private static readonly object EventPostMouseClick = new();
        private static readonly object EventPostMouseDoubleClick = new();
        private static readonly object EventPostMouseMove = new();
        private static readonly object EventPostMouseWheel = new();
        private static readonly object EventPostMouseLeave = new();
        private static readonly object EventPostMouseEventsCaptured = new();
        private static readonly object EventPostKeyDown = new();
        private static readonly object EventPostKeyPress = new();
        private static readonly object EventPostKeyUp = new();
    }
}
