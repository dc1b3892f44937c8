/*
 * Specializes the tabbed monitor container for instrument monitors. It gives the window a 250×450
 * default size and hands every tab the container's group name. New tabs are named after the
 * window, and symbol entry is shown on a tab opened by default.
 */
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using System.Diagnostics;
    using System.Drawing;
    using Framework.Interop.DotNetFrameworkContract;
    using Framework.Core.Utility;
    using Framework.Interop.ComponentsContract;
    using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;

    [ComponentVersion("8.0")]
    internal sealed class TabbedInstrumentMonitorAx : TabbedMonitorAxBase<InstrumentMonitorAx>, IInstrumentMonitorAx
    {
        protected override Size DefaultSize
        {
            [DebuggerStepThrough]
            get { return new Size(250, 450); }
        }

        /// <summary>
        /// The base call runs first and sets up the tab's callback. The tab then gets the
        /// container's Guid-based group name, so all of its tabs share that one group.
        /// </summary>
        protected override void SetTabViewCallback(IMonitorAx tabView)
        {
            base.SetTabViewCallback(tabView);
            ((InstrumentMonitorAx)tabView).TabGroupName = _tabContainerGroupName;
        }

        protected override void SetInitContext(bool isRestoringFromArchive, InstrumentMonitorAx tabView)
        {
            base.SetInitContext(isRestoringFromArchive, tabView);
            // A new tab is named after its window, as the host names a new window (its metrics need a name).
            if (!isRestoringFromArchive)
            {
                tabView.SetCustomName(CustomName);
            }
        }

        /// <summary>
        /// When openDefault is false, the new tab is returned unchanged. When it is true, the
        /// symbol entry control is shown so the new tab can take a symbol.
        /// </summary>
        protected override InstrumentMonitorAx AddNewTab2(bool openDefault)
        {
            var createdTab = base.AddNewTab2(openDefault);

            if (openDefault)
            {
                createdTab.ShowSymbolEntryControl();
            }

            return createdTab;
        }

        /// <summary>
        /// The protected base constructor is called implicitly, and it passes false, so tab
        /// coloring is off for this container.
        /// </summary>
        public TabbedInstrumentMonitorAx()
        {
        }
    }
}
