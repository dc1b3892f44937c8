/*
 * Reports through SupervisorDied when the watched process exits. Start attaches to Process.Exited
 * and enables exit events. It raises SupervisorDied directly if the process has already exited or
 * its state cannot be read. Until Start confirms the process is still running, _suppressRaiseEvent
 * keeps the Exited handler silent, and the shared lock makes the handler wait for that check. Stop
 * only detaches the handler.
 */
using System;
using System.Diagnostics;
using QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.Client.Supervisor
{
	/// <summary>
	/// Monitors a supervisor process
	/// </summary>
	public sealed class SupervisorWatcher : ISupervisorWatcher
	{
		public SupervisorWatcher(Process process)
		{
			_supervisorProcess = Guard.ArgumentNotNull(process, "process");
		}

		#region Implementation of ISupervisorWatcher
		#region Properties
		#endregion

		#region Events
		public event EventHandler SupervisorDied;
		#endregion

		#region Methods
		public void Start()
		{
			lock (_syncRoot)
			{
				_suppressRaiseEvent = true;
				_supervisorProcess.Exited += supervisorProcess_OnExited;
				// EnableRaisingEvents and HasExited throw InvalidOperationException when no
				// process is associated. The flag then stays true, and the exit is reported below.
				try
				{
					_supervisorProcess.EnableRaisingEvents = true;
					if (!_supervisorProcess.HasExited)
					{
						_suppressRaiseEvent = false;
					}
				}
				catch (InvalidOperationException)
				{ }
			}

			if(_suppressRaiseEvent)
			{
				onSupervisorDied();
			}
		}

		#endregion

		#region Public Methods

		public void Stop()
		{
			_supervisorProcess.Exited -= supervisorProcess_OnExited;
		}

		#endregion
		#endregion

		#region Fields
		private readonly object _syncRoot = new object();
		private readonly Process _supervisorProcess;
		private bool _suppressRaiseEvent;
		#endregion

		#region Private Methods
		
		private void supervisorProcess_OnExited(object sender, EventArgs e)
		{
			//sometimes processes with right id have Exited property true way before their(processes) explicit termination.
			lock (_syncRoot)
			{
				if(_suppressRaiseEvent)
				{
					return;
				}
			}
			onSupervisorDied();
		}

		private void onSupervisorDied()
		{
			var handler = SupervisorDied;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
