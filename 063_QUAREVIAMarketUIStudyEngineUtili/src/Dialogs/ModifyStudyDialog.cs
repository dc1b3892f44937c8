/*
 * Shows the modify-study dialog either for all studies or for one study. On apply, it recomputes
 * the root study together with its derived studies, then invokes the caller's delegate. Show casts
 * to the engine types and logs, then rethrows, any failure; its result is the dialog's return
 * value.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
	public delegate void ModifyStudyDelegate<T>(IStudyManager studyManager, T modificationContext);

	public sealed class ModifyStudyDialog : DialogBase
	{
		private const string LOG_FORMAT = "[ModifyStudyDialog.Show] : {0}";

		public ModifyStudyDialog(IAoObjectsFactory factory)
			: base(factory)
		{
		}

		public bool Show<T>(IStudyManager studyManager, IStudy studyToModify, ModifyStudyDelegate<T> onStudyModifiedDelegate, T modificationContext)
		{
			var sm = studyManager.Cast<IStudyManager, StudyManager>();
			var studyInternal = studyToModify.Cast<IStudy, Study>();

			Log.Info("[ModifyStudyDialog.Show] : Launch modify study dialog.");
			try
			{
				return showImpl(sm, studyInternal, onStudyModifiedDelegate, modificationContext);
			}
			catch (Exception ex)
			{
				Log.Error(ex, LOG_FORMAT, "Failed to modify study.");
				throw;
			}
		}

		private bool showImpl<T>(StudyManager studyManager, Study studyToModify, ModifyStudyDelegate<T> onStudyModifiedDelegate, T modificationContext)
		{
			var quareviaModifyStudyDialog = AoObjectsFactory.CreateQuareviaModifyStudyDialog();
			ICQGDialogApplyHandler dialogInteractionHandler =
				new QuareviaDialogApplyHandler(onApplyDelegate: () => {
					((Study) studyManager.RootStudy).UpdateSelfAndDerived();
					if (onStudyModifiedDelegate != null)
						onStudyModifiedDelegate(studyManager, modificationContext);
				});

			// A root study opens the all-studies view, and any other study opens by its hosted
			// instance id. Both results pass through Convert.ToBoolean.
			return studyToModify.IsRootStudy
				? Convert.ToBoolean(quareviaModifyStudyDialog.ShowForAllStudies(studyManager.HostedQuareviaStudyManager, dialogInteractionHandler))
				: Convert.ToBoolean(quareviaModifyStudyDialog.ShowForStudy(studyManager.HostedQuareviaStudyManager, studyToModify.HostedInstanceId, dialogInteractionHandler));
		}
	}
}
