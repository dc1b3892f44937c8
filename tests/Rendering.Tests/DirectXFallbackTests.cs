using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.Rendering;
using RColor = QUAREVIA.Framework.UI.Rendering.Color;

namespace Rendering.Tests
{
    /// <summary>
    /// Part 009 on a machine without Direct3D (the SlimDX stand-in refuses, as such a machine
    /// does): no DirectX engine or renderer is handed out, so drawing stays with GDI.
    /// </summary>
    [TestFixture]
    public class DirectXFallbackTests
    {
        [Test]
        public void EngineManagerGivesNoEngineAndTheGdiPathPaints()
        {
            var manager = new DirectXEngineManager();

            Assert.IsNull(manager.GetEngine());
            // The first answer stands.
            Assert.IsNull(manager.GetEngine());

            // The caller then paints with GDI+.
            IRenderer renderer = new RenderManagerImpl(null).GetRenderer(RenderTargetType.WINFORMS);
            Assert.AreEqual(RendererType.GDIPLUS, renderer.RendererType);
            using (Bitmap bitmap = PixelProbe.Render(renderer, new Size(40, 30), render =>
            {
                render.FillColor(RColor.Red);
                render.FillRectangle(new RectangleD(10, 5, 20, 10));
            }))
            {
                Assert.AreEqual(System.Drawing.Color.Red.ToArgb(), PixelProbe.Argb(bitmap, 15, 10));
                // The GDI+ renderer fills one pixel past the width and height, as .NET 2.0 did.
                Assert.AreEqual(new Rectangle(10, 5, 21, 11), PixelProbe.InkBounds(bitmap));
            }
        }

        [Test]
        public void EngineGivesNoRendererToARegisteredControlWithoutDirect3D()
        {
            using (var control = new Control())
            using (var engine = new DirectXEngine())
            {
                // Not registered: no renderer either.
                Assert.IsNull(engine.GetRenderer(control));

                engine.RegisterControl(control);
                Assert.IsNull(engine.GetRenderer(control));
                // The failed start holds the next one back; the control keeps drawing with GDI.
                Assert.IsNull(engine.GetRenderer(control));

                engine.UnregisterControl(control);
            }
        }
    }
}
