/*
 * Runs the add-study automation dialog for a study manager and reacts when the user applies. Show
 * casts the interfaces to the concrete engine types, then logs and rethrows any failure. On apply,
 * the study tree is rebuilt so the new study is listed. The study is then found by its hosted
 * instance id, its underlying study's conditions are updated, and the caller's delegate runs.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
	// delegate for the case if on ICQGAddStudyDialog.Apply() study was added
	public delegate void AddStudyDelegate(IStudyManager studyManager, IStudy addedStudy);

	public sealed class AddStudyDialog : DialogBase
	{
		private const string LOG_FORMAT = "[AddStudyDialog.Show] : {0}";

		public AddStudyDialog(IAoObjectsFactory factory)
			: base(factory)
		{
		}

		public bool Show(IStudyManager studyManager, IStudy underlyingStudy, string curveName, AddStudyDelegate onStudyAddedDelegate)
		{
			var sm = studyManager.Cast<IStudyManager, StudyManager>();
			var uStudy = underlyingStudy.Cast<IStudy, Study>();

			Log.Info("[AddStudyDialog.Show] : Launch add study dialog.");
			try
			{
				return showImpl(sm, uStudy, curveName, onStudyAddedDelegate);
			}
			catch (Exception ex)
			{
				Log.Error(ex, LOG_FORMAT, "Failed to add study to the study manager.");
				throw;
			}
		}

		private bool showImpl(StudyManager studyManager, Study underlyingStudy, string curveName, AddStudyDelegate onStudyAddedDelegate)
		{
			var dlg = AoObjectsFactory.CreateQuareviaAddStudyDialog();
			ICQGDialogApplyHandler dialogInteractionHandler =
				new QuareviaDialogApplyHandler(onApplyDelegate: () => {
					studyManager.RebuildStudyTree();

					var addedStudy = getAddedStudy(studyManager, dlg);

					// modify conditions
					if (addedStudy.UnderlyingStudy != null)
						((Study) addedStudy.UnderlyingStudy).UpdateConditions();

					// on added action
					if (onStudyAddedDelegate != null)
						onStudyAddedDelegate(studyManager, addedStudy);
				});

			// Success needs both a true dialog result and a study that was actually added.
			return Convert.ToBoolean(dlg.Show(studyManager.HostedQuareviaStudyManager, underlyingStudy.HostedInstanceId, curveName, dialogInteractionHandler))
					&& dlg.AddedStudy != null;
		}

		private static IStudy getAddedStudy(StudyManager studyManager, ICQGAddStudyDialog dlg)
		{
			IStudy added = null;

			var instanceId = dlg.AddedStudy.InstanceID;
			// Linear search by hosted instance id that returns null when no study matches. It
			// therefore relies on the tree rebuild done just before it.
			foreach (Study sItem in studyManager.Studies)
			{
				if (sItem.HostedInstanceId != instanceId)
					continue;

				added = sItem;
				break;
			}
			return added;
		}
	}
}
