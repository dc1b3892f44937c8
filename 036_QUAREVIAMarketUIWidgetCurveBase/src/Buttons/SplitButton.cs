/*
 * A toggle button that fronts a list of child toggle buttons and shows the current child's label
 * and state. A left click left of ArrowPoint.X toggles the current child. A left click right of it
 * opens a context menu with one entry per child; choosing an entry makes that child current and
 * clicks it. AddButton appends a child and makes it current. _menuShown keeps the arrow
 * highlighted from the moment the menu opens until its Closed handler runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Rendering;
using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
	/// <summary>
	/// Represents split button like in outright, and spread mode buttons.
	/// </summary>
	public class SplitButton : ToggleButton
	{
		/// <summary>
		/// Children in insertion order; the arrow menu lists them in this order.
		/// </summary>
		private readonly List<ToggleButton> _buttons = new List<ToggleButton>();
		/// <summary>
		/// Null until the first AddButton call; while null, Label is empty and OnClick does
		/// nothing.
		/// </summary>
		private ToggleButton _currentButton;
		private ElementState _arrowState;
		private PointD _arrowPoint;
		private bool _menuShown;

		/// <summary>
		/// Makes current the first button only visible.
		/// </summary>
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				// This button takes the value and every other element of Parent gets its opposite,
				// so showing this one hides its siblings; Parent must not be null.
				foreach (ChartElement buttonCand in Parent.Elements)
				{
					if (buttonCand == this)
					{
						base.Visible = value;
						if (value && CurrentButton != null)
						{
							// The face copies the current child's state; with no child it stays
							// Hidden even when made visible.
							ElementState = CurrentButton.ElementState;
						}
						else
						{
							ElementState = ElementState.Hidden;
						}
					}
					else
					{
						buttonCand.Visible = !value;
					}
				}
			}
		}

		/// <summary>
		/// Label from current button.
		/// </summary>
		public override string Label
		{
			get { return _currentButton == null ? string.Empty : _currentButton.Label; }
			// Assignments are ignored; the label always comes from the current child.
			set { }
		}

		/// <summary>
		/// State of 'split' arrow portion of the button.
		/// </summary>
		public ElementState ArrowState
		{
			get { return _arrowState; }
			set 
			{
				_arrowState = value;
				RedrawAll();
			}
		}

		/// <summary>
		/// Arrow sub button, where x is the coordinate of split.
		/// </summary>
		public PointD ArrowPoint
		{
			get { return _arrowPoint; }
			set { _arrowPoint = value; }
		}

		/// <summary>
		/// Current button.
		/// </summary>
		public ToggleButton CurrentButton
		{
			get { return _currentButton; }
		}

		#region mouse events

		/// <summary>
		/// Handles the 'post' mouse move event.
		/// </summary>
		protected override void OnPostMouseMove(object sender, UserInputEventArgs e)
		{
			// Assumes mouse arguments; any other argument type makes this cast throw.
			UserInputEventArgs<MouseEventArgs> mouseArgs = (UserInputEventArgs<MouseEventArgs>)e;
			if (ExtentsContains(mouseArgs.OriginalArgs.Location))
			{
				if (mouseArgs.OriginalArgs.Location.X > ArrowPoint.X)
				{
					// Only Plain is raised to hot, so a pressed MouseDownHot arrow is not
					// downgraded by movement.
					if (ArrowState == ElementState.Plain)
						ArrowState = ElementState.MouseOverHot;
				}
				else
				{
					// While the menu is open, the arrow keeps its highlight even when the pointer
					// moves to the left part.
					if (!_menuShown)
						ArrowState = ElementState.Plain;
				}
			}
			base.OnPostMouseMove(sender, e);
		}

		/// <summary>
		/// Handles the 'post' mouse leave event.
		/// </summary>
		protected override void OnPostMouseLeave(object sender, UserInputEventArgs e)
		{
			base.OnPostMouseLeave(sender, e);
			if (ArrowState == ElementState.MouseOverHot
				|| ArrowState == ElementState.MouseDownHot)
			{
				if (!_menuShown)
					ArrowState = ElementState.Plain;
			}
		}

		protected override void OnMouseDown(object sender, UserInputEventArgs e)
		{
			MouseEventArgs mouseArgs = (MouseEventArgs)e.OriginalArgs;
			if (ExtentsContains(mouseArgs.Location))
			{
				// A left press on the arrow is marked handled and returns before base, so the
				// toggle part does not react.
				if (mouseArgs.Location.X > ArrowPoint.X 
					&& mouseArgs.Button == MouseButtons.Left)
				{
					ArrowState = ElementState.MouseDownHot;
					e.HandledBy = this;
					return;
				}
			}
			base.OnMouseDown(sender, e);
		}

		protected override void OnMouseUp(object sender, UserInputEventArgs e)
		{
			MouseEventArgs mouseArgs = (MouseEventArgs)e.OriginalArgs;
			if (ExtentsContains(mouseArgs.Location))
			{
				if (mouseArgs.Location.X > ArrowPoint.X
					&& mouseArgs.Button == MouseButtons.Left)
				{
					// A left release on the arrow opens the menu instead of running the base click
					// handling.
					e.HandledBy = this;
					OnArrowClick();
					return;
				}
			}
			base.OnMouseUp(sender, e);
		}

		#endregion

		internal override ToggleButtonFlatPainter GetPainter(AppearanceStyle appearance)
		{
			switch (appearance)
			{
				case AppearanceStyle.Gradient:
					return new SplitButtonGradientPainter(this, new ToggleButtonGradientPainter());
				case AppearanceStyle.DoubleGradient:
					return new SplitButtonDoubleGradientPainter(this, new ToggleButtonDoubleGradientPainter());
				default:
					return new SplitButtonFlatPainter(this);
			}
		}

		#region button list

		/// <summary>
		/// Adds button as child.
		/// </summary>
		public void AddButton(ToggleButton button)
		{
			_buttons.Add(button);
			_currentButton = button;
			// The handler compares the sender with the button that is current when the event
			// fires, so label changes on other children cause no redraw.
			_currentButton.LabelChanged += delegate(object sender, EventArgs e)
				{
					if (sender == _currentButton)
						RedrawAll();
				};
		}

		#endregion

		#region events

		public override void OnClick()
		{
			if (_currentButton != null)
			{
				// Selected becomes Plain and any other state, such as MouseOverHot, becomes
				// Selected. The child's OnClick runs afterwards.
				if (_currentButton.ElementState == ElementState.Selected)
					_currentButton.ElementState = ElementState.Plain;
				else
					_currentButton.ElementState = ElementState.Selected;
				_currentButton.OnClick();
				// The state is read after the child's OnClick, so any change the child makes shows
				// on this button.
				ElementState = _currentButton.ElementState;
				RedrawAll();
			}
		}

		public virtual void OnArrowClick()
		{
			if (_buttons.Count > 0)
			{
				ToolStripMenuItem[] items = new ToolStripMenuItem[_buttons.Count];
				for (int i = 0; i < _buttons.Count; i++)
				{
					ToggleButton button = _buttons[i];
					items[i] = new ToolStripMenuItem(button.Label);
					items[i].Checked = (button.ElementState == ElementState.Selected);
					// Each item captures its own loop-local button. _arrowState is set without the
					// property because OnClick redraws anyway.
					items[i].Click += delegate
					{
						_arrowState = ElementState.Plain;
						_currentButton = button;
						OnClick();
					};
				}
				// Set before ArrowState so the redraw and the mouse handlers already see the menu
				// as open.
				_menuShown = true;
				ArrowState = ElementState.MouseDownHot;
				ContextMenuStrip menu = new ContextMenuStrip();
				menu.Closed += delegate
				{
					_menuShown = false;
					ArrowState = ElementState.Plain;
				};
				menu.Items.AddRange(items);
				IWidgetServices services = GetService<IWidgetServices>();
				if (services != null)
					menu.Show(services.PointToScreen(new Point(Extents.Left, Extents.Bottom - 1)));
			}
		}

		#endregion
	}
}
