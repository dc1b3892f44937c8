using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
  /// Defines elements promote direction enumeration.
  /// </summary>
  public enum PromoteDirection
  {
  	/// <summary>Top element.</summary>
  	Top,
  	/// <summary>Bottom element.</summary>
		Bottom,
		/// <summary>Up element.</summary>
		Up,
		/// <summary>Down element.</summary>
		Down
  }

	/// <summary>
	/// Defines ZOrderManager interface.
	/// </summary>
	public interface IZOrderManager
	{
		/// <summary>Occurs before a user event is processed by a element.</summary>
		event EventHandler<UserInputEventArgs> BeforeUserEvent;

		/// <summary>Occurs after a user event is processed by a element.</summary>
		event EventHandler<UserInputEventArgs> AfterUserEvent;

		/// <summary>A collection of ElementsZOrder elements.</summary>
		IEnumerable<ChartElement> GetElements(ChartElement parent);

		/// <summary>A collection of ElementsZOrder elements.</summary>
		IEnumerable<ChartElement> Elements { get; }

		/// <summary>Promotes element in the specified<see cref="PromoteDirection">direction</see>.</summary>
    /// <param name="element">An element to be promoted.</param>
    /// <param name="direction">A direction to promote element in.</param>
		void Promote(ChartElement element, PromoteDirection direction);

		/// <summary>Activates the specified chart element.</summary>
    /// <param name="element">An element to be activated.</param>
		void Activate(ChartElement element);

		/// <summary>Run through all the elements and calls ChartElement.IsActive() method of each element.</summary>
		/// <param name="element">An element to be down in order.</param>
		/// <returns>The truth value of the element ChartElement.IsActive() method.</returns>
		bool IsActive(ChartElement element);

		/// <summary>Implements IUserEventHandler interface.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">A UserInputEventArgs that contains the event data.</param>
		/// <returns>Returns true in event was handled otherwise returns false.</returns>
		bool ProcessUserEvent(Object sender, UserInputEventArgs args);

		/// <summary>Occurs when an mouse event happens inside the chart region.</summary>
		void Represent();

		/// <summary>Occurs when an element is added to ElementsZOrder collection.</summary>
		event EventHandler<ChartElementEventArgs> ElementAdded;

		/// <summary>Occurs when an element is removed from ElementsZOrder collection.</summary>
		event EventHandler<ChartElementEventArgs> ElementRemoved;

		/// <summary>Occurs when an elements order changed.</summary>
		event EventHandler<EventArgs> ElementOrderChanged;
	}
}
