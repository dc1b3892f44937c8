namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	using System;
	using System.ComponentModel;

	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.UI.Nugget;

    /// <summary>
    /// The MarketNuggetBase class is a <see cref="NuggetBase" /> facade providing dirty flags.
    /// </summary>
    public abstract class MarketNuggetBase : NuggetBase, IDisposable
    {
		#region Private members: individual flag member for each class member has to follow if you need to add new members
		
		[Flags]
		protected enum DirtyFlags
		{
			None = 0,
			Data = 1,
			MetaData = 2,
			All = Data | MetaData
		}

		#endregion

		#region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MarketNuggetBase"/> class.
        /// </summary>
        /// <param name="symbol">The instrument symbol.</param>
        /// <param name="container">The nugget container.</param>
		/// <param name="syncInvoke">Synchronize object.</param>
        protected MarketNuggetBase(string symbol, INuggetContainer container, ISynchronizeInvoke syncInvoke)
            : base(symbol, container)
        {
			QUAREVIAUtils.VerifyArgumentNotNull(syncInvoke, "syncInvoke");

			_syncInvoke = syncInvoke;
        }

		/// <summary>
		/// Destroys a <see cref="MarketNuggetBase"/> object. 
		/// </summary>
		~MarketNuggetBase()
		{
			dispose(false);
		}
		#endregion

		#region Internal properties

		internal ISynchronizeInvoke SyncInvoke
		{
			get { return _syncInvoke; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets if the <see cref="MarketNuggetBase"/> object is disposed.
		/// </summary>
		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		#endregion

		#region dispose methods area

		/// <summary>
		/// Releases the unmanaged resources used by this <see cref="MarketNuggetBase"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{}

		#endregion

		#region Protected methods

        /// <summary>
        /// Sets dirty.
        /// </summary>
        /// <param name="flags">Dirty flags.</param>
        protected void SetDirty(DirtyFlags flags)
        {
			DirtyFlags oldFlags;
			lock (_flagsLock)
			{
				oldFlags = _dirtyFlags;
				_dirtyFlags |= flags;
			}

			// Only the first flag set after a clean state invalidates, so a burst of changes
			// causes one repaint; hidden or disposed nuggets just collect flags.
			if (!_isDisposed && oldFlags == DirtyFlags.None && Visible)
            {
				try
				{
					if (_syncInvoke.InvokeRequired)
					{
						// Calls from other threads are marshalled asynchronously so the container
						// is invalidated on its owning thread without blocking the caller.
						_syncInvoke.BeginInvoke(new InvalidateContainerDelegate(this.InvalidateContainer), null);
					}
					else
					{
						this.InvalidateContainer();
					} // else
				}
				catch (Exception ex)
				{
					Log.Warn("Error in invalidating nugget container! {0}", ex);
				} // try
            } // if
        } // SetDirty

		/// <summary>
		/// Updates data and metadata in the child nuggets
		/// </summary>
		public void Update()
		{
			// Flags are taken and cleared before the update, so flags set during the update by
			// SetDirty are kept and trigger a new invalidation.
			DirtyFlags flags;
			lock (_flagsLock)
			{
				flags = _dirtyFlags;
				_dirtyFlags = DirtyFlags.None;
			}

			try
			{
				if ((flags & DirtyFlags.Data) == DirtyFlags.Data)
				{
					UpdateData();
				}

				if ((flags & DirtyFlags.MetaData) == DirtyFlags.MetaData)
				{
					UpdateMetaData();
				}
			}
			catch (Exception ex)
			{
				Log.Error("MarketNuggetBase update failed due to exception {0}", ex.ToString());
				// On failure the flags are kept, so the next Update retries the same work.
				lock (_flagsLock)
				{
					_dirtyFlags |= flags;
				}
				throw;
			}
		}
		
		/// <summary>
		/// Updates data in the child nuggets
		/// </summary>
		protected abstract void UpdateData();
		
		/// <summary>
		/// Updates meta data in the child nuggets.
		/// </summary>
		protected abstract void UpdateMetaData();
		#endregion

		#region Private methods

		private void dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				Dispose(disposing);
				// Marked after the virtual call, so a second Dispose or the finalizer skips it; if
				// the override throws, the object stays undisposed.
				_isDisposed = true;
			}
		}

		#endregion

		#region IDisposable members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, 
		/// releasing, or resetting unmanaged resources. 
		/// </summary>
		public void Dispose()
		{
			dispose(true);
			GC.SuppressFinalize(this);
		}
        #endregion

        #region MarketNugetBase private members

        private DirtyFlags _dirtyFlags = 0;
		private readonly object _flagsLock = new object();
		private readonly ISynchronizeInvoke _syncInvoke;
		private bool _isDisposed = false;
		#endregion

        #region Delegates

        private delegate void InvalidateContainerDelegate();

        #endregion
    }
} // namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
