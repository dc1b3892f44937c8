/*
 * Shows the remove-study dialog for a study manager. On apply, it rebuilds the study tree and then
 * calls the caller's delegate. Show logs and rethrows any failure. GetDisplayedStudiesCount asks a
 * freshly created dialog from the given factory how many studies it would display.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
	// delegate for the case if on ICQGRemoveStudyDialog.Apply() study was removed
	public delegate void RemoveStudyDelegate(IStudyManager studyManager);

	public sealed class RemoveStudyDialog : DialogBase
	{
		private const string LOG_FORMAT = "[RemoveStudyDialog.Show] : {0}";

		public RemoveStudyDialog(IAoObjectsFactory factory)
			: base(factory)
		{
		}

		public void Show(IStudyManager studyManager, RemoveStudyDelegate onStudyRemovedDelegate)
		{
			var sm = studyManager.Cast<IStudyManager, StudyManager>();

			Log.Info("[RemoveStudyDialog.Show] : Launch remove study dialog.");
			try
			{
				// A null delegate is allowed; in that case only the rebuild happens on apply.
				showImpl(sm, onStudyRemovedDelegate);
			}
			catch (Exception ex)
			{
				Log.Error(ex, LOG_FORMAT, "Failed to delete study from the study manager.");
				throw;
			}
		}

		public static int GetDisplayedStudiesCount(IStudyManager studyManager, IAoObjectsFactory aoObjectsFactory)
		{
			// Static, so it uses the factory argument rather than the base-class factory.
			var sm = studyManager.Cast<IStudyManager, StudyManager>();

			var dlg = aoObjectsFactory.CreateQuareviaRemoveStudyDialog();
			return dlg.GetDisplayedStudiesCount(sm.HostedQuareviaStudyManager);
		}

		private void showImpl(StudyManager studyManager, RemoveStudyDelegate onStudyRemovedDelegate)
		{
			var quareviaStudySelectionDialog = AoObjectsFactory.CreateQuareviaRemoveStudyDialog();
			ICQGDialogApplyHandler dialogInteractionHandler =
				new QuareviaDialogApplyHandler(onApplyDelegate: () => {
					// The tree is rebuilt first, so the delegate sees the rebuilt study tree.
					studyManager.RebuildStudyTree();
					if (onStudyRemovedDelegate != null)
						onStudyRemovedDelegate(studyManager);
				});

			quareviaStudySelectionDialog.Show(studyManager.HostedQuareviaStudyManager, dialogInteractionHandler);
		}
	}
}
