/*
 * Watches quote formula custom objects over the QFormula subscription and reports formula edits
 * through a typed event. Two operation codes become QFormulaChanged, each paired with a change
 * kind: plot options or output evaluation settings. Every other code goes through the base
 * handling of changes and deletions.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.Accessories;
using QUAREVIA.Market.Service.StudyEngineContract;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal sealed class QFormulasObserver : CustomObjectsObserverBase, IQFormulasObserver
    {
        #region Constructors

        public QFormulasObserver(IAoObjectsFactory factory) : base(factory)
        {
        }

        #endregion

        #region Public Event Handlers

        public event DataEventHandler<TypedPair<Guid, QFormulaChangeTypes>> QFormulaChanged;

        #endregion

        #region Protected Methods

        protected override ICQGCustomObjectSubscription CreateCustomObjectSubscription()
        {
            return SubscriptionManager.GetQFormulaSubscription();
        }

        /// <summary>
        /// The formula codes are matched before the base switch, so they raise only QFormulaChanged
        /// and never CustomObjectChanged.
        /// </summary>
        protected override void OnCustomObjectChanged(object sender, ObjectChangedEventArgs eventArgs)
        {
            switch (eventArgs.EventType)
            {
                case EOperationCode.QuoteFormulaChanged:
                    QFormulaChanged.SafeInvoke(
                        this, new DataEventArgs<TypedPair<Guid, QFormulaChangeTypes>>(
                            new TypedPair<Guid, QFormulaChangeTypes>(
                                eventArgs.ObjectTypeId,
                                QFormulaChangeTypes.PlotOptions)));
                    break;

                case EOperationCode.QuoteFormulaOutputsEvaluationSettingsChanged:
                    // Output evaluation setting changes are told apart from plot option changes
                    // only by the change kind paired with the type id.
                    QFormulaChanged.SafeInvoke(
                        this, new DataEventArgs<TypedPair<Guid, QFormulaChangeTypes>>(
                            new TypedPair<Guid, QFormulaChangeTypes>(
                                eventArgs.ObjectTypeId,
                                QFormulaChangeTypes.OutputEvaluation)));
                    break;

                default:
                    // Change and delete codes reach the base handling here; any other code fails
                    // its verification.
                    base.OnCustomObjectChanged(sender, eventArgs);
                    break;
            }
        }

        #endregion
    }
}
