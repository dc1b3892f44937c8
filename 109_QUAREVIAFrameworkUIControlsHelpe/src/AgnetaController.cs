/*
 * Cycles a button through the SemiSelected, Selected and Deselected states on each click and
 * drives a model to match: Selected expands all, Deselected collapses all, and SemiSelected
 * restores the stored mixed state. When the model raises StateMixed, the button is set back to
 * SemiSelected. That handler is muted while the click handler changes the model, so the model's
 * own changes do not undo the new state.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Agneta;
using QUAREVIA.Framework.UI.Controls.HelpersContract;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace QUAREVIA.Framework.UI.Controls.Helpers.Agneta
{
    public sealed class AgnetaController: Component
    {
        /// <summary>
        /// IList of <see cref="AgnetaState"/>
        /// </summary>
        private static readonly IList<AgnetaState> AgnetaStateSequence = new AgnetaState[]
        { 
            AgnetaState.SemiSelected, 
            AgnetaState.Selected, 
            AgnetaState.Deselected 
        };

        private AgnetaButton _button;
        private IAgnetaModel _model;

        /// <summary>
        /// True only while onButtonClick is changing the model.
        /// </summary>
        private bool _stateMixedEventSuspended;

        public AgnetaController(AgnetaButton button, IAgnetaModel model)
        {
            _button = button.EnsureArgumentNotNull();
            _model = model.EnsureArgumentNotNull();

            _button.Click += onButtonClick;
            _model.StateMixed += onStateMixed;
        }

        /// <summary>
        /// Unhooks both handlers so the controller no longer reacts to the button or the model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                _model.StateMixed -= onStateMixed;
                _model = default(IAgnetaModel);

                _button.Click -= onButtonClick;
                _button = default(AgnetaButton);
            }

            base.Dispose(disposing);
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            AgnetaState oldState = _button.AgnetaState;
            AgnetaState newState = getNextState(oldState);

            // Store the mixed state if we're going out of the mixed state
            if(oldState == AgnetaState.SemiSelected && newState != AgnetaState.SemiSelected)
            {
                // Stored before the button or model changes, while the rows still hold their mixed
                // layout.
                _model.StoreMixedState();
            }
            _button.AgnetaState = newState;

            // Suspend the mixed state event handler while we're toggling the state
            _stateMixedEventSuspended = true;
            // The finally block clears the flag even if the model call throws, so later StateMixed
            // events still reach the button.
            try
            {
                switch(newState)
                {
                    case AgnetaState.Selected:
                        _model.ExpandAll();
                        break;
                    case AgnetaState.Deselected:
                        _model.CollapseAll();
                        break;
                    case AgnetaState.SemiSelected:
                        _model.RestoreMixedState();
                        break;
                }
            }
            finally
            {
                _stateMixedEventSuspended = false;
            }
        }

		private static AgnetaState getNextState(AgnetaState oldState)
        {
            // Wraps around the sequence: Deselected has index 2, so (2+1)%3 = 0 gives
            // SemiSelected. A state not in the list gives IndexOf -1, which also maps to index 0.
            int count = (AgnetaStateSequence.IndexOf(oldState) + 1) % AgnetaStateSequence.Count;
            return AgnetaStateSequence[count];
        }

        private void onStateMixed(object sender, EventArgs e)
        {
            if(!_stateMixedEventSuspended)
            {
                _button.AgnetaState = AgnetaState.SemiSelected;
            }
        }
    }
}
