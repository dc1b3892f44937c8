/*
 * Small helpers for the spread matrix painting code. They cover a value pairing a painter with a
 * grid index, static wrappers that style framework buttons and switch their state, and static
 * collection, geometry and font-size helpers. An instance type borrows a Graphics from a control
 * to measure text. The static helpers share no state. A PaintingUtils instance owns its Graphics
 * from construction until Dispose, after which measurements return an empty size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using QUAREVIA.Market.Domain.Data.SpreadMatrixContract;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    /// <summary>
    /// Pairs a painter with a grid index. Equality compares the painter by reference and the index
    /// by value, and a pair is valid only when both are set.
    /// </summary>
    [DebuggerStepThrough]
    [DebuggerDisplay("Painter: {Painter.GetType().Name}, Index: {Index}")]
    internal class PainterIndexPair
    {
        private PainterBase _painter;
        private GridIndex _index;

        /// <summary>
        /// Starts in the same invalid state that Reset restores.
        /// </summary>
        public PainterIndexPair() : this(null, PainterBase.InvalidIndex)
        {
        }

        public PainterIndexPair(PainterBase painter, GridIndex index)
        {
            _painter = painter;
            _index = index;
        }

        public PainterBase Painter
        {
            get { return _painter; }
            set { _painter = value; }
        }

        public GridIndex Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public bool IsValid
        {
            get { return Painter != null && Index != PainterBase.InvalidIndex; }
        }

        public void Reset()
        {
            _painter = null;
            _index = PainterBase.InvalidIndex;
        }

        public static bool operator==(PainterIndexPair a, PainterIndexPair b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            // Painters compare by reference, so two distinct painter objects never match, even if
            // their own Equals would say so.
            return ReferenceEquals(a.Painter, b.Painter) && a.Index == b.Index;
        }

        public static bool operator !=(PainterIndexPair a, PainterIndexPair b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            PainterIndexPair that = obj as PainterIndexPair;
            // This uses the overloaded operator, which returns true for two nulls, so a null or
            // non-pair argument yields false here.
            if (that == default(PainterIndexPair))
                return false;

            return this == that;
        }

        public override int GetHashCode()
        {
            throw new NotImplementedException("GetHashCode is not implemented!");
        }
    }

    /// <summary>
    /// Styling helpers for framework buttons. The getters verify the button argument, while the
    /// setters do nothing for a null button.
    /// </summary>
    public static class QUAREVIAProButtonUtils
    {
        public static AppearanceStyle GetStyle(Framework.UI.Controls.Button.Button button)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(button, "button");
            return button.Appearance;
        }

        public static Color GetBaseColor(Framework.UI.Controls.Button.Button button)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(button, "button");
            return button.NormalBackgroundColor;
        }

        public static void ChangeStyle(Framework.UI.Controls.Button.Button button, AppearanceStyle buttonStyle)
        {
            if (button == null)
            {
                return;
            }
            button.Appearance = buttonStyle;
        }

        public static void ChangeState(Framework.UI.Controls.Button.Button button, Framework.UI.Controls.Button.ButtonState state)
        {
            // An unchanged state returns early, so calling twice with Pushed cannot swap the
            // borders back.
            if ((button == null) || state == button.State)
            {
                return;
            }

            // Entering or leaving Pushed reverses the bevel by swapping the border colors; a move
            // between two states other than Pushed leaves them untouched.
            if ((button.State == Framework.UI.Controls.Button.ButtonState.Pushed) || (state == Framework.UI.Controls.Button.ButtonState.Pushed))
            {
                Color brushColor = button.NormalBorderTopLeftColor;
                button.NormalBorderTopLeftColor = button.NormalBorderBottomRightColor;
                button.NormalBorderBottomRightColor = brushColor;
            }
            button.State = state;
        }

        public static void SetAppearance(Framework.UI.Controls.Button.Button button, Color baseColor, Color textColor, Color highlightColor, Color shadowColor)
        {
            if (button == null)
            {
                return;
            }
            Framework.UI.Controls.Utility.ButtonUtils.ApplyBackColors(button, baseColor);
            Framework.UI.Controls.Utility.ButtonUtils.ApplyTextColors(button, baseColor, textColor);
            button.CornerRadius = 2;
            button.ShadowOffset = default(Point);
            // Borders follow the current state so they agree with what ChangeState produces: a
            // pushed button gets the shadow on its top-left edge, any other gets the highlight.
            if (button.State == Framework.UI.Controls.Button.ButtonState.Pushed)
            {
                button.NormalBorderTopLeftColor = shadowColor;
                button.NormalBorderBottomRightColor = highlightColor;
            }
            else
            {
                button.NormalBorderTopLeftColor = highlightColor;
                button.NormalBorderBottomRightColor = shadowColor;
            }
        }
    }

    public class PaintingUtils : IDisposable
    {
        /// <summary>
        /// Copies each list into a new List, so the result can be changed without touching the
        /// source lists. The items themselves are shared, and keys whose list is null are left out.
        /// The source must not be null, since it is enumerated directly.
        /// </summary>
        static public IDictionary<TKey, IList<TListItem>> CopyCollection<TKey, TListItem>(IDictionary<TKey, IList<TListItem>> source)
        {
            IDictionary<TKey, IList<TListItem>> result = new Dictionary<TKey, IList<TListItem>>();
            foreach (KeyValuePair<TKey, IList<TListItem>> keyValuePair in source)
            {
                if (keyValuePair.Value != null)
                {
                    IList<TListItem> captionsList = new List<TListItem>();
                    foreach (TListItem captionInfo in keyValuePair.Value)
                    {
                        captionsList.Add(captionInfo);
                    }
                    result.Add(keyValuePair.Key, captionsList);
                }
            }
            return result;
        }

        public static bool IsRectangleEmpty(Rectangle rectangle)
        {
            // Only a zero side counts; a rectangle with a negative width or height is not empty
            // here.
            return rectangle.Width == 0 || rectangle.Height == 0;
        }

        public static int TruncateNegative(int value)
        {
            return Math.Max(value, 0);
        }

        public static void HighlightRectangleBorder(Graphics g, Rectangle rectangle, Pen pen)
        {
            // Insets the rectangle so the stroke, which GDI+ centers on the outline, falls inside
            // it. With pen width 3 on a 10x10 rectangle at 0,0, the offset is 1, giving 1,1,7,7.
            // With width 2 the offset is also 1 and the size is 10-3+1 = 8. With width 1 the
            // offset is 0 and the size is 9. The rectangle is a struct copy, so the caller's value
            // is unchanged.
            int offset = (int) Math.Floor(pen.Width/2);
            rectangle.X += offset;
            rectangle.Y += offset;
            rectangle.Width -= 2*offset + 1;
            rectangle.Height -= 2*offset + 1;
            if (pen.Width%2 == 0)
            {
                rectangle.Width += 1;
                rectangle.Height += 1;
            }
            g.DrawRectangle(pen, rectangle);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "decimal",
         Justification =
            "Usage of decimal types is necessary when using Graphic.MeasureString(...) function from System.Drawing.Graphics")]
        public static float GetPriceFontSize(EFontSize fontSize)
        {
            // Any value without its own case gets 30.
            switch (fontSize)
            {
                case EFontSize.FontSizeExtraSmall:
                {
                    return 13;
                }
                case EFontSize.FontSizeSmall:
                {
                    return 14;
                }
                case EFontSize.FontSizeMedium:
                {
                    return 15;
                }
                case EFontSize.FontSizeLarge:
                {
                    return 16;
                }
                default:
                {
                    return 30;
                }
            }
        }

        public static int GetSymbolFontSize(EFontSize fontSize)
        {
            // ExtraSmall and Small share size 8, and Large has no case of its own, so it falls to
            // the default of 14 like any other value.
            switch (fontSize)
            {
                case EFontSize.FontSizeExtraSmall:
                {
                    return 8;
                }
                case EFontSize.FontSizeSmall:
                {
                    return 8;
                }
                case EFontSize.FontSizeMedium:
                {
                    return 11;
                }
                default:
                {
                    return 14;
                }
            }
        }

        /// <summary>
        /// Takes a Graphics from the control right away. A null or already disposed control leaves
        /// Graphics null, and CalculateSize then returns Size.Empty.
        /// </summary>
        public PaintingUtils(Control control)
        {
            setGraphics(control);
        }

        public void Dispose()
        {
            setGraphics(null);
        }

        /// <summary>
        /// Null when no live control was given, and after Dispose.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        public Size CalculateSize(string s, Font f)
        {
            Size result = Size.Empty;
            if (_graphics != null)
            {
                // A proposed size of 0,0 sets no bounds. The flags keep the Graphics clip and
                // translation and drop TextRenderer's default padding.
                result = TextRenderer.MeasureText(_graphics, s, f, new Size(0, 0), _textFlags);
            }
            return result;
        }

        /// <summary>
        /// Always releases the current Graphics first, so a null control, as passed by Dispose,
        /// simply frees it. A new one is created only for a control that is not disposed.
        /// </summary>
        private void setGraphics(Control control)
        {
            if (_graphics != null)
            {
                _graphics.Dispose();
                _graphics = null;
            }

            if (control != null && !control.IsDisposed)
            {
                _graphics = control.CreateGraphics();
            }
        }

        private Graphics _graphics;
        private readonly TextFormatFlags _textFlags =
            TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform |
            TextFormatFlags.NoPadding;
    }
}
