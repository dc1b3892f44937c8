// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of the IMS address provider (070's ImsAddressProviderAx), which asks the login server for the IMS.

using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using DotNetComponentsLib;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.Queuing;
using QUAREVIA.Market.Client.ImsConnection;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Creates the IMS address provider (which registers itself with the component manager as it is
    /// constructed, so the host does this before the start) and hands it this callback. The login
    /// server's answer is the setting <c>[HostStandIn] ImsAddress</c> of quarevia.ini ("host:port"),
    /// given back as the balance client of the IMS.
    /// </summary>
    /// <remarks>
    /// The provider calls its callback on the host's thread, while the unicaster waits for the
    /// answer on the thread that first asks for the IMS channel. So at the start, as the host logs
    /// on, the IMS channel is asked for from another thread while the host's thread handles the
    /// provider's call (<see cref="ConnectIms"/>); later connections are made on the channel's own
    /// thread.
    /// </remarks>
    public sealed class ImsAddressProviderHostSide : IImsAddressProviderAxCallback, IDisposable
    {
        private const string HOST_SECTION = "HostStandIn";
        private const string IMS_ADDRESS_KEY = "ImsAddress";
        private const int CONNECT_POLL_MILLISECONDS = 10;

        private readonly IIniFile _iniFile;
        private ImsAddressProviderAx _provider;

        /// <summary>
        /// Creates the provider of type <paramref name="providerType"/> and hands it this callback;
        /// answers from <paramref name="iniFile"/>.
        /// </summary>
        public ImsAddressProviderHostSide(Type providerType, IIniFile iniFile)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(providerType, "providerType");
            _iniFile = QUAREVIAUtils.EnsureArgumentNotNull(iniFile, "iniFile");
            _provider = (ImsAddressProviderAx)Activator.CreateInstance(providerType);
            _provider.SetCallback(this);
            Log.Info("[ImsAddressProviderHostSide] '{0}' created.", providerType);
        }

        /// <summary>
        /// Connects the IMS channel of the started component manager, if it has one, handling the
        /// provider's calls meanwhile.
        /// </summary>
        public void ConnectIms()
        {
            IUnicaster unicaster;
            try
            {
                unicaster = ComponentManagerAx.ComponentManagerInstance.CreateObject<UnicasterBundle>().Unicaster;
            }
            catch (ComponentConfigurationException ex)
            {
                Log.Info("[ImsAddressProviderHostSide.ConnectIms] No IMS connection: {0}", ex.Message);
                return;
            }

            Task<IUnicastChannel> connecting = Task.Run(() => unicaster.GetChannel(SystemTypeCode.Ims));
            while (!connecting.Wait(CONNECT_POLL_MILLISECONDS))
            {
                Application.DoEvents();
            }

            Log.Info("[ImsAddressProviderHostSide.ConnectIms] IMS channel {0}.", connecting.Result.ConnectionState);
        }

        /// <summary>
        /// Asks the login server: answers with the configured IMS address, or with an error when
        /// none is configured.
        /// </summary>
        public bool TellLoginServerBalanceClient(bool bDifferentLocation)
        {
            string address = _iniFile.GetValue(HOST_SECTION, IMS_ADDRESS_KEY, null);
            Log.Info("[ImsAddressProviderHostSide.TellLoginServerBalanceClient] Different location: {0}; IMS address '{1}'.", bDifferentLocation, address);
            if (string.IsNullOrEmpty(address))
            {
                _provider.OnLoginServerRequestError(0, string.Format("No IMS address in [{0}] {1}.", HOST_SECTION, IMS_ADDRESS_KEY));
            }
            else
            {
                _provider.OnBalanceClientComplete((int)ServiceTypeExt.IMS, address);
            }

            return true;
        }

        /// <summary>
        /// Takes the callback back.
        /// </summary>
        public void Dispose()
        {
            if (_provider != null)
            {
                _provider.ResetCallback();
                _provider = null;
            }
        }

        /// <summary>The unicaster of the component manager, as a bundle takes it.</summary>
        private sealed class UnicasterBundle
        {
            public readonly IUnicaster Unicaster;

            public UnicasterBundle(IUnicaster unicaster)
            {
                Unicaster = unicaster;
            }
        }
    }
}
