using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor;
using QUAREVIA.News.System.SplashScreen.ClientContract.Model;
using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.News.Utility;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.News.Service.MessageManager.ConnectionSettingsProvider;
using QUAREVIA.News.Service.MessageManagerContract;

namespace QUAREVIA.News.System.SplashScreen.Client.Controller
{
	/// <summary>
	/// Coordinates between the SplashScreen UI and the model object, using the
	///	SplashScreen supervisor as basis. The controller implements the event
	///	handling logic that was stored under the supervisor (to keep the supervisor thin).
	///	The supervisor only contains events and property code
	/// </summary>
	public sealed class SplashController
	{
		#region Const Data Members
		private const string CONFIG_FILE_NAME = "SplashScreenConfiguration.xml";
		#endregion //Const Data Members

		#region Data Members
		private readonly ISplashView                _splashView;
		private readonly ISplashModel               _splashModel;
		private readonly IComponentManagerAx        _componentManager;
		private readonly ISplashSupervisor          _splashSupervisor;
		private readonly HeadlineConverter          _headlineConverter;
		private readonly ISupervisorWatcher         _supervisorWatcher;
		private readonly Control                    _control;
		private readonly object                     _syncRoot;
		#endregion Data Members
		/// <summary>
		/// Constructor of <see cref="SplashController"/>
		/// </summary>
		/// <param name="splashSupervisor"> The supervisor for the Controller to operate on </param>
		/// <param name="splashView"> The view for the Controller to operate on </param>
		/// <param name="splashModel"> The model for the Controller to operate on </param>
		/// <param name="supervisorWatcher"> The supervisor watcher for the Controller to operate on </param>
		/// <param name="control"> The control to synchronize with </param>
		/// <exception cref="global::System.ArgumentNullException">
		///		Thrown if <paramref name="splashSupervisor"/> or <paramref name="splashView"/> 
		///		or <paramref name="splashModel"/> or <paramref name="supervisorWatcher"/> is <c>null</c></exception>
		public SplashController(ISplashSupervisor    splashSupervisor,
								ISplashView          splashView,
								ISplashModel         splashModel,
								ISupervisorWatcher   supervisorWatcher,
								Control              control)
		{
            _splashView = Guard.ArgumentNotNull(splashView, "splashView");
            _splashModel = Guard.ArgumentNotNull(splashModel, "splashModel");
			_splashSupervisor = Guard.ArgumentNotNull(splashSupervisor, "splashSupervisor");
			_supervisorWatcher = Guard.ArgumentNotNull(supervisorWatcher, "supervisorWatcher");
			_control = Guard.ArgumentNotNull(control, "control");

			// The configuration file name must be set before Startup is called in OnShowNews.
			_componentManager = new ComponentManagerAx();
			_componentManager.SetUpConfigurationFileName(CONFIG_FILE_NAME);

		    _headlineConverter = new HeadlineConverter();
			_syncRoot = new object();
			//=================================================================
			// Initialize Model event subsriptions
			//=================================================================
			_splashModel.DataChanged                   += splashModel_OnDataChanged;
			//=================================================================
			// Initialize Supervisor event subsriptions
			//=================================================================
			_splashSupervisor.ShowViewFromTray         += splashSupervisor_OnShowViewFromTray;
			_splashSupervisor.StopSplash               += onStopSplash;
            _splashSupervisor.ShowCurrentStatus        += splashSupervisor_OnShowCurrentStatus;
            _splashSupervisor.ShowNews                 += splashSupervisor_OnShowNews;
			_splashSupervisor.ShowCurrentHost          += splashSupervisor_OnShowCurrentHost;
			_splashSupervisor.ShowCopyrightYear        += splashSupervisor_OnShowCopyrightYear;
			_splashSupervisor.ShowCurrentZALLABEXVersion  += splashSupervisor_OnShowCurrentZALLABEXVersion;
			_splashSupervisor.UpdateTimeZone           += splashSupervisor_OnUpdateTimeZone;
			_splashSupervisor.ShowMessageToHoldShift   += splashSupervisor_OnShowMessageToHoldShift;
			_splashSupervisor.ShowAdvertisement        += splashSupervisor_OnShowAdvertisement;

			//=================================================================
			// Initialize SupervisorWatcher event subsriptions
			//=================================================================
			_supervisorWatcher.SupervisorDied   += onStopSplash;
			// Handlers are attached before SendSystemReady, so events the supervisor raises in
			// reply are not missed; if the call fails the splash closes at once.
			try
            {
                _splashSupervisor.SendSystemReady();
            }
            catch (Exception e)
            {
                e.ProcessException(string.Format("[{0}]: Exception in the constructor", GetType().Name));
                performClose();
            }
        }
        #region Event Handlers
		/// <summary>
		/// Handles the OnDataChanged event of the Model
		/// </summary>
		/// <param name="sender">Indicates the source of the event</param>
        /// <param name="e">DataEventArgs containing the collection of headlines</param>
		void splashModel_OnDataChanged(object sender, DataEventArgs<IEnumerable<IHeadline>> e)
		{
			// The lock makes the handle check and the marshalling decision atomic with
			// performClose, so a close in progress cannot interleave with this check.
			lock (_syncRoot)
			{
				// Without a window handle BeginInvoke would throw, so headlines that arrive before
				// the view is created or after it is destroyed are dropped.
				if (!_control.IsHandleCreated)
				{
					return;
				}
				// Model events may be raised on a worker thread; the call is re-posted to the UI
				// thread and this handler runs again there with the same arguments.
				if (_control.InvokeRequired)
				{
					_control.BeginInvoke(new Action<object, DataEventArgs<IEnumerable<IHeadline>>>(splashModel_OnDataChanged),
										 new object[] { sender, e });
					return;
				}
			}
			Log.Debug("[{0}]: OnDataChanged", GetType().Name);
			// A null argument or a null headline collection is logged and ignored rather than
			// clearing the view.
			if (e == null || e.Data == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs or Collection of headlines is null", GetType().Name));
			}
			else
			{
                try
                {
				    _splashView.ShowHeadlines(_headlineConverter.ConvertHeadlines(e.Data));
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnDataChanged - Exception in the View", GetType().Name));
                    performClose();
                }
			}
		}

