/*
 * Base for elements that react to clicks. Mouse input moves a visual ElementState among Normal,
 * Hovered, Pressed and Toggle, and every change of that state redraws the element. A left press
 * inside the extents captures the mouse through an IInteractionProvider service. The matching
 * release inside the extents, while Pressed or Toggle, calls OnClick. With toggling enabled,
 * clicks alternate the state between Toggle and Hovered.
 */
#region Using Directives

using System;
using QUAREVIA.Framework.UI.Charting.Services;
using System.Drawing;
using QUAREVIA.Framework.UI.Rendering;
using System.Windows.Forms;

#endregion

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Defines base class for user-defined charting elements that are triggered on click events.
    /// </summary>
    public abstract class ClickableChartElement : ChartElement, IInteractionListener
    {
        public ClickableChartElement(ZOrderLevel eventsLevel, bool toggle)
        {
            _eventsLevel = eventsLevel;
            _toggle = toggle;
        }

        public ClickableChartElement(ZOrderLevel eventsLevel) : this(eventsLevel, false) { }

        public ElementState ElementState
        {
            get
            {
                return _state;
            }
            set
            {
                // Only a real change triggers RedrawAll.
                if (_state != value)
                {
                    _state = value;
                    RedrawAll();
                }
            }
        }

        protected ZOrderLevel EventsLevel
        {
            get { return _eventsLevel; }
        }

        protected virtual bool ExtentsContains(Point point)
        {
            return Extents.Contains(point);
        }

        /// <summary>
        /// Input is accepted only at the z-order level given to the constructor.
        /// </summary>
        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return level == _eventsLevel;
        }

        /// <summary>
        /// MouseMove event handler.
        /// </summary>
        protected override void OnPostMouseMove(object sender, UserInputEventArgs e)
        {
            base.OnPostMouseMove(sender, e);

            UserInputEventArgs<MouseEventArgs> args = (UserInputEventArgs<MouseEventArgs>)e;
            // Only Normal becomes Hovered, so Pressed, Toggle and Disabled keep their look. Moving
            // outside the extents is handled as a leave, which resets Hovered or Pressed to Normal
            // and releases the capture.
            if (ExtentsContains(args.OriginalArgs.Location))
            {
                if (ElementState == ElementState.Normal)
                {
                    ElementState = ElementState.Hovered;
                }
            }
            else
            {
                OnPostMouseLeave(sender, e);
            }
        }

        /// <summary>
        /// MouseLeave event handler.
        /// </summary>
        protected override void OnPostMouseLeave(object sender, UserInputEventArgs e)
        {
            base.OnPostMouseLeave(sender, e);
            handleMouseLeave();
        }

        protected override void OnMouseDown(object sender, UserInputEventArgs e)
        {
            base.OnMouseDown(sender, e);

            MouseEventArgs args = (MouseEventArgs)(e.OriginalArgs);

            // The capture is taken even for Disabled or Toggle elements, but _hasCapture is set
            // only when a provider exists. Without a provider, OnMouseUp never clicks.
            if (ExtentsContains(args.Location) && (args.Button == MouseButtons.Left))
            {
                // manage capture
                IInteractionProvider provider = GetService<IInteractionProvider>();
                if (provider != null)
                {
                    _hasCapture = true;
                    provider.Capture(this);
                }

                if ((ElementState != ElementState.Disabled)
                    && (ElementState != ElementState.Toggle))
                {
                    ElementState = ElementState.Pressed;
                    e.HandledBy = this;
                }
            }
        }

        /// <summary>
        /// MouseUp event handler.
        /// </summary>
        protected override void OnMouseUp(object sender, UserInputEventArgs e)
        {
            base.OnMouseUp(sender, e);

            MouseEventArgs args = (MouseEventArgs)(e.OriginalArgs);

            // button clicked if left mouse key pressed and released over button area
            if (_hasCapture)
            {
                // A release outside the extents, or with another button, clicks nothing but still
                // releases the capture below.
                if (ExtentsContains(args.Location)
                    && (args.Button == MouseButtons.Left)
                    && ((ElementState == ElementState.Pressed) || (ElementState == ElementState.Toggle)))
                {
                    // Example with toggling on: Hovered → press → Pressed → release → Toggle, then
                    // press (stays Toggle) → release → Hovered. With toggling off, Pressed always
                    // returns to Hovered.
                    if ((ElementState == ElementState.Toggle) || (!_toggle && (ElementState == ElementState.Pressed)))
                    {
                        ElementState = ElementState.Hovered;
                    }
                    else if (_toggle)
                    {
                        ElementState = ElementState.Toggle;
                    }

                    e.HandledBy = this;
                    OnClick();
                }

                releaseCapture();
            }
        }

        public abstract void OnClick();

        /// <summary>
        /// The flag is cleared only when a provider is found. Without one, _hasCapture stays set.
        /// </summary>
        private void releaseCapture()
        {
            if (_hasCapture)
            {
                IInteractionProvider provider = GetService<IInteractionProvider>();

                if (provider != null)
                {
                    _hasCapture = false;
                    provider.ReleaseCapture();
                }
            }
        }

        private void handleMouseLeave()
        {
            if ((ElementState == ElementState.Hovered)
                || (ElementState == ElementState.Pressed))
            {
                ElementState = ElementState.Normal;
            }

            releaseCapture();
        }

        /// <summary>
        /// The flag is cleared first, so handleMouseLeave does not call ReleaseCapture on a capture
        /// the provider has already dropped.
        /// </summary>
        void IInteractionListener.OnCaptureChanged(EventArgs e)
        {
            _hasCapture = false;
            handleMouseLeave();
        }

        bool IInteractionListener.OnUserEvent(UserInputEventArgs e)
        {
            return ProcessUserEvent(this, e);
        }

        private readonly ZOrderLevel _eventsLevel;
        private readonly bool _toggle;
        private bool _hasCapture;
        private ElementState _state;
    }
}
