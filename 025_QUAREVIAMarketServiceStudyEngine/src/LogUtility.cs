/*
 * Writes debug-level diagnostics about a study manager: a header with the chart caption, symbol
 * and caller message, then the hosted manager's study list, then each wrapped study with its
 * curves' outputs and conditions. LogStudyManagerState is the entry point and does nothing unless
 * debug logging is enabled. Any exception raised while walking the hosted objects is logged as an
 * error and swallowed. CreateStudiesDump is public on its own and builds a one-line string without
 * checking the log level.
 */
using System;
using System.Diagnostics;
using System.Text;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal static class LogUtility
	{
		/// <summary>
		/// Записывает в лог состояние studyManager'а(работает только в Debug-mode).
		/// </summary>
		/// <param name="studyManager">Менеджер, состояние которого записывается.</param>
		/// <param name="format">Формат.</param>
		/// <param name="args">Параметры.</param>
		public static void LogStudyManagerState(StudyManager studyManager, string format, params object[] args)
		{
			// Checked first so the caption lookup, string formatting and hosted-object walks below
			// are skipped entirely when debug output would be discarded.
			if (!Log.IsDebugEnabled)
				return;

			try
			{
				Log.Debug("[LogUtility.LogStudyManagerState] Study manager: {0}, {1}. {2}",
					getChartLongCaption(studyManager), studyManager.Symbol,
					string.Format(format, args));

				logStudies(studyManager.HostedQuareviaStudyManager);
				logStudies(studyManager);
			}
			catch (Exception ex)
			{
				// A bad format string or a failing hosted-object call ends the dump early, but the
				// caller never sees the exception.
				Log.Error(ex, "[LogUtility.LogStudyManagerState] Failed to log study manager state.");
			}
		}

		/// <summary>
		/// Создает дамп стади менеджера AO.
		/// </summary>
		/// <param name="quareviaStudyManager">QuareVia стади менеджер.</param>
		/// <returns>Дамп стади менеджера AO.</returns>
		public static string CreateStudiesDump(ICQGStudyManager quareviaStudyManager)
		{
			var sb = new StringBuilder("Studies in AO study manager: ");
			var studies = (ICQGCollection) quareviaStudyManager.Studies;

			for (int count = studies.Count, i = 0; i < count; i++)
			{
				var study = (ICQGStudy) studies[i];
				sb.AppendFormat("<{0} - ID:[{1}]", study.Abbreviation, study.InstanceID);
				// Deleted is a numeric flag: nonzero inserts the marker, zero inserts nothing, so
				// a live root study reads "<X - ID:[5] - base study ID:[NULL (it is a root
				// study)]> ".
				sb.AppendFormat(" - {0}", study.Deleted != 0 ? "Deleted - " : string.Empty);
				sb.AppendFormat("base study ID:[{0}]> ", getBaseStudyId(study));
			} // end for

			return sb.ToString();
		}

		private static void logStudies(ICQGStudyManager quareviaStudyManager)
		{
			Log.Debug(CreateStudiesDump(quareviaStudyManager));
		}

		private static void logStudies(IStudyManager studyManager)
		{
			foreach (Study study in studyManager.Studies)
			{
				var quareviaStudy = study.HostedQuareviaStudy;
				// A wrapper without a hosted study gets one fixed line and is skipped, because its
				// curves are read through that hosted study.
				if (quareviaStudy == null)
				{
					Log.Debug("QUAREVIA Study is NULL.");
					continue;
				} // end if

				Log.Debug(" {0}[{1}]", study.Abbreviation, study.InstanceId);
				Log.Debug("     base study ID: {0}", getBaseStudyId(study));
				logCurves(quareviaStudy);
			} // end foreach
		}

		private static void logCurves(ICQGStudy quareviaStudy)
		{
			var curves = quareviaStudy.GetCurves();

			for (int count = curves.Count, i = 0; i < count; i++)
			{
				var curve = (ICQGCurve) curves[i];
				logOutputs(curve);
				logConditions(curve);
			} // end for
		}

		private static void logOutputs(ICQGCurve quareviaCurve)
		{
			for (var j = 0; j < quareviaCurve.OutputCount; j++)
			{
				var displayString = quareviaCurve.get_OutputExpressionWithOffset(j).GetDisplayString();
				var outputName = quareviaCurve.get_OutputName(j);
				var visible = quareviaCurve.get_OutputVisible(j) != 0;
				// The trailing space in "hidden " makes it the same width as "visible", so the
				// output names line up.
				Log.Debug(@"     {0}) {1} - {2}: {3}", j, visible ? "visible" : "hidden ", outputName, displayString);
			} // end for
		}

		private static void logConditions(ICQGCurve quareviaCurve)
		{
			var conditions = quareviaCurve.Conditions;
			var count = conditions.Count;

			Log.Debug(@"     Curve has {0} conditions:", count);

			for (var j = 0; j < count; j++)
			{
				var conditionInstance = (ICQGConditionInstance) conditions[j];
				Log.Debug(@"     {0}) {1}: {2}", j, conditionInstance.Name, conditionInstance.Expression);
			} // end for
		}

		/// <summary>
		/// Root status comes from the wrapper's own underlying-study link; for a non-root study the
		/// base study is then read from the hosted study.
		/// </summary>
		private static string getBaseStudyId(Study study)
		{
			if (study.IsRootStudy)
				return @"NULL (it is a root study)";

			return study.HostedQuareviaStudy.GetBaseStudy().InstanceID.ToString();
		}

		/// <summary>
		/// Here the hosted study alone decides: a null base study means root.
		/// </summary>
		private static string getBaseStudyId(ICQGStudy study)
		{
			var baseStudy = study.GetBaseStudy();

			return baseStudy == null
				? @"NULL (it is a root study)"
				: baseStudy.InstanceID.ToString();
		}

		private static string getChartLongCaption(StudyManager studyManager)
		{
			var barBuildSpec = (ICQGBarBuildSpec) studyManager.HostedQuareviaStudyManager.BarBuildSpec;
			var chartInfo = (ICQGChartInfo) barBuildSpec;
			// The same bar build spec object serves both as the chart info and as the first
			// argument.
			var caption = chartInfo.GetLongCaption(barBuildSpec, ((Study) studyManager.RootStudy).HostedQuareviaStudy, 1);

			return caption;
		}
	} // end class
} // end namespace
