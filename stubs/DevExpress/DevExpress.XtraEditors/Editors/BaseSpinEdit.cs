// Stands in for the DevExpress library: a numeric text editor with up and down arrows.
using System;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A spin editor. The arrows, the Up and Down keys and the mouse wheel raise the settings'
    /// Spin; when no handler handles it, a numeric text steps by one.
    /// </summary>
    public class BaseSpinEdit : ButtonEdit
    {
        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.BaseSpinEdit;

        /// <summary>The editor's settings.</summary>
        public new RepositoryItemBaseSpinEdit Properties => (RepositoryItemBaseSpinEdit)base.Properties;

        /// <summary>Steps the value up or down.</summary>
        internal void DoSpin(bool isUp)
        {
            if (RaiseSpin(isUp) || Properties.ReadOnly)
                return;
            decimal value;
            string text = Text;
            if (string.IsNullOrEmpty(text))
                value = 0;
            else if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                return;
            value += isUp ? 1 : -1;
            Text = value.ToString(CultureInfo.CurrentCulture);
            SelectionStart = Text.Length;
        }

        /// <inheritdoc />
        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            if (buttonInfo?.Button == BaseSpinEditViewInfo.UpButton || buttonInfo?.Button == BaseSpinEditViewInfo.DownButton)
            {
                base.OnPressButton(null);
                DoSpin(buttonInfo.Button == BaseSpinEditViewInfo.UpButton);
                return;
            }
            base.OnPressButton(buttonInfo);
        }

        /// <inheritdoc />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || e.Modifiers != Keys.None || (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down))
                return;
            DoSpin(e.KeyCode == Keys.Up);
            e.Handled = true;
        }

        /// <inheritdoc />
        internal override void OnWheelSpin(bool isUp)
        {
            DoSpin(isUp);
        }
    }
}
