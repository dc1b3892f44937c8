// Stands in for the DevExpress library: a text editor with buttons at its sides.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A text editor with buttons. A left mouse press on a button shows it pressed; releasing it
    /// over the same button presses it, which raises the settings' ButtonClick. A button pressed
    /// already during the mouse press is not pressed again on release.
    /// </summary>
    public class ButtonEdit : TextEdit
    {
        private bool _pressRaised;

        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.ButtonEdit;

        /// <summary>The editor's settings.</summary>
        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        /// <summary>The editor's layout.</summary>
        protected internal new ButtonEditViewInfo ViewInfo => (ButtonEditViewInfo)base.ViewInfo;

        /// <summary>Whether buttons can be pressed now.</summary>
        protected virtual bool AllowButtonPress => Enabled;

        /// <summary>Presses a button: raises the settings' ButtonClick.</summary>
        protected virtual void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            _pressRaised = true;
            if (buttonInfo?.Button == null)
                return;
            Properties.RaiseButtonClick(this, new ButtonPressedEventArgs(buttonInfo.Button));
        }

        /// <summary>Lays out again and repaints, after a button changed state.</summary>
        protected void RefreshVisualLayout()
        {
            UpdateViewInfo();
            Invalidate();
        }

        /// <summary>Lays out again, so that the button states follow the editor.</summary>
        protected void UpdateViewInfoState()
        {
            UpdateViewInfo();
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            UpdateViewInfoState();
            EditHitInfo info = ViewInfo.CalcHitInfo(e.Location);
            if (info.HitTest != EditHitTest.Button || !AllowButtonPress || !ViewInfo.CanPress(info))
                return;
            _pressRaised = false;
            ViewInfo.PressedInfo = info;
            Capture = true;
            RefreshVisualLayout();
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            EditHitInfo pressed = ViewInfo.PressedInfo;
            if (pressed == null)
                return;
            ViewInfo.PressedInfo = null;
            Capture = false;
            var pressedButton = pressed.HitObject as EditorButtonObjectInfoArgs;
            var releasedButton = ViewInfo.CalcHitInfo(e.Location).HitObject as EditorButtonObjectInfoArgs;
            bool raised = _pressRaised;
            _pressRaised = false;
            RefreshVisualLayout();
            if (!raised && pressedButton != null && releasedButton != null && pressedButton.Button == releasedButton.Button)
                OnPressButton(releasedButton);
            _pressRaised = false;
        }
    }
}
