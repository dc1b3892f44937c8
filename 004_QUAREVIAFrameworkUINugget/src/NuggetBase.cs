/*
 * Base nugget that ties itself to a container at construction and reuses one style per concrete
 * nugget type. The constructor asks the container for a style keyed by the runtime type; on a miss
 * it builds the subclass's default style and registers it, so later instances of that type find
 * and share it. The view is created lazily on first access. Repaint requests reach the container
 * only while the nugget is visible, and a new nugget starts hidden.
 */
using System;

namespace QUAREVIA.Framework.UI.Nugget
{
    public abstract class NuggetBase : INugget
    {
        private string _symbol = String.Empty;
        private INuggetContainer _container;
        private INuggetView _view;
        private INuggetStyle _style;
        private bool _visible;

        public NuggetBase(INuggetContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;
            _visible = false;
            // GetType() gives the concrete subclass, so two instances of the same subclass share
            // one style, while different subclasses do not.
            _style = _container.GetNuggetStyle(GetType());
            if (_style == null)
            {
                // GetDefaultStyle is called from this base constructor, before the derived
                // constructor body has run, so an override can rely only on field initializers.
                _style = GetDefaultStyle();
                _container.RegisterNuggetStyle(_style);
            }
        }

        /// <summary>
        /// The chained constructor runs first, so the style is already looked up or registered
        /// before the symbol is checked; an empty symbol still throws afterwards.
        /// </summary>
        public NuggetBase(String symbol, INuggetContainer container)
            : this(container)
        {
            if (String.IsNullOrEmpty(symbol))
            {
                throw new ArgumentException("symbol");
            }

            _symbol = symbol;
        }

        #region INugget Members

        public INuggetContainer Container
        {
            get { return _container; }
        }

        public INuggetView View
        {
            get
            {

                // The view is built once on first read and then reused by every later call.
                if (_view == null)
                {
                    _view = GetDefaultView();
                }

                return _view;
            }
        }

        public String Symbol
        {
            get { return _symbol; }
            protected set
            {
                _symbol = value;
            }
        }

        public INuggetStyle Style
        {
            get { return _style; }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }
        #endregion

        protected abstract INuggetView GetDefaultView();

        protected abstract INuggetStyle GetDefaultStyle();

        #region [Internal] Members
        /// <summary>
        /// Does nothing while Visible is false, which is the state every nugget starts in, so a
        /// caller must set Visible before changes reach the container.
        /// </summary>
        public void InvalidateContainer()
        {
            if (_visible)
            {
                _container.Invalidate(this);
            }
        }
        #endregion [Internal] Members
    }
}
