/*
 * Checks the value behaviour of the rendering geometry types: the edges, half-open hit test,
 * emptiness and tolerant equality of RectangleD, the arithmetic of SizeD and its conversions with
 * PointD, and how MatrixD treats vectors compared with points. Each test builds its own values and
 * shares no state.
 */
using NUnit.Framework;
using QUAREVIA.Framework.UI.Rendering;

namespace Rendering.Tests
{
    /// <summary>
    /// The geometry of SizeD, RectangleD and VectorD as the charts use it: hit tests, edges,
    /// sizes added and shrunk, and vectors that matrices turn but do not move.
    /// </summary>
    [TestFixture]
    public class GeometryTests
    {
        [Test]
        public void RectangleHitTestTakesTheLeftAndTopEdgesButNotTheRightAndBottom()
        {
            var rectangle = new RectangleD(10, 20, 30, 40);

            Assert.AreEqual(40, rectangle.Right);
            Assert.AreEqual(60, rectangle.Bottom);
            // Contains is half-open. With X 10 and width 30 the right edge is 40, so x 10 and x
            // 39.5 are inside and x 40 is outside; the same holds vertically between 20 and 60.
            Assert.IsTrue(rectangle.Contains(10, 20));
            Assert.IsTrue(rectangle.Contains(39.5, 59.5));
            Assert.IsFalse(rectangle.Contains(40, 30));
            Assert.IsFalse(rectangle.Contains(20, 60));
            Assert.IsFalse(rectangle.Contains(9.9, 30));
            Assert.AreEqual(new PointD(25, 40), rectangle.Center);
        }

        [Test]
        public void RectangleIsEmptyWhenItCoversNoAreaAndEqualsWithinRoundingNoise()
        {
            Assert.IsTrue(RectangleD.Empty.IsEmpty);
            Assert.IsTrue(new RectangleD(5, 5, 0, 10).IsEmpty);
            // A zero or negative width or height makes a rectangle empty, while negative
            // coordinates with a positive size do not.
            Assert.IsTrue(new RectangleD(5, 5, 10, -1).IsEmpty);
            Assert.IsFalse(new RectangleD(-5, -5, 1, 1).IsEmpty);

            // 0.1 + 0.2 is not exactly 0.3 as a double, yet == and Equals both treat these
            // rectangles as equal; a difference of 0.01 in height still makes them unequal.
            Assert.IsTrue(new RectangleD(0.1 + 0.2, 1, 2, 3) == new RectangleD(0.3, 1, 2, 3));
            Assert.IsTrue(new RectangleD(0, 1, 2, 3) != new RectangleD(0, 1, 2, 3.01));
            Assert.AreEqual(new RectangleD(0.1 + 0.2, 1, 2, 3), new RectangleD(0.3, 1, 2, 3));
        }

        [Test]
        public void SizesAddAndShrinkInPlaceAndMovePoints()
        {
            // A balloon's size is its body plus its tail.
            SizeD size = new SizeD(100, 40) + new SizeD(20, 10);
            Assert.AreEqual(120, size.Width);
            Assert.AreEqual(50, size.Height);

            size.Width -= 15;
            size.Height -= 5;
            Assert.AreEqual(105, size.Width);
            Assert.AreEqual(45, size.Height);

            Assert.AreEqual(0, SizeD.Empty.Width);
            Assert.AreEqual(0, SizeD.Empty.Height);

            // A corner plus the size is the opposite corner.
            PointD corner = new PointD(10, 20) + new SizeD(30, 40);
            Assert.AreEqual(new PointD(40, 60), corner);
            Assert.AreEqual(new PointD(10, 20), corner - new SizeD(30, 40));
            SizeD fromPoint = (SizeD)new PointD(3, 4);
            Assert.AreEqual(3, fromPoint.Width);
            Assert.AreEqual(4, fromPoint.Height);
        }

        [Test]
        public void MatricesScaleVectorsButOnlyMovePoints()
        {
            var matrix = MatrixD.Identity;
            matrix.Scale(2, 3);
            // Append applies the translation after the scale, so the point (1, 1) becomes (2, 3)
            // and then (7, 10). A vector stays at (2, 3) because the translation does not apply to
            // vectors.
            matrix.Translate(new VectorD(5, 7), MatrixOrder.Append);

            VectorD vector = matrix.TransformVector(new VectorD(1, 1));
            Assert.AreEqual(2, vector.X);
            Assert.AreEqual(3, vector.Y);
            Assert.AreEqual(new PointD(7, 10), matrix.TransformPoint(new PointD(1, 1)));

            var vectors = new[] { new VectorD(1, 0), (VectorD)new PointD(0, 1) };
            // TransformVectors writes its results back into the array: (1, 0) becomes (2, 0) and
            // (0, 1) becomes (0, 3).
            matrix.TransformVectors(vectors);
            Assert.AreEqual(2, vectors[0].X);
            Assert.AreEqual(0, vectors[0].Y);
            Assert.AreEqual(0, vectors[1].X);
            Assert.AreEqual(3, vectors[1].Y);
            Assert.AreEqual(new PointD(0, 3), new PointD(vectors[1]));
        }
    }
}
