/*
 * Keeps a rolling window of recent values for each operator input, plus optional user data, and
 * saves, restores or resets both together. AddInput pushes one value per input, replacing the
 * invalid sentinel with NaN or with the previous value, and reports when the window is full.
 */
using QUAREVIA.Operators;

namespace ChartingAPI
{
    public sealed class OperatorState
    {
        public OperatorDataQueue[] Inputs;
        public IDeepCloneable UserData;

        private IDeepCloneable _savedUserData;
        private bool _fillInvalids;

        /// <summary>
        /// With i_extraStepsCount 0, every queue counts as full from the start, so AddInput returns
        /// true immediately.
        /// </summary>
        public OperatorState(int i_inputsCount, int i_extraStepsCount, bool i_fillInvalids)
        {
            if (i_inputsCount <= 0 || i_extraStepsCount < 0)
                throw new System.ArgumentOutOfRangeException();

            Inputs = new OperatorDataQueue[i_inputsCount];
            for (int i = 0; i < i_inputsCount; ++i)
                Inputs[i] = new OperatorDataQueue(i_extraStepsCount);

            _fillInvalids = i_fillInvalids;
        }

        public bool AddInput(double[] i_inputs)
        {
            // Before anything is stored there is no previous value to copy. In fill mode, a first
            // row containing any invalid value is therefore rejected whole and nothing is
            // enqueued.
            if (Inputs[0].Count == 0 && _fillInvalids)
            {
                for (int i = 0; i < i_inputs.Length; ++i)
                    if (i_inputs[i] == Constants.InvalidValue)
                        return false;
            }

            for (int i = 0; i < i_inputs.Length; ++i)
            {
                if (i_inputs[i] != Constants.InvalidValue)
                {
                    Inputs[i].Enqueue(i_inputs[i]);
                }
                else
                {
                    if (!_fillInvalids)
                        Inputs[i].Enqueue(double.NaN);
                    else    //copy last input value
                        Inputs[i].Enqueue(Inputs[i][Inputs[i].Count - 1]);
                }
            }
            return Inputs[0].IsFull;
        }

        public void SaveState()
        {
            // Deep copies here and again on restore keep the snapshot independent of later changes
            // to UserData, so it can be restored repeatedly.
            _savedUserData = (UserData != null) ? (IDeepCloneable)UserData.DeepClone() : null;
            foreach(var inputState in Inputs)
                inputState.SaveState();
        }

        public void RestoreState()
        {
            UserData = (_savedUserData != null) ? (IDeepCloneable)_savedUserData.DeepClone() : null;
            foreach (var inputState in Inputs)
                inputState.RestoreState();
        }

        public void ResetState()
        {
            UserData = null;
            _savedUserData = null;
            foreach (var inputState in Inputs)
                inputState.ClearQueue();
        }
    }
}
