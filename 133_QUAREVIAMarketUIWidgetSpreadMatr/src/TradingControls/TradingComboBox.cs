/*
 * Base for check-box drop-downs in the trading controls, holding a shared tooltip. Callers can
 * bracket batch changes with SuspendCheckEvent and ResumeCheckEvent: item-check events are dropped
 * in between, and the box text is rebuilt once on resume.
 */
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.CheckedComboBox;
using QUAREVIA.Framework.UI.Controls.ComboBox;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls
{
    internal abstract class TradingComboBox : CheckedDropDownList
    {
        protected const int DROPDOWN_BUTTON_WIDTH = 35;

        protected const string NONE = "None";

        private bool _isCheckEventSuspended;

        private ToolTip _toolTip;

        public ToolTip ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
            }
        }

        public TradingComboBox(ToolTip toolTip)
        {
            _toolTip = toolTip;
        }

        public void SuspendCheckEvent()
        {
            _isCheckEventSuspended = true;
        }

        /// <summary>
        /// Refreshes the displayed text once, since checks made while suspended raised no events.
        /// </summary>
        public void ResumeCheckEvent()
        {
            _isCheckEventSuspended = false;
            base.BoxText = BuildBoxText();
        }

        protected override BaseComboBoxStylePolicy CreateDefaultStylePolicy()
        {
            return new DefaultDropDownListStylePolicy(this);
        }

        /// <summary>
        /// Enables the item for a moment so the new state can be assigned even to a disabled item,
        /// then restores its enabled flag.
        /// </summary>
        protected static void SetCheckedStateForcedly(CheckedDropDownListItem item, CheckState state)
        {
            if (item.Checked != state)
            {
                bool enabled = item.Enabled;
                item.Enabled = true;
                item.Checked = state;
                item.Enabled = enabled;
            }
        }

        protected override void fireItemCheck(CheckedDropDownListItem item)
        {
            if (!_isCheckEventSuspended)
            {
                base.fireItemCheck(item);
            }
        }
    }
}
