/*
 * Gives each element of the container exactly the container's extents, so all children overlap,
 * and then signals that layout is complete. With no container set, nothing is laid out and no
 * completion is signalled.
 */
namespace QUAREVIA.Framework.UI.Charting.Layout
{
	public class SimpleLayout : LayoutEngine
	{
		private ChartElement _container;

		public ChartElement Container
		{
			get
			{
				return this._container;
			}
			set
			{
				this._container = value;
			}
		}

		public SimpleLayout(ChartElement container)
		{
			this._container = container;
		}

		public SimpleLayout()
		{
		}

		public override void DoLayout()
		{
			if (this.Container != null)
			{
				foreach (ChartElement current in this.Container.Elements)
				{
					current.Extents = this.Container.Extents;
				}
				this.OnLayoutComplete();
			}
		}
	}
}
