/*
 * Shows the condition dialog for one study curve. On apply, it updates that study's conditions,
 * then calls the caller's delegate with the manager and the unchanged context. Show casts to the
 * concrete engine types and logs, then rethrows, any failure; no result is returned.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
	public delegate void ModifyConditionsDelegate<T>(IStudyManager studyManager, T modificationContext);

	public sealed class ModifyConditionsDialog : DialogBase
	{
		private const string LOG_FORMAT = "[ModifyConditionsDialog.Show] : {0}";

		public ModifyConditionsDialog(IAoObjectsFactory factory)
			: base(factory)
		{
		}

		/// <summary>
		/// modificationContext is passed through unchanged to the delegate, and a null delegate is
		/// allowed.
		/// </summary>
		public void Show<T>(IStudyManager studyManager, IStudy studyToModify, IStudyCurve studyCurveToModify,
							ModifyConditionsDelegate<T> onConditionsModifiedDelegate, T modificationContext)
		{
			var sm = studyManager.Cast<IStudyManager, StudyManager>();
			var studyInternal = studyToModify.Cast<IStudy, Study>();
			var studyCurve = studyCurveToModify.Cast<IStudyCurve, StudyCurve>();

			Log.Info("[ModifyConditionsDialog.Show] : Launch condition dialog.");
			try
			{
				showImpl(sm, studyInternal, studyCurve, onConditionsModifiedDelegate, modificationContext);
			}
			catch (Exception ex)
			{
				Log.Error(ex, LOG_FORMAT, "Failed to modify conditions.");
				throw;
			}
		}

		private void showImpl<T>(IStudyManager studyManager, Study studyToModify, StudyCurve studyCurveToModify,
								 ModifyConditionsDelegate<T> onConditionsModifiedDelegate, T modificationContext)
		{
			var quareviaDialogDrawer = AoObjectsFactory.CreateQuareviaConditionDialog();
			ICQGDialogApplyHandler dialogInteractionHandler =
				new QuareviaDialogApplyHandler(onApplyDelegate: () => {
					// Conditions are refreshed before the callback runs, so the callback sees the
					// applied state.
					studyToModify.UpdateConditions();
					if (onConditionsModifiedDelegate != null)
						onConditionsModifiedDelegate(studyManager, modificationContext);
				});

			// The dialog receives only the hosted curve and the apply handler.
			quareviaDialogDrawer.Show(studyCurveToModify.HostedQuareviaCurve, dialogInteractionHandler);
		}
	}
}