		/// <summary>
		/// Handles the ShowViewFromTray event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event </param>
		/// <param name="e">EventArgs.Empty</param>
		void splashSupervisor_OnShowViewFromTray(object sender, EventArgs e)
		{
			Log.Debug("[{0}]: OnShowView", GetType().Name);
			// Only EventArgs.Empty is accepted; any other argument object is logged as an error
			// and the view is not shown.
			if (e != EventArgs.Empty)
			{
				Log.Error(string.Format("[{0}]: EventArgs should be EventArgs.Empty", GetType().Name));
			}
			else
			{
                try
                {
			        _splashView.Show();
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowView - Exception in the View", GetType().Name));
                    performClose();
                }
			}
		}

		/// <summary>
		/// Handles the StopSplash event of the Supervisor and SupervisorWatcher
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
		/// <param name="e">EventArgs.Empty (unused)</param>
		void onStopSplash(object sender, EventArgs e)
		{
			Log.Debug("[{0}]: onStopSplash started.", GetType().Name);
            performClose();
			Log.Debug("[{0}]: onStopSplash finished.", GetType().Name);
		}

		/// <summary>
		/// Handles the ShowCurrentStatus event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
        /// <param name="e">DataEventArgs containing string status text</param>
        void splashSupervisor_OnShowCurrentStatus(object sender, DataEventArgs<string> e)
		{
			Log.Debug("[{0}]: OnShowCurrentStatus", GetType().Name);
			if (e == null || e.Data == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs or Status can't be null", GetType().Name));
			}
			else
			{
                try
                {
                    _splashView.ShowCurrentStatus(e.Data);
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowCurrentStatus - Exception in the View", GetType().Name));
                    performClose();
			    }
			}
		}
		
