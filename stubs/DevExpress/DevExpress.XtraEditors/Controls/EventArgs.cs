// Stands in for the DevExpress library: event data of the editors.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>An editor button was pressed.</summary>
    public class ButtonPressedEventArgs : EventArgs
    {
        /// <summary>Creates the data for a button.</summary>
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        /// <summary>The pressed button.</summary>
        public EditorButton Button { get; }
    }

    /// <summary>Handles a button press.</summary>
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    /// <summary>A spin editor is asked to step its value.</summary>
    public class SpinEventArgs : HandledEventArgs
    {
        /// <summary>Creates the data of a step up or down.</summary>
        public SpinEventArgs(bool isSpinUp)
        {
            IsSpinUp = isSpinUp;
        }

        /// <summary>Whether the value steps up.</summary>
        public bool IsSpinUp { get; }
    }

    /// <summary>Handles a spin.</summary>
    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    /// <summary>An item of a checked list is about to change its check state.</summary>
    public class ItemCheckEventArgs : EventArgs
    {
        /// <summary>Creates the data for an item.</summary>
        public ItemCheckEventArgs(int index, CheckState state)
        {
            Index = index;
            State = state;
        }

        /// <summary>The item's index.</summary>
        public int Index { get; }

        /// <summary>The new check state.</summary>
        public CheckState State { get; }
    }

    /// <summary>Handles an item check.</summary>
    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    /// <summary>An editor holds a value it could not accept.</summary>
    public class InvalidValueExceptionEventArgs : EventArgs
    {
        /// <summary>Creates the data for an error text and value.</summary>
        public InvalidValueExceptionEventArgs(string errorText, object value)
        {
            ErrorText = errorText;
            Value = value;
        }

        /// <summary>The error message.</summary>
        public string ErrorText { get; set; }

        /// <summary>The value refused.</summary>
        public object Value { get; }

        /// <summary>Whether the error is shown.</summary>
        public ExceptionMode ExceptionMode { get; set; }
    }

    /// <summary>Handles an invalid value.</summary>
    public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);

    /// <summary>A popup closed.</summary>
    public class ClosedEventArgs : EventArgs
    {
        /// <summary>Creates the data for a way of closing.</summary>
        public ClosedEventArgs(PopupCloseMode closeMode)
        {
            CloseMode = closeMode;
        }

        /// <summary>How the popup closed.</summary>
        public PopupCloseMode CloseMode { get; }
    }

    /// <summary>Handles a popup closing.</summary>
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    /// <summary>An in-place editor's value is about to be accepted.</summary>
    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        /// <summary>Creates the data for a value.</summary>
        public BaseContainerValidateEditorEventArgs(object value)
        {
            Value = value;
        }

        /// <summary>The value; a handler may replace it.</summary>
        public object Value { get; set; }

        /// <summary>Whether the value is accepted.</summary>
        public bool Valid { get; set; } = true;

        /// <summary>The error shown when the value is refused.</summary>
        public string ErrorText { get; set; }
    }

    /// <summary>Handles the validation of an in-place editor.</summary>
    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}
