/*
 * Shows a drop-down of checkable items for choosing which legs to work, and keeps its all-legs,
 * most-liquid and least-liquid items in step with a WorkingLegs flag value. Setting the
 * WorkingLegs property writes the flags onto the check boxes while check events are suspended.
 * User checks go through OnItemCheck, which ties the all-legs item to the two liquidity items
 * before the base class handles the change. The box text and tooltip are built from the current
 * checks. The stored value is recomputed from the checks only when ChangesAccepted is raised.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.CheckedComboBox;
using QUAREVIA.Framework.UI.Controls.ComboBox;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls {

   sealed class WorkingLegComboBox : TradingComboBox {
      private const string SELECT_LEGS_TO_WORK = "Select leg(s) to work:";
      /// <summary>
      /// The widest text the box shows; it sizes the control and is also the text for the
      /// most-and-least choice.
      /// </summary>
      private const string WORKINGLEG_CONTROL_MAX_TEXT = "Most,Least";

      private readonly CheckedDropDownListItem _allLegsItem;
      private readonly CheckedDropDownListItem _mostLiquidItem;
      private readonly CheckedDropDownListItem _leastLiquidItem;

      private bool _isTableViewType = true;

      public WorkingLegs _workingLegs;

      public WorkingLegComboBox(ToolTip toolTip) : base(toolTip) {
         using (var g = this.CreateGraphics()) {
            // The width fits the widest shown text plus 35 pixels of extra room.
            this.Width = Convert.ToInt32(g.MeasureString(WORKINGLEG_CONTROL_MAX_TEXT, this.Font).Width) + 35;
         }

         this.ChangesAccepted += workingLegComboBox_ChangesAccepted;

         Items.Clear();

         // A static header item that comes first and maps to no flag.
         var comboItem = new CheckedDropDownListItem(this, SELECT_LEGS_TO_WORK) {
            IsStatic = true
         };

         Items.Add(comboItem);

         _allLegsItem = new CheckedDropDownListItem(this, "All Legs") { Separator = SeparatorPosition.Right };
         Items.Add(_allLegsItem);

         _mostLiquidItem = new CheckedDropDownListItem(this, "Most liquid");
         Items.Add(_mostLiquidItem);

         _leastLiquidItem = new CheckedDropDownListItem(this, "Least liquid");
         Items.Add(_leastLiquidItem);

         // This runs after all items exist, because the setter writes their check states.
         this.WorkingLegs = WorkingLegs.LeastLiquid;
      }

      public bool IsTableViewType {
         get { return _isTableViewType; }
         set { _isTableViewType = value; }
      }

      public WorkingLegs WorkingLegs {
         get { return _workingLegs; }
         set {
            // An equal value returns early and leaves the check boxes as they are, even if the
            // user changed them without accepting.
            if (_workingLegs == value) {
               return;
            }

            // Suspending check events keeps the check changes below from triggering the coupling
            // logic in OnItemCheck.
            SuspendCheckEvent();

            _workingLegs = value;

            // Each item is checked only when all bits of its flag are set in the value.
            _allLegsItem.Checked = ((value & WorkingLegs.AllLegs) == WorkingLegs.AllLegs) ? CheckState.Checked : CheckState.Unchecked;
            _mostLiquidItem.Checked = ((value & WorkingLegs.MostLiquid) == WorkingLegs.MostLiquid) ? CheckState.Checked : CheckState.Unchecked;
            _leastLiquidItem.Checked = ((value & WorkingLegs.LeastLiquid) == WorkingLegs.LeastLiquid) ? CheckState.Checked : CheckState.Unchecked;

            ResumeCheckEvent();
         }
      }

      protected override string BuildBoxText() {
         // The text follows the current check states, not the stored value, so it shows changes
         // that are not yet accepted; any combination without its own case shows NONE.
         switch (calculateWorkingLeg()) {
            case WorkingLegs.AllLegs:
               ToolTip.SetToolTip(this, string.Format("{0} All", SELECT_LEGS_TO_WORK));

               return "All";

            case WorkingLegs.MostAndLeast:
               ToolTip.SetToolTip(this, string.Format("{0} Most and least liquid", SELECT_LEGS_TO_WORK));

               return WORKINGLEG_CONTROL_MAX_TEXT;

            case WorkingLegs.MostLiquid:
               ToolTip.SetToolTip(this, string.Format("{0} Most liquid", SELECT_LEGS_TO_WORK));

               return "Most";

            case WorkingLegs.LeastLiquid:
               ToolTip.SetToolTip(this, string.Format("{0} Least liquid", SELECT_LEGS_TO_WORK));

               return "Least";

            default:
               ToolTip.SetToolTip(this, string.Format("{0} None", SELECT_LEGS_TO_WORK));
               return NONE;
         }
      }

      protected override void OnItemCheck(CheckedDropDownListItem srcItem) {
         if (srcItem == null) {
            return;
         }

         SuspendCheckEvent();

         // Toggling All Legs copies its state to both liquidity items, so unchecking it clears
         // both.
         if (srcItem == _allLegsItem) {
            _mostLiquidItem.Checked = _allLegsItem.Checked;
            _leastLiquidItem.Checked = _allLegsItem.Checked;

         } else if (srcItem == _mostLiquidItem || srcItem == _leastLiquidItem) {
            // Unchecking either liquidity item clears All Legs; once both are checked, All Legs is
            // set only in table view.
            if (srcItem.Checked == CheckState.Unchecked) {
               _allLegsItem.Checked = CheckState.Unchecked;
            } else if (_mostLiquidItem.Checked == CheckState.Checked && _leastLiquidItem.Checked == CheckState.Checked && _isTableViewType) {
               _allLegsItem.Checked = CheckState.Checked;
            }
         }

         // The base handling runs while check events are still suspended.
         base.OnItemCheck(srcItem);

         ResumeCheckEvent();
      }

      /// <summary>
      /// Builds the flag value by OR-ing in the flag of each checked item; with nothing checked it
      /// stays None.
      /// </summary>
      private WorkingLegs calculateWorkingLeg() {
         var result = WorkingLegs.None;

         if (_allLegsItem.Checked == CheckState.Checked) {
            result |= WorkingLegs.AllLegs;
         }
         if (_mostLiquidItem.Checked == CheckState.Checked) {
            result |= WorkingLegs.MostLiquid;
         }

         if (_leastLiquidItem.Checked == CheckState.Checked) {
            result |= WorkingLegs.LeastLiquid;
         }

         return result;
      }

      private void workingLegComboBox_ChangesAccepted(object sender, CollectionChangeEventArgs e) {
         // Writes the field directly, so the setter does not rewrite the check boxes.
         _workingLegs = calculateWorkingLeg();
      }
   }

}
