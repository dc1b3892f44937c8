using System;
using System.Windows.Forms;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
    /// <summary>
    /// Mark it shape picker selects mark it shapes for mark it indexes.
    /// </summary>
    public sealed class MarkItShapePicker : DialogBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QUAREVIA.Market.UI.StudyEngineUtility.Dialogs.MarkItShapePicker"/> class.
        /// </summary>
        /// <param name="factory">Factory for making COM objects.</param>
        public MarkItShapePicker(IAoObjectsFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// Show mark it shape picker.
        /// </summary>
        /// <param name="studyManager"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudyManager"/>.</param>
        /// <param name="curve"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudyCurve"/>.</param>
        /// <param name="condition"><see cref="QUAREVIA.Market.Service.StudyEngineContract.ICondition"/>.</param>
        /// <param name="onConditionsModifiedDelegate">The event delegate to call after
        /// a conditions modification.</param>
        /// <param name="modificationContext">User specified context for conditions modification.</param>
        public void Show<T>(IStudyManager studyManager, IStudyCurve curve, ICondition condition,
            ModifyConditionsDelegate<T> onConditionsModifiedDelegate, T modificationContext)
        {
            // The manager and curve are cast without null checks, so a null there fails in the
            // cast helper rather than in argument verification.
            condition.VerifyArgumentNotNull("condition");
            var quareviaStudyManager = studyManager.Cast<IStudyManager, StudyManager>();
            var quareviaCurve = curve.Cast<IStudyCurve, StudyCurve>();

            Log.Info(@"[MarkItShapePicker.Show] : Launch condition shape dialog.");

            try
            {
                show(quareviaStudyManager, quareviaCurve, condition, onConditionsModifiedDelegate, modificationContext);
            }
            catch (Exception ex)
            {
                Log.Error(ex, @"[MarkItShapePicker.Show] : {0}", "Failed to modify condition shape.");
                throw;
            }
        }

        private void show<T>(IStudyManager studyManager, StudyCurve curve, ICondition condition,
            ModifyConditionsDelegate<T> onConditionsModifiedDelegate, T modificationContext)
        {
            ICQGMarkItShapePicker dialog = AoObjectsFactory.CreateQuareviaMarkItShapePicker();

            // The picker opens at the current mouse cursor position in screen coordinates.
            var curPos = Cursor.Position;
            int selectedMarkItShapeIndex = dialog.Show(condition.ShapeIndex,
                curPos.X, curPos.Y);

            // If the same shape is picked, nothing is written and the delegate is not called. A
            // change is stored on the curve under the condition's name before the caller is
            // notified.
            if (condition.ShapeIndex != selectedMarkItShapeIndex)
            {
                curve.SetConditionShapeIndex(condition.Name, selectedMarkItShapeIndex);

                if (onConditionsModifiedDelegate != null)
                {
                    onConditionsModifiedDelegate(studyManager, modificationContext);
                }
            }
        }
    }
}
