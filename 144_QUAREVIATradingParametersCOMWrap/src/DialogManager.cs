using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.UI.Parameters;
using QUAREVIA.Trading.UI.ParametersContract;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
	/// <summary>
	/// Keeps the trading parameters dialogs that are open, by the model type each was asked for.
	/// </summary>
	internal class DialogManager
	{
		/// <summary>
		/// Returns an open dialog asked for with <paramref name="modelType"/>, or a new one when there is
		/// none or when <paramref name="alwaysCreate"/> is set.
		/// </summary>
		public ITradingParametersDialog FindOrCreate(ModelType modelType, bool alwaysCreate)
		{
			if (!alwaysCreate)
			{
				foreach (KeyValuePair<ITradingParametersDialog, ModelType> entry in _dialogs)
				{
					if (entry.Value == modelType)
						return entry.Key;
				}
			}

			Log.Info("[DialogManager::FindOrCreate] new dialog for {0}", modelType);
			var dialog = new GenericTradingParametersDialog();
			dialog.Disposed += handleDialogDisposed;
			_dialogs.Add(new KeyValuePair<ITradingParametersDialog, ModelType>(dialog, modelType));
			return dialog;
		}

		/// <summary>
		/// Closes every dialog that is open.
		/// </summary>
		public void CloseAll()
		{
			// Closing a dialog disposes it, which takes it off the list; so the list is copied first.
			var dialogs = new List<KeyValuePair<ITradingParametersDialog, ModelType>>(_dialogs);
			foreach (KeyValuePair<ITradingParametersDialog, ModelType> entry in dialogs)
			{
				entry.Key.Close();
			}
		}

		private void handleDialogDisposed(object sender, EventArgs args)
		{
			_dialogs.RemoveAll(entry => ReferenceEquals(entry.Key, sender));
		}

		private readonly List<KeyValuePair<ITradingParametersDialog, ModelType>> _dialogs =
			new List<KeyValuePair<ITradingParametersDialog, ModelType>>();
	}
}
