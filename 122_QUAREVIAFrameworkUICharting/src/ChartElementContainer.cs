/*
 * Base for a tree of chart elements. Each container holds a parent reference, a child collection
 * created on first use, its own attached services and a state that moves Undefined → Sited →
 * Initialized and back to Undefined. Siting follows whether an IChart service can be found: the
 * service lookup walks up through parents, so each parent change re-checks siting, and OnSited and
 * OnUnsited then run down through every child. Added and removed notifications climb through every
 * ancestor's handlers. Adding a child to an initialized container initializes that child, and
 * removing it uninitializes it. Handlers live in an EventHandlerList that is also created on first
 * use.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.UI.Charting.Services;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Defines basic implementation of view element.
    /// </summary>
    public abstract class ChartElementContainer : ICustomServiceProvider, IDisposable
    {
        #region Internal fields 

        /// <summary>
        /// Services attached to this element. GetService looks here before walking up to the
        /// parent. It is created in the constructor and disposed and nulled in Dispose.
        /// </summary>
        private ProvidersContainer _providers;
        private bool _disposed;
        /// <summary>
        /// Changed only through the State setter, which enforces the allowed transitions.
        /// </summary>
        private ChartElementState _state;

        #endregion Internal fields

        #region Events
#pragma warning disable 67
        /// <summary>
        /// Static key objects identify each event inside the per-instance EventHandlerList, so one
        /// key serves all instances.
        /// </summary>
        private static readonly object EventElementAdded = new object();

        private static readonly object EventElementRemoved = new object();

        private static readonly object EventParentChanged = new object();

        private static readonly object EventSited = new object();
        private static readonly object EventUnsited = new object();
        private static readonly object EventInit = new object();
        private static readonly object EventUninit = new object();

        /// <summary>
        /// Occures when new element is added.
        /// </summary>
        public event EventHandler<ChartElementEventArgs> ElementAdded
        {
            // These handlers also receive additions made anywhere below this container, because
            // fire_OnElementAdded climbs the parent chain. The sender is the container the element
            // was added to, not necessarily this one.
            add
            {
                this.Events.AddHandler(EventElementAdded, value);
            }

            remove
            {
                this.Events.RemoveHandler(EventElementAdded, value);
            }
        }

        /// <summary>
        /// Occures when element is removed.
        /// </summary>
        public event EventHandler<ChartElementEventArgs> ElementRemoved
        {
            // Like ElementAdded, this also reports removals made in descendant containers.
            add
            {
                this.Events.AddHandler(EventElementRemoved, value);
            }

            remove
            {
                this.Events.RemoveHandler(EventElementRemoved, value);
            }
        }

        /// <summary>
        /// Occures when parent of an element changed.
        /// </summary>
        public event EventHandler ParentChanged
        {
            add { this.Events.AddHandler(EventParentChanged, value); }
            remove { this.Events.RemoveHandler(EventParentChanged, value); }
        }

        /// <summary>
        /// Raised after this element and all its children have switched to Sited. It is not raised
        /// when the element is already sited.
        /// </summary>
        public event EventHandler Sited
        {
            add { this.Events.AddHandler(EventSited, value); }
            remove { this.Events.RemoveHandler(EventSited, value); }
        }

        public event EventHandler Unsited
        {
            add { this.Events.AddHandler(EventUnsited, value); }
            remove { this.Events.RemoveHandler(EventUnsited, value); }
        }

        /// <summary>
        /// Raised after the state is set to Initialized and every child has been initialized.
        /// </summary>
        public event EventHandler Init
        {
            add { this.Events.AddHandler(EventInit, value); }
            remove { this.Events.RemoveHandler(EventInit, value); }
        }

        /// <summary>
        /// Raised before the children are uninitialized and before the state returns to Undefined.
        /// </summary>
        public event EventHandler Uninit
        {
            add { this.Events.AddHandler(EventUninit, value); }
            remove { this.Events.RemoveHandler(EventUninit, value); }
        }
#pragma warning restore 67
        #endregion

        #region ChartElementState & dependent methods and properties

        /// <summary>
        /// True for both Sited and Initialized, so an initialized element also counts as sited.
        /// </summary>
        public bool IsSited
        {
            get
            {
                return this._state == ChartElementState.Sited || this._state == ChartElementState.Initialized;
            }
        }

        public virtual bool IsInitialized
        {
            get
            {
                return this._state == ChartElementState.Initialized;
            }
        }

        #endregion

        /// <summary>
        /// Initializes model specific parameters.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSited(EventArgs e)
        {
            // The guard makes repeated calls do nothing. From Undefined the State setter allows
            // Sited, and the children are sited before this element's Sited handlers run.
            if (!this.IsSited)
            {
                this.State = ChartElementState.Sited;

                foreach (ChartElement element in this.Elements)
                {
                    element.OnSited(e);
                }

                EventHandler handler = (EventHandler)this.Events[ChartElementContainer.EventSited];
                if (handler != null)
                    handler(this, e);
            }
        }

        protected virtual void OnUnsited(EventArgs e)
        {
            if (this.IsSited)
            {
                // This goes straight to Undefined from either Sited or Initialized, which the
                // setter permits. OnUninit and its Uninit event are not run on this path.
                this.State = ChartElementState.Undefined;

                foreach (ChartElement element in this.Elements)
                {
                    element.OnUnsited(e);
                }

                EventHandler handler = (EventHandler)this.Events[ChartElementContainer.EventUnsited];
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>
        /// Raiss the event notifing the subscribers that parent of the element has changed.
        /// </summary>
        protected virtual void OnParentChanged(EventArgs eventArgs)
        {
            // ParentChanged handlers run before siting is re-checked.
            EventHandler parentChanged = (EventHandler)this.Events[ChartElementContainer.EventParentChanged];
            if (parentChanged != null)
            {
                parentChanged(this, eventArgs);
            }

            IChart service = this.GetService<IChart>();
            // The XOR is true only when service presence and siting disagree. For example, an
            // Undefined element moved under a parent that resolves IChart gives true ^ false, so
            // it is sited. A sited element whose parent was cleared and that holds no IChart
            // itself gives false ^ true, so it is unsited.
            bool chartChanged = (service != null) ^ IsSited;
            if (chartChanged)
            {
                if (IsSited)
                {
                    this.OnUnsited(eventArgs);
                    return;
                }

                this.OnSited(eventArgs);
            }
        }

        protected internal virtual void OnElementAdded(ChartElementEventArgs e)
        {
            // Bubble the notification first, then initialize the child if this container is
            // initialized. ChartElementCollection.Add sets the child's parent before calling here,
            // so any siting caused by that parent change has already happened.
            fire_OnElementAdded(this, e);

            if (this.IsInitialized)
            {
                e.ChartElement.OnInit(EventArgs.Empty);
            }
        }

        protected internal virtual void OnElementRemoved(ChartElementEventArgs e)
        {
            // The child is uninitialized before the removal bubbles up.
            // ChartElementCollection.Remove calls this while the child still points to this
            // container and clears its parent afterwards.
            if (this.IsInitialized)
            {
                e.ChartElement.OnUninit(EventArgs.Empty);
            }

            fire_OnElementRemoved(this, e);
        }

        #region ctor

        /// <summary>
        /// Initializes a new instanceof <see cref="ChartElementContainer"/>.
        /// </summary>
        protected ChartElementContainer()
        {
            // The provider container is bound to this element, and each instance gets its own.
            _providers = ProvidersContainer.CreateContainer(this);
        }

        #endregion

        #region Internal funcitons

        /// <summary>
        /// Invokes this container's handlers with the original source, then recurses to the parent.
        /// An element added to C under B under A reaches the handlers of C, then B, then A, each
        /// with sender C.
        /// </summary>
        private void fire_OnElementAdded(ChartElementContainer source, ChartElementEventArgs e)
        {
            EventHandler<ChartElementEventArgs> added = (EventHandler<ChartElementEventArgs>)this.Events[ChartElementContainer.EventElementAdded];
            if (added != null)
            {
                added(source, e);
            }
            if (this.Parent != null)
            {
                this.Parent.fire_OnElementAdded(source, e);
            }
        }

        private void fire_OnElementRemoved(ChartElementContainer source, ChartElementEventArgs e)
        {
            EventHandler<ChartElementEventArgs> removed = (EventHandler<ChartElementEventArgs>)this.Events[ChartElementContainer.EventElementRemoved];
            if (removed != null)
            {
                removed(source, e);
            }
            if (this.Parent != null)
            {
                this.Parent.fire_OnElementRemoved(source, e);
            }
        }

        #endregion

        #region Service container

        /// <summary>
        /// Attaches service to an element.
        /// </summary>
        /// <typeparam name="T">Service type. </typeparam>
        /// <param name="service">Service instance. </param>
        public void AttachService<T>(T service) where T : class
        {
            QUAREVIAUtils.VerifyArgumentNotNull(service, "service");
            // Services attached here are visible to this element and, through GetService's parent
            // fallback, to all its descendants.
            _providers.AttachService<T>(service);
        }


        #endregion

        #region Parent & Elements

        /// <summary>
        /// Gets parent element.
        /// </summary>
        /// <value>Parent element.</value>
        public virtual ChartElementContainer Parent
        {
            get
            {
                // Changed only by SetParentInternal and by Dispose.
                return _parent;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool IsElementsCollectionCreated
        {
            // Lets callers check for the collection without the Elements getter creating one.
            get { return _elements != null; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual ChartElementCollection CreateElementsCollection()
        {
            return new ChartElementCollection(this);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void SetParentInternal(ChartElementContainer parent)
        {
            // Setting the same parent does nothing, so OnParentChanged fires only on a real
            // change.
            if (this._parent != parent)
            {
                _parent = parent;
                this.OnParentChanged(EventArgs.Empty);
            }
        }

        private ChartElementContainer _parent;

        private ChartElementCollection _elements;

        /// <summary>
        /// Gets <see cref="ChartElement"/> collection.
        /// </summary>
        public ChartElementCollection Elements
        {
            get
            {
                // Created on first access through the overridable factory. After Dispose nulls the
                // field, the next access creates a new empty collection.
                if (!IsElementsCollectionCreated)
                {
                    _elements = CreateElementsCollection();
                }
                return _elements;
            }

            private set
            {
                _elements = value;
            }
        }

        private System.ComponentModel.EventHandlerList _events;
        /// <summary>
        /// Gets the list of event handlers that are attached to this component.
        /// </summary>
        protected System.ComponentModel.EventHandlerList Events
        {
            get
            {
                // After Dispose nulls the list, the next access creates a new empty one with no
                // handlers.
                if (_events == null)
                {
                    _events = new System.ComponentModel.EventHandlerList();
                }
                return _events;
            }
        }

        /// <summary>
        /// Container's state. 
        /// </summary>
        public ChartElementState State
        {
            get { return this._state; }
            set
            {
                // Setting the same value does nothing. Allowed moves are Undefined→Sited,
                // Initialized→Undefined and Sited→any value. Undefined→Initialized and
                // Initialized→Sited throw ArgumentException, and any other current value throws
                // InvalidOperationException.
                if (this._state != value)
                {
                    switch (this._state)
                    {
                        case ChartElementState.Undefined:
                            if (value != ChartElementState.Sited)
                            {
                                throw new ArgumentException(string.Format("Invalid state: {0}, current state: {1}", value, this._state));
                            }
                            break;
                        case ChartElementState.Initialized:
                            if (value != ChartElementState.Undefined)
                            {
                                throw new ArgumentException(string.Format("Invalid state: {0}, current state: {1}", value, this._state));
                            }
                            break;
                        case ChartElementState.Sited:
                            //ok
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Invalid state: {0}, current state: {1}", value, this._state));
                    };
                    this._state = value;
                }
            }
        }

        /// <summary>
        /// This needs the element to be Sited first. From Undefined the State setter throws, and
        /// from Initialized the state assignment does nothing.
        /// </summary>
        protected virtual void OnInit(EventArgs e)
        {
            //first set the state of the all the elements and then initialize them, since Init event handlers may potentially
            //set the incorrect state
            State = ChartElementState.Initialized;
            
            // The loop runs over a copy, so child Init code may add or remove elements without
            // breaking the enumeration.
            foreach (ChartElement element in new List<ChartElement>(Elements))
            {
                element.OnInit(e);
            }

            EventHandler handler = (EventHandler)this.Events[ChartElementContainer.EventInit];
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnUninit(EventArgs e)
        {
            // This runs in the reverse order of OnInit: handlers first, then children, then the
            // state reset.
            EventHandler handler = (EventHandler)this.Events[ChartElementContainer.EventUninit];
            if (handler != null)
                handler(this, e);

            // Unlike OnInit, this loop enumerates the live collection rather than a copy.
            foreach (ChartElement element in this.Elements)
            {
                element.OnUninit(e);
            }

            State = ChartElementState.Undefined;
        }

        #endregion

        /// <summary>
        /// Gets service from an element.
        /// </summary>
        /// <typeparam name="T">Service type.</typeparam>
        /// <returns>Service instance.</returns>
        public virtual T GetService<T>() where T : class
        {
            // Local providers win. Otherwise the lookup recurses up the parent chain, so a service
            // attached to the root reaches every descendant that has no service of its own.
            T result = _providers.GetService<T>();

            if (result == null && _parent != null)
            {
                return _parent.GetService<T>();
            }

            return result;
        }

        #region IDisposable implementation

        protected bool IsDisposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Verifies if disposed and throws ObjectDisposedException.
        /// </summary>
        protected void CheckIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Disposes allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Uninitialize while still attached, so children and handlers run before the
                // element leaves its parent.
                if (State == ChartElementState.Initialized)
                {
                    OnUninit(EventArgs.Empty);
                }

                if (_parent != null)
                {
                    // Remove raises ElementRemoved and clears _parent through
                    // SetParentInternal(null), which also re-checks siting. The cast requires this
                    // container to be a ChartElement.
                    _parent.Elements.Remove((ChartElement)this);
                    _parent = null;
                }

                if (_providers != null)
                {
                    _providers.Dispose();
                    _providers = null;
                }

                if (this.IsElementsCollectionCreated)
                {
                    // The collection's Dispose unparents each child before disposing it. Each
                    // child's own Dispose then finds no parent and does not try to remove itself
                    // from the collection being enumerated.
                    Elements.Dispose();
                    // Nulling the field makes IsElementsCollectionCreated false again.
                    Elements = null;
                }

                _events = null;

                // A second Dispose finds every field already released and only sets this flag
                // again.
                _disposed = true;
            }
        }

        #endregion
    }
}
