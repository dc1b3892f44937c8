/*
 * Wires the Order monitor to the shared ColumnManager. An OrderColumnProvider built from the order
 * position tracker adapter supplies the columns, and the manager runs in simplified mode. The same
 * provider is exposed as OrderEntityMetadataProvider, and dialog calls are forwarded to the
 * manager, which needs an attached column window before ShowDialog.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.ColumnManager.MetaData;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides management of columns in Order monitor.
    /// </summary>
    internal sealed class OrderColumnManager : IOrderColumnManager, IRunnableComponent
    {
        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderColumnManager"/>.
        /// </summary>
        /// <param name="aoObjectsFactory">The factory for AO objects.</param>
        /// <param name="ordPosTrkAdapter">The order position tracker adapter.</param>
        /// <param name="preferencesManager">The preferences manager.</param>
        public OrderColumnManager(IAoObjectsFactory aoObjectsFactory, IOrdPosTrkAdapter ordPosTrkAdapter, IPreferenceManager preferencesManager)
        {
            // The provider must exist before the manager is built, because the manager's
            // constructor takes it as its column provider and checks it for null.
            _provider = new OrderColumnProvider(ordPosTrkAdapter);
            _manager = new ColumnManager(aoObjectsFactory, preferencesManager, _provider, true);
        }

        /// <inheritdoc/>
        public void Start()
        {
            // The provider starts first, then the manager, whose Start builds its
            // ColumnSourceManager over the provider; Stop undoes this in reverse order.
            _provider.Start();
            _manager.Start();
        }

        /// <inheritdoc/>
        public void Stop()
        {
            _manager.Stop();
            _provider.Stop();
        }
        
        /// <inheritdoc/>
        public IOrderEntityMetadataProvider OrderEntityMetadataProvider
        {
            get { return _provider; }
        }

        /// <inheritdoc/>
        public void ShowDialog()
        {
            _manager.ShowDialog();
        }

        /// <inheritdoc/>
        public void AttachToDialog(IColumnWindow columnWindow)
        {
            _manager.AttachToDialog(columnWindow);
        }

        /// <inheritdoc/>
        public void DetachFromDialog(IColumnWindow columnWindow)
        {
            _manager.DetachFromDialog(columnWindow);
        }

        #endregion

        #region Private data

        private readonly ColumnManager _manager;
        private readonly OrderColumnProvider _provider;

        #endregion
    }

}
