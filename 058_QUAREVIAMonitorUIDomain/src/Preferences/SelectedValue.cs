using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    /// <summary>
    /// The value a preferences selector shows: null while nothing is selected; setting a different
    /// value raises <see cref="ValueChanged"/>.
    /// </summary>
    public sealed class SelectedValue<T> where T : struct
    {
        private T? _value;

        public event EventHandler ValueChanged;

        public T? Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T?>.Default.Equals(_value, value))
                    return;
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