		/// <summary>
        /// Handles the ShowNews event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
        /// <param name="e">NewsConnectionEventArgs containing News RomNumber and Servers Name:Port</param>
        void splashSupervisor_OnShowNews(object sender, NewsConnectionEventArgs e)
        {
            Log.Debug("[{0}]: OnShowNews", GetType().Name);
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs can't be null", GetType().Name));
			}
			else
			{
                try
                {
                    // The external components must be registered before Startup, since they carry
                    // the ROM number and server addresses the started services read.
                    ComponentManagerAx.RegisterExternalComponent(typeof(IConfiguration), new ConfigurationImpl(e.RomNumber));
                    ComponentManagerAx.RegisterExternalComponent(typeof(IConnectionSettingsParser),
                                                                 new StringConnectionSettingsParser(e.ServerAddresses));
                    _componentManager.Startup(); 

                    // Headline fetching starts only after the components are running, and asks for
                    // no more headlines than the view can show.
                    _splashModel.Start(_splashView.MaxNumOfHeadlines);
                }
                catch (Exception ex)
                {
                    // A failure here leaves the splash open without news; unlike view failures it
                    // does not close the application.
                    ex.ProcessException(string.Format("[{0}]: OnShowNews - Exception in the Model", GetType().Name));
                }
			}
        }
		
