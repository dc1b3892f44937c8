using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents
{
    /// <summary>
    /// Creates a container to draw many <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Component.IVisualComponent"/> in order
    /// they were added to the container.
    /// </summary>
    internal sealed class VisualComponentContainer : IVisualComponent
    {
        /// <summary>
        /// Components are drawn in the order they were added, so a later one paints over an earlier
        /// one.
        /// </summary>
        private IList<IVisualComponent> _components;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Component.VisualComponentContainer"/>.
        /// </summary>
        public VisualComponentContainer()
        {
            _components = new List<IVisualComponent>();
        }

        /// <summary>
        /// Adds the specified <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Component.IVisualComponent"/> to the container in order they were added.
        /// </summary>
        /// <param name="component">The component to add.</param>
        public void Add(IVisualComponent component)
        {
            // Nulls and duplicates are not checked. A duplicate is drawn twice, and Remove takes
            // out only its first copy.
            _components.Add(component);
        }

        /// <summary>
        /// Removes the specified <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Component.IVisualComponent"/> to the container.
        /// </summary>
        /// <param name="component">The component to remove.</param>
        public void Remove(IVisualComponent component)
        {
            _components.Remove(component);
        }

        /// <summary>
        /// Renders the visual component.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw it.</param>
        public void Draw(Graphics g)
        {
            Guard.ArgumentNotNull(g, nameof(g));

            foreach (var component in _components)
            {
                // Hidden components are skipped, but they stay in the list in the same position.
                if (!component.Visible)
                {
                    continue;
                }

                component.Draw(g);
            }
        }

        public bool Visible => true;
    }
}
