// Stands in for the DevExpress grid: the appearances of the parts of a layout view.
using System;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>The appearances of a layout view: cards, their captions, field values and the selection frame.</summary>
    public class LayoutViewAppearances
    {
        /// <summary>Creates the appearances.</summary>
        public LayoutViewAppearances()
        {
            foreach (AppearanceObject appearance in new[] { Card, CardCaption, FocusedCardCaption, SelectedCardCaption, FieldValue, FieldEditingValue, SelectionFrame })
                appearance.Changed += (sender, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised when an appearance changes.</summary>
        internal event EventHandler Changed;

        /// <summary>Cards: background and border.</summary>
        public AppearanceObject Card { get; } = new AppearanceObject();

        /// <summary>Card captions.</summary>
        public AppearanceObject CardCaption { get; } = new AppearanceObject();

        /// <summary>The focused card's caption.</summary>
        public AppearanceObject FocusedCardCaption { get; } = new AppearanceObject();

        /// <summary>Selected cards' captions.</summary>
        public AppearanceObject SelectedCardCaption { get; } = new AppearanceObject();

        /// <summary>Field values.</summary>
        public AppearanceObject FieldValue { get; } = new AppearanceObject();

        /// <summary>The field value being edited.</summary>
        public AppearanceObject FieldEditingValue { get; } = new AppearanceObject();

        /// <summary>The frame around the focused card.</summary>
        public AppearanceObject SelectionFrame { get; } = new AppearanceObject();
    }
}
