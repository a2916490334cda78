/*
 * Loads a small XML drawing (one rectangle and two test points on layer 0) into test-point
 * documents and display panels. It checks what is drawn through pixel colours after zooming,
 * panning, docking probes and leaving a layer's zoom range, then checks that the editing panel's
 * saved view loads back. Probes records each SetProbe and RemoveProbe call as text. Factory is a
 * RealProxy over IFactory whose GetInstanceOf hands out that Probes for IProbeController.
 * TpDocument numbers each test point at ten times its id, so a recorded call names the point that
 * was hit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.Windows.GuiComponents;
using Xunit;
using LV = RaltaLia.Drawing;

namespace RaltaLia.Tests.Gui
{
    internal class Probes : IProbeController
    {
        public List<string> Calls = new List<string>();
        /// <summary>
        /// Records only the probe and the test point, as in "set 1 tp 30".
        /// </summary>
        public void SetProbe(int idProbe, int idInstrument, int idModule, int idTestPoint) { Calls.Add("set " + idProbe + " tp " + idTestPoint); }
        public void RemoveProbe(int idProbe, int idInstrument, int idModule, int idTestPoint) { Calls.Add("remove " + idProbe + " tp " + idTestPoint); }
        public void RemoveAllProbes() { }
        public void RemoveAllProbes(int idInstrument) { }
    }

    /// <summary>
    /// A factory that hands out its probe controller. A proxy, not a class: the plug-in loader
    /// tested in Core takes the first IFactory class of this assembly.
    /// </summary>
    internal class Factory : RealProxy
    {
        public Probes Probes = new Probes();
        public Factory() : base(typeof(IFactory)) { }

        /// <summary>
        /// Every call made on the transparent proxy arrives here as a message.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            // GetInstanceOf(typeof(IProbeController)) gets the shared Probes; any other call
            // returns null.
            object result = call.MethodName == "GetInstanceOf" && (Type)call.Args[0] == typeof(IProbeController) ? Probes : null;
            // The reply carries no out arguments and keeps the caller's call context.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>A test-point document that numbers its test points as a module's document would.</summary>
    internal class TpDocument : LVTpDrawingDocument
    {
        public TpDocument(IFactory factory) : base(factory) { }
        /// <summary>
        /// Exposes the protected panel the document draws into.
        /// </summary>
        public LVInteractiveDisplayPanel Panel { get { return mSchemasDisplayPanel; } }

        protected override void PrepareTps()
        {
            // Walks the layers from 0 until GetLayer returns null, so a gap in layer numbers ends
            // the walk. Test points get TP = Id * 10, so ids 2 and 3 become 20 and 30.
            for (int i = 0; mSchemasDisplayPanel.GetLayer(i) != null; i++)
                foreach (LV.LVVectorObject o in mSchemasDisplayPanel.GetLayer(i))
                    if (o is LV.LVTestPoint)
                        ((LV.LVTestPoint)o).TP = o.Id * 10;
        }
    }

    [Collection("Forms")]
    public class DrawingDocumentTests
    {
        /// <summary>
        /// Zoom 2, with steps of 2 between 0.5 and 8, and an X offset of 10; layer 0 is shown for
        /// zooms from 0.5 to 8. Y values are stored negative, so the rectangle spans x 10 to 110
        /// and y 10 to 50 in drawing units.
        /// </summary>
        const string Xml = @"<drawing>
<PANEL><ZoomFactor value='2'/><ZoomStepFactor value='2'/><MinZoomFactor value='0.5'/><MaxZoomFactor value='8'/><XModifier value='10'/><YModifier value='0'/></PANEL>
<LAYER id='0'><MinVisibleZoom value='0.5'/><MaxVisibleZoom value='8'/></LAYER>
<RECTANGLE id='1'><Coordinate n='0' x='10' y='-10'/><Coordinate n='1' x='110' y='-50'/><LineStyle value='SOLID'/><Pen color='Blue' width='1'/><Brush color='Yellow' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='1'/></RECTANGLE>
<TESTPOINT id='2'><Coordinate n='0' x='30' y='-30'/><LineStyle value='SOLID'/><ObjectStyle value='FULL'/><Pen color='Black' width='1'/><Brush color='Red' brushType='SOLID'/><IsShadowed value='FALSE'/><Radius value='5'/><Layer value='0'/><DrawingOrder value='2'/></TESTPOINT>
<TESTPOINT id='3'><Coordinate n='0' x='90' y='-30'/><LineStyle value='SOLID'/><ObjectStyle value='FULL'/><Pen color='Black' width='1'/><Brush color='Lime' brushType='SOLID'/><IsShadowed value='FALSE'/><Radius value='5'/><Layer value='0'/><DrawingOrder value='3'/></TESTPOINT>
</drawing>";

        private static void Mouse(Control c, string method, MouseButtons button, int x, int y, int delta = 0)
        {
            // For handlers that take MouseEventArgs, with one click and the given wheel delta.
            typeof(Control).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, delta) });
        }

        private static Color At(Control c, int x, int y)
        {
            // The bitmap is disposed once the pixel is read. Color is a value type, so the result
            // outlives it.
            using (Bitmap b = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
                return b.GetPixel(x, y);
            }
        }

        [Fact]
        public void TestPointDocumentShowsItsDrawingZoomsPansAndDocksProbes()
        {
            // A unique file under the temp folder, deleted at the end.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(file, Xml);
            Factory factory = new Factory();
            // The document gets the proxy cast to IFactory, so every call it makes goes to
            // Factory.Invoke.
            TpDocument doc = new TpDocument((IFactory)factory.GetTransparentProxy()) { ClientSize = new Size(300, 200) };
            // Loaded before the document is shown.
            doc.LoadDrawing(file);
            doc.Show();
            LVInteractiveDisplayPanel panel = doc.Panel;
            // Test point 2, centred on (30, 30) in the drawing, is at ((30 + 10) * 2, 30 * 2); its pin is in the middle.
            Assert.Equal(Color.Red.ToArgb(), At(panel, 86, 60).ToArgb());
            // (160, 60) maps to drawing (160 / 2 - 10, 60 / 2) = (70, 30), which is inside the
            // rectangle, so it is yellow.
            Assert.Equal(Color.Yellow.ToArgb(), At(panel, 160, 60).ToArgb());

            // The wheel zooms around the pointer: the drawing point under it stays.
            Mouse(panel, "OnMouseWheel", MouseButtons.None, 86, 60, -120);
            // A notch down divides the zoom by the step of 2.
            Assert.Equal(1f, panel.ZoomFactor);
            // Drawing point (33, 30) was under (86, 60) at zoom 2 and stays there at zoom 1. This
            // makes the X offset 53 and the Y offset 30.
            Assert.Equal(Color.Red.ToArgb(), At(panel, 86, 60).ToArgb());
            // A drag pans: the drawing moves with the pointer.
            Mouse(panel, "OnMouseDown", MouseButtons.Left, 100, 100);
            Mouse(panel, "OnMouseMove", MouseButtons.Left, 130, 110);
            Mouse(panel, "OnMouseUp", MouseButtons.Left, 130, 110);
            // A drag of (30, 10) moves test point 2 from (83, 60) to (113, 70), so (116, 70) is on
            // it. (86, 60) is now drawing point (3, 20), left of the rectangle, so it is white.
            Assert.Equal(Color.Red.ToArgb(), At(panel, 116, 70).ToArgb());
            Assert.Equal(Color.White.ToArgb(), At(panel, 86, 60).ToArgb());

            // A dragged probe docks on the test point clicked near (test point 3 is now centred
            // on (173, 70)), and a click on that test point takes it back.
            Bitmap probe = Ui.Icon(Color.Blue);
            // Two probes with the same picture; DragProbe(1) starts dragging probe 1.
            doc.LoadProbes(new[] { new LVInteractiveDisplayPanel.LVProbeImage(probe), new LVInteractiveDisplayPanel.LVProbeImage(probe) });
            doc.DragProbe(1);
            // A press far from any test point docks nothing and records no call.
            Mouse(panel, "OnMouseDown", MouseButtons.Left, 250, 180);
            Assert.Empty(factory.Probes.Calls);
            // (182, 74) is 9 pixels right of and 4 below test point 3, close enough to dock probe
            // 1 there with TP 30.
            Mouse(panel, "OnMouseDown", MouseButtons.Left, 182, 74);
            Assert.Equal(new[] { "set 1 tp 30" }, factory.Probes.Calls);
            // The docked probe is drawn 15 pixels right of and below the point's centre.
            Assert.Equal(Color.Blue.ToArgb(), At(panel, 173 + 15, 70 + 15).ToArgb());
            Mouse(panel, "OnMouseDown", MouseButtons.Left, 173, 70);
            // A press on test point 3 removes the probe. The next press, near test point 2 at
            // (113, 70), docks it there with TP 20.
            Mouse(panel, "OnMouseDown", MouseButtons.Left, 112, 69);
            Assert.Equal(new[] { "set 1 tp 30", "remove 1 tp 30", "set 1 tp 20" }, factory.Probes.Calls);

            // Past its layer's zoom range the drawing is hidden, or faded by FadingFactor.
            panel.MaxZoomFactor = 20;
            panel.ZoomFactor = 10;
            panel.XModifier = panel.YModifier = -20;
            // With offsets of -20, (20, 20) maps to drawing point (22, 22), inside the yellow
            // rectangle. It shows white because the layer is hidden at this zoom.
            Assert.Equal(Color.White.ToArgb(), At(panel, 20, 20).ToArgb());
            panel.FadingFactor = 0.5f;
            Color faded = At(panel, 20, 20);
            // With a fading factor of 0.5 the yellow is pale: red and green are near full and blue
            // is about half.
            Assert.True(faded.R > 240 && faded.G > 240 && faded.B > 100 && faded.B < 160, faded.ToString());
            doc.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void ViewSavedByTheEditingPanelLoadsBack()
        {
            XmlDocument drawing = new XmlDocument();
            drawing.LoadXml(Xml);
            // The Debug editing panel is named in full because it shares its class name with the
            // display panel.
            RaltaLia.Windows.GuiComponents.Debug.LVInteractiveDisplayPanel editor = new RaltaLia.Windows.GuiComponents.Debug.LVInteractiveDisplayPanel();
            editor.LoadDrawing(drawing);
            editor.ZoomFactor = 4;
            editor.XModifier = -5;
            XmlDocument saved = new XmlDocument();
            // The export target starts as a document with just a drawing root.
            saved.LoadXml("<drawing/>");
            editor.Export2Xml(saved);

            LVInteractiveDisplayPanel panel = new LVInteractiveDisplayPanel();
            panel.LoadDrawing(saved);
            // Zoom and X offset come from the edited view; the step, the limits and the Y offset
            // keep the values read from the XML.
            Assert.Equal(new[] { 4f, 2f, 0.5f, 8f, -5f, 0f }, new[] { panel.ZoomFactor, panel.ZoomStepFactor, panel.MinZoomFactor, panel.MaxZoomFactor, panel.XModifier, panel.YModifier });
            Assert.Equal(8f, panel.GetLayer(0).MaxVisibleZoom);
            // Only layer 0 came from the XML, so there is no layer 1.
            Assert.Null(panel.GetLayer(1));
        }
    }
}
