/*
 * Abstract base for a tooltip rule: a subclass decides through ShowToolTip whether a tip applies
 * at a point, and the base holds the shared state. Priority is fixed at construction. Active
 * raises ActiveChanged only on a real change. Text and caption start empty and reject null, so
 * neither is ever null.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Annotations
{
	public abstract class ToolTipRule
	{
		private bool _active;
		private readonly int _priority;
		private string _toolTipText;
		private string _toolTipCaption;

        public abstract bool ShowToolTip(Point location);

		/// <summary>
		/// Occurs when property value is changed
		/// </summary>
		public event EventHandler ActiveChanged;

		public bool Active
		{
			[DebuggerStepThrough]
			get 
			{
				return _active;
			}
			[DebuggerStepThrough]
			set 
			{
				// Assigning the current value again is ignored, so no event fires.
				if (_active != value) 
				{
					_active = value;
                    EventsHelper.SafeInvoke(ActiveChanged, this, EventArgs.Empty);
				}
			}
		}

		public int Priority
		{
			[DebuggerStepThrough]
			get { return _priority; }
		}

		public virtual string ToolTipText
		{
			[DebuggerStepThrough]
			get { return _toolTipText; }
			[DebuggerStepThrough]
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
				_toolTipText = value;
			}
	    }
		public virtual string ToolTipCaption
        {
            [DebuggerStepThrough]
			get { return _toolTipCaption; }
			[DebuggerStepThrough]
            set
            {
                QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
                _toolTipCaption = value;
            }
        }

		public ToolTipRule(int priority, bool active)
		{
			_priority = priority;
			_active = active;
            _toolTipText = string.Empty;
            _toolTipCaption = string.Empty;
		}

		/// <summary>
		/// Rules built with only a priority start active.
		/// </summary>
		public ToolTipRule(int priority)
			: this(priority, true)
		{}
	}
}
