using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility
{
	public static class StudyManagersEqualizer
	{
		/// <summary>
		/// Creates missing structure portions; on non-template study managers.
		/// </summary>
		public static void EqualizeStructureOnAdding(
			IStudyManager templateStudyManager, IEnumerable<IStudyManager> studyManagers)
		{
			Log.Debug("[StudyManagersEqualizer.EqualizeStructureOnAdding] Started.");

			foreach (IStudyManager studyManager in studyManagers)
			{
				// Each manager's root must share the template root's tag, because equalizeStudy
				// looks up studies by tag starting from the root.
				QUAREVIAUtils.Verify(
					templateStudyManager.RootStudy.Tag.Equals(studyManager.RootStudy.Tag), "Root study should have the same position as the root study in the template study manager.");
				equalizeStudy(studyManager, templateStudyManager.RootStudy);
				// Conditions are appended after the structure pass, so they are attached only to
				// studies that now exist. CheckStructure then requires that each missing study was
				// skipped for incompatibility.
				equalizeConditions(templateStudyManager, studyManager);
			}
		}

		/// <summary>
		/// Removes extra structure portions; on non-template study managers.
		/// </summary>
		public static void EqualizeStructureOnRemoving(
			IEnumerable<IStudyManager> studyManagers, IStudyManager modifiedTemplateManager, IEnumerable<object> removedPositions)
		{
			Log.Debug("[StudyManagersEqualizer.EqualizeStructureOnRemoving] Started.");

			foreach (object removedPosition in removedPositions)
			{
				foreach (IStudyManager studyManager in studyManagers)
				{
					IStudy studyToRemove;
					// A position that a manager does not contain is skipped for that manager.
					if ((studyToRemove = studyManager.GetStudyByTag(removedPosition)) != null)
					{
						removeStudy(studyManager, modifiedTemplateManager, studyToRemove);
					}
				}
			}
		}

		/// <summary>
		/// Applies modifications of parameters of the study at specified position in the tree of studies; it afffects template and non-template study managers.
		/// </summary>
		public static void EqualizeModifiedTemplateParameters(
			IStudyManager templateManager, IStudyManager modifiedTemplateManager, IEnumerable<IStudyManager> studyManagers, object modificationPoint, bool processConditionsOnly)
		{
			Log.Debug("[StudyManagersEqualizer.EqualizeModifiedTemplateParameters] Started.");

			IDictionary<object, Pair<IStudy, IStudy>> modifiedStudies =
				EqualizeModifiedParameters(templateManager, modifiedTemplateManager, studyManagers, modificationPoint, processConditionsOnly);

			Log.Debug("[StudyManagersEqualizer.EqualizeModifiedTemplateParameters] Modifying parameters for template study manager.");
			updateParameters(templateManager, modifiedStudies, processConditionsOnly);
		}

		/// <summary>
		/// Applies modifications of parameters of the study at specified position in the tree of studies.
		/// </summary>
		/// <remarks>Returns dictionary of modified studies on positions in template study manager.</remarks>
		public static IDictionary<object, Pair<IStudy, IStudy>> EqualizeModifiedParameters(
			IStudyManager templateManager, IStudyManager modifiedTemplateManager, IEnumerable<IStudyManager> studyManagers, object modificationPoint, bool processConditionsOnly)
		{
			Log.Debug("[StudyManagersEqualizer.EqualizeModifiedParameters] Started.");

			IEnumerable<IStudy> studiesToEqualize = getTemplateStudiesToEqualize(templateManager, modificationPoint);

			IDictionary<object, Pair<IStudy, IStudy>> modifiedStudies = new Dictionary<object, Pair<IStudy, IStudy>>();
			foreach (IStudy study in studiesToEqualize)
			{
				// Dictionary.Add throws on a duplicate tag. getStudy throws when the modified
				// template has no study at that position, so every equalized position must exist
				// in both managers.
				modifiedStudies.Add(study.Tag, new Pair<IStudy, IStudy>(study, getStudy(modifiedTemplateManager, study.Tag)));
			}

			foreach (IStudyManager studyManager in studyManagers)
			{
				Log.Debug("[StudyManagersEqualizer.EqualizeModifiedParameters] Modifying parameters for non-template study manager.");
				updateParameters(studyManager, modifiedStudies, processConditionsOnly);
			}
			return modifiedStudies;
		}

		/// <summary>
		/// Updates all conditions of all studies of all studies in all managers.
		/// </summary>
		public static void EqualizeConditions(IStudyManager modifiedManager, IEnumerable<IStudyManager> studyManagers)
		{
			Log.Debug("[StudyManagersEqualizer.EqualizeConditions] Started.");

			foreach (IStudy modifiedStudy in modifiedManager.Studies)
			{
				foreach (IStudyManager studyManager in studyManagers)
				{
					var modifyingStudy = studyManager.GetStudyByTag(modifiedStudy.Tag);
					// Every study in the modified manager must exist in each target manager; a
					// missing tag fails verification.
					QUAREVIAUtils.VerifyNotNull(modifyingStudy, "Study manager should contain study with specified tag.");
					Log.Debug("[StudyManagersEqualizer.EqualizeConditions] ReplaceConditions for {0} study.", modifyingStudy.Name);
					// All conditions are replaced with the modified ones, including changes made
					// locally in the target.
					ConditionOperators.ReplaceConditions(modifyingStudy, modifiedStudy, true);
				}
			}
		}

		/// <summary>
		/// Updates outputs of all studies of all studies in passed study managers.
		/// </summary>
		/// <param name="studyManager">Study manager to update outputs of all studies inside.</param>
		public static void EqualizeOutputs(IStudyManager studyManager)
		{
			foreach (IStudy study in studyManager.Studies)
			{
				updateOutputs(study);
			}
		}

		/// <summary>
		/// Updates outputs of study located at specified position.
		/// </summary>
		/// <param name="studyManager">Study manager to update study output from.</param>
		/// <param name="studyPosition">Position (tag) of the study inside the study manager.</param>
		public static void EqualizeOutputs(IStudyManager studyManager, object studyPosition)
		{
			// The tag must exist in the manager, and the study must be a delayed-synchronization
			// study, or the cast fails.
			updateOutputs(studyManager.GetStudyByTag(studyPosition));
		}

		/// <summary>
		/// Updates all conditions of study at specified position.
		/// </summary>
		public static void EqualizeConditionsOfStudy(IStudyManager templateManager, IEnumerable<IStudyManager> studyManagers, object studyPosition)
		{
			Log.Debug("[StudyManagersEqualizer.EqualizeConditionsOfStudy] Started.");

			IStudy modifiedStudy =
				QUAREVIAUtils.EnsureValueNotNull(templateManager.GetStudyByTag(studyPosition),
					"Template study manager should contain study with specified tag.");
			foreach (IStudyManager studyManager in studyManagers)
			{
				IStudy modifyingStudy =
					QUAREVIAUtils.EnsureValueNotNull(studyManager.GetStudyByTag(studyPosition),
						"Study manager should contain study with specified tag.");
				ConditionOperators.ReplaceConditions(modifyingStudy, modifiedStudy, true);
			}
		}

		/// <summary>
		/// Updates outputs of study (BUT NOT CONDITIONS) of study located at specified position relatively to study from template SM.
		/// </summary>
		/// <param name="study">Study to be updated.</param>
		private static void updateOutputs(IStudy study)
		{
			((IDelayedSynchronizationStudy) study).UpdateOutputs();
		}

		/// <summary>
		/// Applies structure from template study to the study manager. Doesn't copy conditions!
		/// </summary>
		private static void equalizeStudy(IStudyManager studyManager, IStudy patternStudy)
		{
			// Tags are the only way studies are matched across managers, so a study without a tag
			// cannot be equalized.
			QUAREVIAUtils.Verify(
				patternStudy.Tag != null, "The template study manager is malformed. A some study tag is not initialized.");

			IStudy foundStudy = studyManager.GetStudyByTag(patternStudy.Tag);
			// A missing study is added only when its underlying study is already present and
			// compatible. Otherwise it is skipped, and its derived studies are skipped too,
			// because their own underlying study will not be found.
			if (foundStudy == null)
			{
				IStudy underlyingStudy = patternStudy;

				if (underlyingStudy is IDelayedSynchronizationStudy)
				{
					underlyingStudy = ((IDelayedSynchronizationStudy) patternStudy).GetStudy();
				}

				// The position of the template study's underlying study decides where the clone is
				// attached in this manager.
				IStudy patternUnderlyingStudy = studyManager.GetStudyByTag(patternStudy.UnderlyingStudy.Tag);
				if (patternUnderlyingStudy != null &&
				    studyManager.CheckUnderlyingStudyCompatibilityIfNecessary(underlyingStudy, patternUnderlyingStudy))
				{
					IStudy addedStudy = studyManager.AddStudyClone(patternUnderlyingStudy, underlyingStudy, true);
					// The clone takes the template's tag so that later lookups by position match
					// it across all managers.
					addedStudy.Tag = patternStudy.Tag;

					addedStudy.LabelNumber = patternStudy.LabelNumber;
				}
			}

			// The walk is depth-first from the root, so each study is added before its derived
			// studies look it up as their underlying study.
			foreach (IStudy souceSideStudy in patternStudy.DerivedStudies)
			{
				equalizeStudy(studyManager, souceSideStudy);
			}
		}

		/// <summary>
		/// Recursively append condictions to destinationMngr from sourceMngr.
		/// </summary>
		private static void equalizeConditions(IStudyManager sourceManager, IStudyManager destinationManager)
		{
			foreach (IStudy sourceStudy in sourceManager.Studies)
			{
				IStudy destinationStudy = destinationManager.GetStudyByTag(sourceStudy.Tag);
				CheckStructure(destinationStudy, destinationManager, sourceStudy);

				if (destinationStudy != null)
				{
					ConditionOperators.AppendAbsentConditions(destinationStudy, sourceStudy);
				}
			}
		}

		/// <summary>
		/// Succeeds only when the destination study exists, or when some study on the source's
		/// underlying chain is incompatible with the destination's study at the same tag. A missing
		/// study with a fully compatible chain fails verification.
		/// </summary>
		public static void CheckStructure(IStudy destinationStudy, IStudyManager destinationStudyManager, IStudy sourceStudy)
		{
			if (destinationStudy != null)
			{
				return;
			}

			IStudy nextUnderlyingSourceStudy = sourceStudy.UnderlyingStudy;
			bool areCompatible = true;
			while (nextUnderlyingSourceStudy != null)
			{
				// Delayed-synchronization wrappers are unwrapped so that the compatibility check
				// sees the wrapped study on both sides.
				if (sourceStudy is IDelayedSynchronizationStudy)
				{
					sourceStudy = ((IDelayedSynchronizationStudy) sourceStudy).GetStudy();
				}
				IStudy patternUnderlyingStudy = destinationStudyManager.GetStudyByTag(nextUnderlyingSourceStudy.Tag);
				if (patternUnderlyingStudy is IDelayedSynchronizationStudy)
				{
					patternUnderlyingStudy = ((IDelayedSynchronizationStudy)patternUnderlyingStudy).GetStudy();
				}
				if (patternUnderlyingStudy != null)
				{
					if (!destinationStudyManager.CheckUnderlyingStudyCompatibilityIfNecessary(sourceStudy, patternUnderlyingStudy))
					{
						areCompatible = false;
						break;
					}
				}

				// This moves one level down the chain. The loop ends when a study has no
				// underlying study, which is the root.
				sourceStudy = nextUnderlyingSourceStudy;
				nextUnderlyingSourceStudy = nextUnderlyingSourceStudy.UnderlyingStudy;
			}

			QUAREVIAUtils.Verify(!areCompatible, "Studies are expected to be incompatible.");
		}

		/// <summary>
		/// Updates parameters and delayed syncronization step in template study managers.
		/// </summary>
		/// <remarks>
		/// Why we call it "updateParameters"? Beacase it is written for DelayedSynchronizationStudyManager. And it should update parameters.
		/// </remarks>
		private static void updateParameters(IStudyManager studyManagerToUpdate, IDictionary<object, Pair<IStudy, IStudy>> modifiedStudies, bool processConditionsOnly)
		{
			foreach (IStudy studyToUpdate in studyManagerToUpdate.Studies)
			{
				Pair<IStudy, IStudy> equalityPair;
				if (modifiedStudies.TryGetValue(studyToUpdate.Tag, out equalityPair))
				{
					IStudy studyFromManagerWithAlteredParameters = equalityPair.First;
					IStudy studyFromManagerWithActualParameters = equalityPair.Second;

					// Slave sm shouldn't apply any params
					if (!processConditionsOnly && CompareUtility.AreParametersEquals(studyToUpdate, studyFromManagerWithAlteredParameters))
					{
						Log.Debug("[StudyManagersEqualizer.updateParameters] Updating parameters of {0} study.", studyToUpdate.Name);
						// The new values come from the modified template copy (Second); the
						// altered template study (First) serves only as the comparison base.
						studyToUpdate.ApplyParameters(studyFromManagerWithActualParameters.GetParametersSnapshot());
						if (studyToUpdate is IDelayedSynchronizationStudy)
						{
							((IDelayedSynchronizationStudy) studyToUpdate).SetSuperjacentStudy(
								studyFromManagerWithActualParameters, false);
						}
					}
					
					// This runs whether or not parameters were applied, so conditions are replaced
					// in every case, while the ones already changed relative to the altered
					// template study are kept.
					ConditionOperators.ReplaceConditionsKeepingModified(studyToUpdate, studyFromManagerWithActualParameters, studyFromManagerWithAlteredParameters);
				}
			}
		}

		/// <summary>
		/// Removes a single study which should be removed in studyManager if corresponding study does not exist in modifiedToplateManager.
		/// </summary>
		/// <remarks>It also removes extra underlying studies recursively until corresponding study is found or top of study
		/// tree is reached.</remarks>
		private static void removeStudy(IStudyManager studyManager, IStudyManager modifiedTemplateManager, IStudy studyToRemove)
		{
			IStudy previousStudy = null;
			// A delayed-synchronization manager keeps a study whose tag still exists in the
			// modified template. That study is rebound to the template study and keeps its own
			// parameters.
			if (studyManager is IDelayedSynchronizationStudyManager)
			{
				IStudy correspondingOrSimilarTemplateStudy = modifiedTemplateManager.GetStudyByTag(studyToRemove.Tag);
				if (correspondingOrSimilarTemplateStudy == null)
				{
					IStudy nextStudyToRemove = studyToRemove.UnderlyingStudy;
					studyManager.RemoveStudy(studyToRemove);
					// Underlying studies that are absent from the modified template are removed
					// downward until one present in the template, or the end of the chain, is
					// reached.
					while (nextStudyToRemove != null && modifiedTemplateManager.GetStudyByTag(nextStudyToRemove.Tag) == null)
					{
						IStudy futureStudyToRemove = nextStudyToRemove.UnderlyingStudy;
						studyManager.RemoveStudy(nextStudyToRemove);
						nextStudyToRemove = futureStudyToRemove;
					}
					previousStudy = nextStudyToRemove;
				}
				else
				{
					// The parameters are saved before rebinding and applied again afterwards,
					// because rebinding to the template study could otherwise change them.
					Parameters parameters = studyToRemove.GetParametersSnapshot();
					((IDelayedSynchronizationStudy) studyToRemove).SetSuperjacentStudy(correspondingOrSimilarTemplateStudy, false);
					studyToRemove.ApplyParameters(parameters);	
				}
			}
			else
			{
				previousStudy = studyToRemove.UnderlyingStudy;
				studyManager.RemoveStudy(studyToRemove);
			}

			// The surviving underlying study gets its conditions replaced from the modified
			// template, but only if the template still holds that position.
			if (previousStudy != null && modifiedTemplateManager.GetStudyByTag(previousStudy.Tag) != null)
			{
				EqualizeConditionsOfStudy(modifiedTemplateManager, new[] { studyManager }, previousStudy.Tag);
			}
		}

		/// <summary>
		/// Returns studies which are subject to equalization (i.e. required to be changed in non-template sm-s).
		/// </summary>
		private static IEnumerable<IStudy> getTemplateStudiesToEqualize(IStudyManager templateManager, object modificationPoint)
		{
			// getStudy throws if the modification point names a tag the template does not contain.
			IStudy modifiedStudy = modificationPoint != null ? getStudy(templateManager, modificationPoint) : null;
			List<IStudy> studies = new List<IStudy>();

			//parent study mustn't be included
			if (modifiedStudy == null)
			{
				foreach (IStudy study in templateManager.Studies)
				{
					if(study.IsRootStudy)
						continue;
					
					studies.Add(study);
				}
				return studies;
			}

			if (modifiedStudy.IsRootStudy)
			{
				studies.Add(modifiedStudy);
				return studies;
			}

			while (!modifiedStudy.IsRootStudy)
			{
				studies.Add(modifiedStudy);
				modifiedStudy = modifiedStudy.UnderlyingStudy;
			}

			return studies;
		}

		private static IStudy getStudy(IStudyManager studyManager, object studyPositionInTree)
		{
			return QUAREVIAUtils.EnsureValueNotNull(studyManager.GetStudyByTag(studyPositionInTree),
				"Study manager should contain study with specified tag.");
		}
	}
}