		/// <summary>
		/// Handles the CurrentHost event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
		/// <param name="e">DataEventArgs containing host name</param>
		void splashSupervisor_OnShowCurrentHost(object sender, DataEventArgs<string> e)
		{
			Log.Debug("[{0}]: OnShowCurrentHost", GetType().Name);
			// Only the argument object is checked; a null host name is passed to the view
			// unchanged.
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs can't be null", GetType().Name));
			}
			else
			{
                try
                {
			        _splashView.ShowCurrentHost(e.Data);
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowCurrentHost - Exception in the View", GetType().Name));
                    performClose();
                }
			}
		}

		/// <summary>
		/// Handles the CopyrightYear event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
		/// <param name="e">DataEventArgs containing the year</param>
        void splashSupervisor_OnShowCopyrightYear(object sender, DataEventArgs<int> e)
		{
			Log.Debug("[{0}]: OnShowCopyrightYear", GetType().Name);
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs can't be null", GetType().Name));
			}
			else
			{
                try
                {
                    _splashView.ShowCopyrightYear(e.Data);
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowCopyrightYear - Exception in the View", GetType().Name));
                    performClose();
                }
			}
		}
		
		/// <summary>
		/// Handles the ZALLABEXVersion event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event</param>
        /// <param name="e">SoftwareVersionEventArgs containing software version</param>
        void splashSupervisor_OnShowCurrentZALLABEXVersion(object sender, SoftwareVersionEventArgs e)
		{
			Log.Debug("[{0}]: OnShowCurrentZALLABEXVersion", GetType().Name);
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs or Version can't be null", GetType().Name));
			}
			else
			{
                try
                {
			        _splashView.ShowCurrentZALLABEXVersion(e.SoftwareVersion, e.RevisionDate);
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowCurrentZALLABEXVersion - Exception in the View", GetType().Name));
                    performClose();
			    }
			}
		}

		/// <summary>
		/// Handles the TimeZone event of the Supervisor
		/// </summary>
        /// <param name="sender">Indicates the source of the event (unused)</param>
        /// <param name="e">DataEventArgs containing timezone offset value</param>
        void splashSupervisor_OnUpdateTimeZone(object sender, DataEventArgs<int> e)
        {
            Log.Debug("[{0}]: OnUpdateTimeZone", GetType().Name);
            if (e == null)
            {
                Log.Error(string.Format("[{0}]: EventArgs can't be null", GetType().Name));
            }
            else
            {
                try
                {
                    // The offset applies to headlines converted after this call; headlines already
                    // shown are not reconverted.
                    _headlineConverter.SetTimeZoneOffset(e.Data);
                }
                catch (Exception ex)
                {
                    // Converter failures are logged only, so the splash stays open.
                    ex.ProcessException(string.Format("[{0}]: OnUpdateTimeZone - Exception in the HeadlineConverter", GetType().Name));
                }
            }
        }

		/// <summary>
		/// Handles the ShowMessageToHoldShift event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
		/// <param name="e">DataEventArgs containing boolean command</param>
		void splashSupervisor_OnShowMessageToHoldShift(object sender, DataEventArgs<bool> e)
		{
			Log.Debug("[{0}]: OnShowMessageToHoldShift", GetType().Name);
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs can't be null", GetType().Name));
			}
			else
			{
                try
                {
				    _splashView.ShowMessageToHoldShift(e.Data);
         		}
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowMessageToHoldShift - Exception in the View", GetType().Name));
                    performClose();
                }
			}
		}
		
		/// <summary>
		/// Handles the Advertisement event of the Supervisor
		/// </summary>
		/// <param name="sender">Indicates the source of the event (unused)</param>
		/// <param name="e">DataEventArgs containing advertisement text</param>
		void splashSupervisor_OnShowAdvertisement(object sender, DataEventArgs<string> e)
		{
			Log.Debug("[{0}]: OnShowAdvertisement", GetType().Name);
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: EventArgs can't be null", GetType().Name));
			}
			else
			{
                try
                {
                    // A null or empty advertisement leaves the current one on screen.
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        _splashView.ShowAdvertisement(e.Data);
                    }
                }
                catch (Exception ex)
                {
                    ex.ProcessException(string.Format("[{0}]: OnShowAdvertisement - Exception in the View", GetType().Name));
                    performClose();
                }
			}
		}
		#endregion //Event Handlers

		/// <summary>
		/// Performs the close of the application
		/// </summary>
		void performClose()
		{
            // The lock is reentrant, so the nested lock around Close on the same thread is
            // allowed; the handle check prevents BeginInvoke on a destroyed control and makes a
            // second close after the handle is gone a no-op.
            lock (_syncRoot)
                if (_control.IsHandleCreated)
                {
                    // Callers include the supervisor watcher and model threads; the close is
                    // re-posted so that unsubscription, shutdown and Close all run on the UI
                    // thread.
                    if (_control.InvokeRequired)
                    {
                        _control.BeginInvoke(new Action(performClose), null);
                    }
                    else
                    {
                        // Every handler is detached before stopping services so that no late event
                        // can reach a view that is closing; removing an already removed handler is
                        // harmless.
                        _splashModel.DataChanged -= splashModel_OnDataChanged;
                        _splashSupervisor.ShowViewFromTray -= splashSupervisor_OnShowViewFromTray;
                        _splashSupervisor.StopSplash -= onStopSplash;
                        _splashSupervisor.ShowCurrentStatus -= splashSupervisor_OnShowCurrentStatus;
                        _splashSupervisor.ShowNews -= splashSupervisor_OnShowNews;
                        _splashSupervisor.ShowCurrentHost -= splashSupervisor_OnShowCurrentHost;
                        _splashSupervisor.ShowCopyrightYear -= splashSupervisor_OnShowCopyrightYear;
                        _splashSupervisor.ShowCurrentZALLABEXVersion -= splashSupervisor_OnShowCurrentZALLABEXVersion;
                        _splashSupervisor.UpdateTimeZone -= splashSupervisor_OnUpdateTimeZone;
                        _splashSupervisor.ShowMessageToHoldShift -= splashSupervisor_OnShowMessageToHoldShift;
                        _splashSupervisor.ShowAdvertisement -= splashSupervisor_OnShowAdvertisement;
			            _supervisorWatcher.SupervisorDied   -= onStopSplash;

                        try
                        {
                            // The model is stopped before the component manager is shut down,
                            // because the model's headline requests run on the components started
                            // in OnShowNews.
                            _splashModel.Stop();
                            bool isStarted;
                            // The component manager is only started once ShowNews arrives; if the
                            // splash closes earlier there is nothing to shut down.
                            _componentManager.IsStarted(out isStarted);
                            if (isStarted)
                            {
                                _componentManager.Shutdown();
                            }
                            lock (_syncRoot)
                                _splashView.Close();
                        }
                        catch (Exception ex)
                        {
                            ex.ProcessException(string.Format("[{0}]: performClose - exception occuried", GetType().Name));
                        }
                    }
                }
		}
	}
}
