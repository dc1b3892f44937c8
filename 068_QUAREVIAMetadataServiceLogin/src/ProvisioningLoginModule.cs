/*
 * Logs a user in to provisioning and then starts a ComponentManager, reporting progress through a
 * status callback as it goes. The configuration XML comes from ConfigurationFile when that is set,
 * and from provisioning otherwise. The user's login information and the caller's
 * ISynchronizeInvoke are added as external components, so started components can resolve them. The
 * class is a lazily created singleton. ComponentManager returns null until Login has reached the
 * point where the manager is created, and Logout shuts that manager down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.LoginContract;
using QUAREVIA.Metadata.Service.Provisioning;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.Service.Login {
  public sealed class ProvisioningLoginModule : IProvisioningLoginModule {
    private const int LOGIN_STEP_COUNT = 3;
    private static object _syncRoot = new object();
    private ComponentManager _componentManager;
    private ISynchronizeInvoke _syncInvoke;
    private static ProvisioningLoginModule _instance;

    public ProvisioningManager ProvisioningManager {
      get;
    }

    private ProvisioningLoginModule() {
      ProvisioningManager = ProvisioningManagerSingleton.Instance;
    }

    /// <summary>
    /// The lock makes concurrent first calls create a single instance.
    /// </summary>
    public static ProvisioningLoginModule GetInstance() {
      lock (_syncRoot) {
        if (_instance == null) {
          _instance = new ProvisioningLoginModule();
        }
      }
      return _instance;
    }

    public event EventHandler<EventArgs> ChangePasswordNeeded;

    public int LoginSessionToReplace {
      get; set;
    }

    public string ConfigurationFile {
      get; set;
    }

    public string UserName {
      get; private set;
    }

    /// <summary>
    /// Returns the singleton instance's Component Manager
    /// </summary>
    internal static ComponentManager GetComponentManager() {
      // Calling this creates the singleton if needed, but the field stays null until Login builds
      // the manager.
      return (_instance ?? GetInstance())._componentManager;
    }
    
    /// <summary>
    /// Returns the singleton instance's Component Manager
    /// </summary>
    public static IComponentManager ComponentManager => (_instance ?? GetInstance())._componentManager;

    public int LoginStepCount => LOGIN_STEP_COUNT;                       

    public int CurrentLoginStep {
      get; private set;
    }

    public void Login(string username, string password, EventHandler<LoginStatusChangedEventArgs> statusCallback,
      ISynchronizeInvoke syncInvoke) {
      try {
        // The password is checked first, so a null password fails before syncInvoke or the user
        // name are looked at.
        if (password == null) {
          throw new ArgumentNullException("Invalid password entered. Please check and try again.");
        }

        QUAREVIAUtils.VerifyArgumentNotNull(syncInvoke, nameof(syncInvoke));

        _syncInvoke = syncInvoke;

        UserName = username ??
                   throw new ArgumentNullException("Invalid user name entered. Please check and try again.");

        // Resetting the step here makes this run's steps count from 1: "Login to provisioning" is
        // step 1 and "Start Component Manager" is step 2.
        CurrentLoginStep = 0;
        onLoginStatusChanged("Login to provisioning", statusCallback);
        ProvisioningManager.GetAuthentication().Login(username, password, LoginSessionToReplace);
        // This is reached only if authentication did not throw, so a failed login keeps the
        // session number for the next attempt.
        LoginSessionToReplace = 0;

        var xmlConfig = ConfigurationFile == null
          ? ProvisioningManager.GetConfiguration().GetConfigurationXML()
          : File.ReadAllText(ConfigurationFile);

        onLoginStatusChanged("Start Component Manager", statusCallback);
        _componentManager = new ComponentManager(xmlConfig, null, getExternalComponents(username, password, syncInvoke));
        _componentManager.Startup();
      }
      finally {
        // Whether login succeeds or throws, the step returns to 0, so a nonzero value means a
        // login is in progress.
        CurrentLoginStep = 0;
      }
    }

    public void Logout() {
      // The check runs before Logout, while the authentication can still answer it.
      if (ChangePasswordNeeded != null && ProvisioningManager.GetAuthentication().IsPasswordChangeNeeded()) {
        ChangePasswordNeeded(this, EventArgs.Empty);
      }

      try {
        ProvisioningManager.GetAuthentication().Logout();

        if (_componentManager != null) {
          // The manager is shut down only while it is running or suspended, or while it is
          // suspending.
          if (_componentManager.SystemStatus == StateEnum.Running ||
              _componentManager.SystemStatus == StateEnum.Suspended ||
              _componentManager.SystemStatus == StateEnum.Suspending) {
            _componentManager.Shutdown();
          }
        }
      }
      catch (AuthenticationRequiredException) {
        // we got for some reason already logged out, just ignore
      }
      catch (ProvisioningException ex) {
        // The error is logged and not rethrown, so the reset and collection below still run.
        Log.Error(ex, "Error occurred during the logout from provisioning");
      }

      LoginSessionToReplace = 0;
      // A full collection is forced and finalizers are awaited, so objects released by the
      // shutdown are finalized before Logout returns.
      GC.Collect();
      GC.WaitForPendingFinalizers();
    }

    public bool ChangePassword(string username, string oldPassword, string newPassword) {
      ProvisioningManager.GetAuthentication().ChangePassword(username, oldPassword, newPassword);
      // A failure comes back as an exception from the authentication call, so the result is true
      // whenever the method returns.
      return true;
    }

    private void onLoginStatusChanged(string statusName,
      EventHandler<LoginStatusChangedEventArgs> statusCallback) {
      // The step is incremented before logging, so the message shows a 1-based step out of
      // LOGIN_STEP_COUNT.
      CurrentLoginStep++;
      Log.Info("Login status '{0}', starting step {1} of {2}", statusName, CurrentLoginStep, LOGIN_STEP_COUNT);

      if (statusCallback != null) {
        statusCallback(this, new LoginStatusChangedEventArgs(statusName));
      }
    }

    private ExternalComponent[] getExternalComponents(string username, string password,
      ISynchronizeInvoke syncInvoke) {
      List<ExternalComponent> components = ProvisioningManager.GetExternalComponents();

      ILoginInformation loginInfo = new LoginInformation(username, password);
      // Each object is registered under its interface type, which lets components look it up by
      // ILoginInformation or by ISynchronizeInvoke.
      components.Add(new ExternalComponent(new[] { typeof(ILoginInformation) }, loginInfo));   
      components.Add(new ExternalComponent(new[] {typeof(ISynchronizeInvoke)}, syncInvoke));

      return components.ToArray();
    }
  }
}
