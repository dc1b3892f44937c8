/*
 * A drop-down that lists order fill effects. The choices depend on three settings: position
 * tracking type, open/close type and whether Automatic is offered. Each setter stores its value
 * and rebuilds the list through updateComboBox only when the value actually changes. The rebuild
 * keeps the user's current choice where it still makes sense, and otherwise picks a default. Until
 * the open/close type leaves None, the control stays hidden.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls
{
    internal sealed class OrderFillEffectComboBox : DropDownList
    {
        private readonly IOrderGraphics _orderGraphics;

        private readonly IOrdPosTrkUtility _ordPosTrkUtility;

        private bool _showAutomaticOrderFillEffect;

        private PositionTrackingType _positionTrackingType;

        private OpenCloseType _openCloseType;

        /// <summary>
        /// The open/close type keeps its default None here, so the initial rebuild produces a
        /// hidden control.
        /// </summary>
        public OrderFillEffectComboBox(IOrderGraphics orderGraphics, IOrdPosTrkUtility ordPosTrkUtility)
        {
            _orderGraphics = orderGraphics;
            _ordPosTrkUtility = ordPosTrkUtility;
            _showAutomaticOrderFillEffect = false;
            _positionTrackingType = PositionTrackingType.PositionLess;
            updateComboBox();
        }

        /// <summary>
        /// The Tag of each item holds its OrderFillEffect, and Undefined is returned when nothing
        /// is selected.
        /// </summary>
        public OrderFillEffect GetSelectedOrderFillEffect()
        {
            if (SelectedIndex < 0)
            {
                return OrderFillEffect.Undefined;
            }
            return (OrderFillEffect)((ComboBoxItem)base.SelectedItem).Tag;
        }

        /// <summary>
        /// If no item carries the requested value, the first item is selected, so an unknown value
        /// never leaves the selection empty while items exist.
        /// </summary>
        public void SetSelectedOrderFillEffect(OrderFillEffect orderFillEffect)
        {
            if (base.Items.Count == 0)
            {
                return;
            }
            ComboBoxItem comboBoxItem = null;
            foreach (ComboBoxItem item in base.Items)
            {
                if ((OrderFillEffect)item.Tag == orderFillEffect)
                {
                    comboBoxItem = item;
                    break;
                }
            }
            base.SelectedItem = comboBoxItem ?? base.Items[0];
        }

        /// <summary>
        /// When moving to a tracked mode while the open/close type is None, the type becomes Open
        /// so that the control turns visible.
        /// </summary>
        public void SetPositionTrackingType(PositionTrackingType positionTrackingType)
        {
            if (_positionTrackingType != positionTrackingType)
            {
                _positionTrackingType = positionTrackingType;
                if (_openCloseType == OpenCloseType.None && positionTrackingType != PositionTrackingType.PositionLess)
                {
                    _openCloseType = OpenCloseType.Open;
                }
                updateComboBox();
            }
        }

        public void SetOpenCloseType(OpenCloseType openCloseType)
        {
            if (_openCloseType != openCloseType)
            {
                _openCloseType = openCloseType;
                updateComboBox();
            }
        }

        public void ShowAutomaticOrderFillEffect(bool showAutomaticOrderFillEffect)
        {
            if (_showAutomaticOrderFillEffect != showAutomaticOrderFillEffect)
            {
                _showAutomaticOrderFillEffect = showAutomaticOrderFillEffect;
                updateComboBox();
            }
        }

        /// <summary>
        /// Rebuilds the items and restores a selection. The default is Automatic when it is shown
        /// and the order is not Close, and Undefined otherwise.
        /// </summary>
        private void updateComboBox()
        {
            OrderFillEffect orderFillEffect = (_showAutomaticOrderFillEffect ? OrderFillEffect.Automatic : OrderFillEffect.Undefined);
            if (_openCloseType == OpenCloseType.Close)
            {
                orderFillEffect = OrderFillEffect.Undefined;
            }
            // Read the current choice before Items.Clear discards it.
            OrderFillEffect orderFillEffect2 = ((SelectedIndex >= 0) ? GetSelectedOrderFillEffect() : orderFillEffect);
            base.Items.Clear();
            base.Visible = _openCloseType != OpenCloseType.None;
            // A null utility or a null result leaves the list empty.
            IEnumerable<OrderFillEffect> availableValues = _ordPosTrkUtility?.GetAvailableOrderFillEffectValues(_positionTrackingType, _openCloseType, _showAutomaticOrderFillEffect);
            if (availableValues != null)
            {
                foreach (OrderFillEffect value in availableValues)
                {
                    base.Items.Add(new ComboBoxItem
                    {
                        Tag = value,
                        Text = _orderGraphics.GetOrderFillEffectName(value)
                    });
                }
            }
            // Drop a kept Automatic that is no longer offered, and a kept Undefined unless
            // closing. For example, if Automatic is shown and the order is Open, an Undefined
            // choice becomes Automatic.
            if ((orderFillEffect2 == OrderFillEffect.Automatic && !_showAutomaticOrderFillEffect) || (orderFillEffect2 == OrderFillEffect.Undefined && _openCloseType != OpenCloseType.Close))
            {
                orderFillEffect2 = orderFillEffect;
            }
            SetSelectedOrderFillEffect(orderFillEffect2);
        }
    }
}
