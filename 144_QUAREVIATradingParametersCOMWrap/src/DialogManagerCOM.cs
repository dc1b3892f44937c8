using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Trading.Parameters.COMInterop;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
	/// <summary>
	/// COM wrapper of Trading Parameters dialogs manager.
	/// </summary>
	public class DialogManagerCOM : IDialogManager
	{
		/// <summary>
		/// Runs once per AppDomain: sets up branding if nothing else has, and hooks UI thread
		/// errors to logging.
		/// </summary>
		static DialogManagerCOM()
		{
			BrandingHelper helper = BrandingHelper.Instance;
			if (!helper.Initialized)
			{
				helper.Initialize(new OBVONIABrandInfo());
			}
			
			// Static handler, registered once; it is never removed.
			Application.ThreadException += handleApplicationThreadException;
		}
		
		~DialogManagerCOM()
		{
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogManagerCOM"/> class.
		/// </summary>
		public DialogManagerCOM()
		{
			_dialogManager = new DialogManager();				
		}

		public IDialog FindOrCreate(COMInterop.ModelType modelTypeCOM, bool alwaysCreate)
		{
			Log.Info("[DialogManagerCOM::FindOrCreate(modelTypeCOM = {0}, alwaysCreate = {1})]",
				modelTypeCOM, alwaysCreate);
            var modelType = modelTypeCOM.ConvertEnum<QUAREVIA.Trading.Parameters.ModelType>();
			// A new wrapper is made on every call, even when the manager returns an existing
			// dialog.
			var dialog = new DialogCOM(_dialogManager.FindOrCreate(modelType, alwaysCreate));
			dialog.TargetShown += handleTargetShown;
			// Weak references let COM clients release wrappers without this list keeping them
			// alive.
			_wrappers.Add(new WeakReference(dialog));
			return dialog;
		}

		public void CloseAll()
		{
			_dialogManager.CloseAll();
		}

		/// <summary>
		/// Each time a dialog is shown, drops entries whose wrappers have been collected, so the
		/// list does not grow without bound.
		/// </summary>
		private void handleTargetShown(object sender, EventArgs args)
		{
			var newWrappers = new List<WeakReference>(_wrappers.Count);
			foreach (var weakDialog in _wrappers)
			{
				if (weakDialog.Target != null)
				{
					newWrappers.Add(weakDialog);
				}
			}

			_wrappers = newWrappers;
		}

		private static void handleApplicationThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// According to http://msdn2.microsoft.com/en-us/library/system.windows.forms.application.threadexception.aspx
			// the exceptions passed to ThreadExceptionEventHandler are controlled.
			// Since we should not show modal dialog from this application domain (http://support.microsoft.com/kb/815180/ja),
			// just log it.
			Log.Error(e.Exception.Message, "[DialogManagerCOM::handleApplicationThreadException]");
		}
		
		private readonly DialogManager _dialogManager;
		private IList<WeakReference> _wrappers = new List<WeakReference>();
	}
}
