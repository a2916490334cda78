/*
 * Loads a drawing that holds every shape kind from XML into two layers, then checks the layers'
 * object types, their painted pixels, hit testing, bounding boxes and saving back to XML. Most
 * tests start from Load, which writes two image files to a temp folder, puts their paths into the
 * XML and parses it into an ArrayList of LVGraphicLayer. Paint passes a zoomed Graphics to each
 * layer through the Engine class, so drawing units map straight to pixels at the zoom. Desc
 * reduces a shape to one string, so that shapes read back from saved XML can be compared with the
 * shapes that were saved.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RaltaLia.Drawing;
using Xunit;

namespace RaltaLia.Tests.Drawing
{
    public class DrawingTests
    {
        // Every shape kind in two layers. Files store y upwards, so y='-10' is 10 units down the screen.
        // Layer 1 holds a composite (RECTANGLE 15 + CIRCLE 16) and a text container (RECTANGLE 17 + TEXT 18).
        const string Xml = @"<drawing>
<LAYER id='0'><MinVisibleZoom value='0.5'/><MaxVisibleZoom value='4'/></LAYER>
<LAYER id='1'><MinVisibleZoom value='1'/><MaxVisibleZoom value='2'/></LAYER>
<RECTANGLE id='1'><Coordinate n='0' x='10' y='-10'/><Coordinate n='1' x='50' y='-40'/><LineStyle value='SOLID'/><Pen color='Blue' width='1'/><Brush color='Yellow' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='TRUE'/><Layer value='0'/><DrawingOrder value='1'/></RECTANGLE>
<TEXT id='2'><Coordinate n='0' x='12' y='-50'/><Text value='Label'/><Justification value='TOPLEFT'/><Font name='DejaVu Sans' size='8' color='Black' style='REGULAR'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='2'/></TEXT>
<CIRCLE id='3'><Coordinate n='0' x='80' y='-25'/><LineStyle value='NONE'/><Radius value='10'/><Pen color='Black' width='1'/><Brush color='Red' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='3'/></CIRCLE>
<TESTPOINT id='4'><Coordinate n='0' x='120' y='-25'/><LineStyle value='NONE'/><ObjectStyle value='FULL'/><Pen color='Red' width='1'/><Brush color='Lime' brushType='SOLID'/><IsShadowed value='FALSE'/><Radius value='5'/><Layer value='0'/><DrawingOrder value='4'/></TESTPOINT>
<SEGMENT id='5'><Coordinate n='0' x='10' y='-60'/><Coordinate n='1' x='60' y='-60'/><Coordinate n='2' x='60' y='-80'/><LineStyle value='SOLID'/><StartArrow value='FALSE'/><EndArrow value='TRUE'/><Pen color='Black' width='1'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='5'/></SEGMENT>
<SEGMENT id='6'><Coordinate n='0' x='70' y='-60'/><Coordinate n='1' x='100' y='-60'/><Coordinate n='2' x='85' y='-80'/><LineStyle value='SOLID'/><Pen color='Black' width='1'/><Brush color='Cyan' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='6'/></SEGMENT>
<SEGMENT id='7'><Coordinate n='0' x='110' y='-60'/><Coordinate n='1' x='120' y='-80'/><Coordinate n='2' x='130' y='-60'/><LineStyle value='SOLID'/><TENSION value='0.5'/><Pen color='Black' width='1'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='7'/></SEGMENT>
<CURVE id='8'><Coordinate n='0' x='140' y='-60'/><Coordinate n='1' x='150' y='-80'/><Coordinate n='2' x='160' y='-60'/><LineStyle value='DOTTED'/><TENSION value='0.5'/><Pen color='Black' width='1'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='8'/></CURVE>
<TRIANGLE id='9'><Coordinate n='0' x='10' y='-90'/><Coordinate n='1' x='30' y='-90'/><Coordinate n='2' x='20' y='-110'/><LineStyle value='SOLID'/><Pen color='Black' width='1'/><Brush color='Orange' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='9'/></TRIANGLE>
<BANANA id='10'><Coordinate n='0' x='40' y='-90'/><Coordinate n='1' x='50' y='-110'/><LineStyle value='SOLID'/><Pen color='Black' width='1'/><Brush color='Silver' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='10'/></BANANA>
<DATAPOINT id='11'><Coordinate n='0' x='60' y='-90'/><Coordinate n='1' x='70' y='-100'/><LineStyle value='SOLID'/><Pen color='Black' width='1'/><Brush color='Magenta' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='0'/><DrawingOrder value='11'/></DATAPOINT>
<MULTITEXT id='12'><Coordinate n='0' x='80' y='-90'/><Coordinate n='1' x='120' y='-110'/><Text value='Two\Plines'/><Justification value='MIDDLECENTER'/><Font name='DejaVu Sans' size='8' color='Black' style='REGULAR'/><Layer value='0'/><DrawingOrder value='12'/></MULTITEXT>
<IMAGE id='13'><Coordinate n='0' x='130' y='-90'/><Coordinate n='1' x='150' y='-110'/><Path value='{0}'/><Layer value='0'/><DrawingOrder value='13'/></IMAGE>
<BMPIMAGE id='14'><Coordinate n='0' x='160' y='-90'/><Coordinate n='1' x='170' y='-100'/><Path value='{1}'/><Layer value='1'/><DrawingOrder value='14'/></BMPIMAGE>
<RECTANGLE id='15'><Coordinate n='0' x='10' y='-120'/><Coordinate n='1' x='40' y='-140'/><LineStyle value='SOLID'/><Pen color='Blue' width='1'/><Brush color='Yellow' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Composite n='1' order='0'/><Layer value='1'/><DrawingOrder value='15'/></RECTANGLE>
<CIRCLE id='16'><Coordinate n='0' x='50' y='-130'/><LineStyle value='SOLID'/><Radius value='8'/><Pen color='Black' width='1'/><Brush color='Red' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Composite n='1' order='1'/><Layer value='1'/><DrawingOrder value='16'/></CIRCLE>
<RECTANGLE id='17'><Coordinate n='0' x='70' y='-120'/><Coordinate n='1' x='120' y='-140'/><LineStyle value='SOLID'/><Pen color='Blue' width='1'/><Brush color='Yellow' brushType='SOLID'/><ObjectStyle value='FULL'/><IsShadowed value='FALSE'/><Layer value='1'/><DrawingOrder value='17'/></RECTANGLE>
<TEXT id='18'><Coordinate n='0' x='95' y='-130'/><Text value='In'/><Justification value='MIDDLECENTER'/><Font name='DejaVu Sans' size='8' color='Black' style='REGULAR'/><IsShadowed value='FALSE'/><TextContainer id='RECTANGLE17' order='0'/><Layer value='1'/><DrawingOrder value='18'/></TEXT>
</drawing>";

        // A placeable WMF that fills its 100x100 frame with magenta.
        const string Wmf = "183GmgAAAAAAAGQAZABkAAAAAAB1VwEACQAAAzgAAAACAAgAAAAAAAQAAAADAQgABQAAAAsCAAAAAAUAAAAMAmQAZAAHAAAA/AIAAP8A/wAAAAQAAAAtAQAACAAAAPoCBQAAAAAAAAAAAAQAAAAtAQEABwAAABsEZABkAAAAAAADAAAAAAA=";

        /// <summary>
        /// Hands the layers the Graphics the test has chosen; G must be set before Draw is called,
        /// and the same object is returned on every call.
        /// </summary>
        class Engine : IDrawingEngine
        {
            public Graphics G;
            public Graphics GetGraphics() { return G; }
        }

        /// <summary>
        /// Writes the WMF from the base64 constant and a 4x4 purple BMP, puts their paths into the
        /// XML's {0} and {1} slots, and parses the result into layers. Both files are overwritten
        /// on each call. The XML must hold no other braces, or string.Format would throw.
        /// </summary>
        static ArrayList Load()
        {
            string dir = Path.Combine(Path.GetTempPath(), "drawingtests");
            Directory.CreateDirectory(dir);
            string wmf = Path.Combine(dir, "box.wmf"), bmp = Path.Combine(dir, "dot.bmp");
            File.WriteAllBytes(wmf, Convert.FromBase64String(Wmf));
            // A solid purple bitmap lets the paint test tell the BMP image apart from every other
            // fill in the drawing.
            using (Bitmap b = new Bitmap(4, 4))
            {
                using (Graphics g = Graphics.FromImage(b))
                    g.Clear(Color.Purple);
                b.Save(bmp, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(string.Format(Xml, wmf, bmp));
            return LVXml2LVVectorObject.XmlExport(doc, 1f);
        }

        static LVGraphicLayer Layer(ArrayList layers, int id)
        {
            // Single throws when the id is missing or appears twice, so a test fails at once if
            // layers are merged or split.
            return layers.Cast<LVGraphicLayer>().Single(l => l.LayerId == id);
        }

        // Paints the layers as the display panel does: drawing units (p + offset) * zoom land on screen pixels.
        static Bitmap Paint(ArrayList layers, float zoom)
        {
            // At zoom 2 the 400x320 canvas covers drawing x up to 200 and y up to 160, which holds
            // every shape. No offset is applied, so drawing point (30, 25) lands on pixel (60,
            // 50).
            Bitmap bmp = new Bitmap(400, 320);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            g.ScaleTransform(zoom, zoom);
            foreach (LVGraphicLayer layer in layers)
                layer.Draw(new Engine { G = g });
            g.Dispose();
            return bmp;
        }

        /// <summary>
        /// Joins type, name, bounding box, whether a shadow object exists, pen ARGB/width/dash
        /// style, brush ARGB, font, text and, in brackets and recursively, each composite member.
        /// The round-trip test compares only these strings, so a property left out here goes
        /// unchecked there.
        /// </summary>
        static string Desc(LVVectorObject o)
        {
            string s = o.GetType().Name + " " + o.Name + " " + o.GetBoundingBox() + " shadow=" + (o.VectorObject != null);
            LVDisplayInfo di = o.DisplayInfo;
            if (di != null)
                s += " pen=" + (di.Pen == null ? "none" : di.Pen.Color.ToArgb() + "/" + di.Pen.Width + "/" + di.PenDashStyle)
                    + " brush=" + (di.Brush == null ? "none" : di.Brush.Color.ToArgb().ToString()) + (di.Font == null ? "" : " font=" + di.Font.Name + di.Font.Size);
            if (o is LVVectorText)
                s += " text=" + ((LVVectorText)o).Text;
            if (o is LVComposite)
                s += string.Concat(((LVComposite)o).VectorObjectArray.Select(c => " [" + Desc(c) + "]"));
            return s;
        }

        static void AssertColor(Color expected, Color actual)
        {
            // Compares ARGB values because Color.Equals also compares names, and GetPixel returns
            // unnamed colours that never equal Color.Yellow.
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        [Fact]
        public void XmlExportReadsEveryShapeKindIntoLayers()
        {
            ArrayList layers = Load();

            Assert.Equal(new[] { 0, 1 }, layers.Cast<LVGraphicLayer>().Select(l => l.LayerId));
            Assert.Equal(0.5f, Layer(layers, 0).MinVisibleZoom);
            Assert.Equal(4f, Layer(layers, 0).MaxVisibleZoom);
            // The expected types show how a three-point SEGMENT is read: a polyline, a polygon
            // when it has a brush and FULL style, or a curve when it has a TENSION. TRIANGLE is
            // also read as a polygon.
            Assert.Equal(new[] { "LVRectangle", "LVVectorText", "LVEllipse", "LVTestPoint", "LVPolyline", "LVPolygon", "LVCurve", "LVCurve", "LVPolygon", "LVBanana", "LVDataPoint", "LVMultiText", "LVImage" },
                Layer(layers, 0).Cast<object>().Select(o => o.GetType().Name));
            // Five nodes name layer 1 but it holds three objects: RECTANGLE 15 and CIRCLE 16 share
            // Composite n='1', and TEXT 18 joins RECTANGLE 17 through its TextContainer id.
            Assert.Equal(new[] { "LVBmpImage", "LVCommonComposite", "LVTextContainer" }, Layer(layers, 1).Cast<object>().Select(o => o.GetType().Name));

            LVComposite composite = (LVComposite)Layer(layers, 1)[1];
            // Members keep their composite order and are named by tag and id joined with an
            // underscore.
            Assert.Equal(new[] { "RECTANGLE_15", "CIRCLE_16" }, composite.VectorObjectArray.Select(o => o.Name));
            // The text container puts its shape first and its texts after it.
            LVComposite container = (LVComposite)Layer(layers, 1)[2];
            Assert.Equal(new[] { "RECTANGLE_17", "TEXT_18" }, container.VectorObjectArray.Select(o => o.Name));
            // The file's \P marker inside the text is read as a newline.
            Assert.Equal("Two\nlines", ((LVMultiText)Layer(layers, 0)[11]).Text);
            // Only RECTANGLE 1 has IsShadowed TRUE, and its shadow is held in VectorObject.
            Assert.NotNull(Layer(layers, 0)[0].VectorObject);
            // A test point with no line style has no outline, as a circle has.
            Assert.Null(Layer(layers, 0)[3].DisplayInfo.Pen);
            // CIRCLE 3 also has line style NONE.
            Assert.Null(Layer(layers, 0)[2].DisplayInfo.Pen);
        }

        [Fact]
        public void LayersPaintWithTheirColoursZoomAndGreyedLook()
        {
            ArrayList layers = Load();
            // Both layers are visible at zoom 2: layer 0 allows 0.5 to 4 and layer 1 allows 1 to
            // 2.
            Bitmap bmp = Paint(layers, 2f);

            // (60, 50) is drawing (30, 25), inside RECTANGLE 1's fill. (20, 50) is (10, 25), on
            // its left edge, so the pixel shows the blue pen.
            AssertColor(Color.Yellow, bmp.GetPixel(60, 50));
            AssertColor(Color.Blue, bmp.GetPixel(20, 50));
            // (160, 50) is CIRCLE 3's centre (80, 25). (234, 50) is (117, 25), inside the test
            // point of radius 5 round (120, 25).
            AssertColor(Color.Red, bmp.GetPixel(160, 50));
            AssertColor(Color.Lime, bmp.GetPixel(234, 50));
            // (170, 125) is (85, 62.5), inside the SEGMENT 6 triangle. (280, 200) is (140, 100),
            // within IMAGE 13's 130..150 by 90..110 frame. (330, 190) is (165, 95), inside the
            // purple BMP at 160..170 by 90..100.
            AssertColor(Color.Cyan, bmp.GetPixel(170, 125));
            AssertColor(Color.Magenta, bmp.GetPixel(280, 200));
            AssertColor(Color.Purple, bmp.GetPixel(330, 190));
            // (100, 260) is (50, 130), the centre of the composite's CIRCLE 16. (200, 300) is
            // (100, 150), below every shape.
            AssertColor(Color.Red, bmp.GetPixel(100, 260));
            AssertColor(Color.White, bmp.GetPixel(200, 300));
            // The test point keeps its pen colour for saving but draws no red outline.
            for (int x = 228; x <= 252; x++)
                for (int y = 38; y <= 62; y++)
                    Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(x, y).ToArgb());
            // The container's text is drawn inside its rectangle.
            Assert.Contains(Enumerable.Range(170, 40).SelectMany(x => Enumerable.Range(250, 20).Select(y => bmp.GetPixel(x, y))), c => c.R < 100 && c.B < 100);

            // Disabled shapes turn grey: 245 + (mean of R, G, B - 245) / 5.
            Layer(layers, 0)[0].IsEnabled = false;
            // Disabling the composite greys its members too, so CIRCLE 16's red turns grey.
            Layer(layers, 1)[1].IsEnabled = false;
            bmp = Paint(layers, 2f);
            // Yellow (255, 255, 0) has mean 170, giving 245 + (170 - 245) / 5 = 230. Blue and red
            // both have mean 85, giving 245 - 160 / 5 = 213, for the rectangle's border and the
            // composite's circle.
            AssertColor(Color.FromArgb(230, 230, 230), bmp.GetPixel(60, 50));
            AssertColor(Color.FromArgb(213, 213, 213), bmp.GetPixel(20, 50));
            AssertColor(Color.FromArgb(213, 213, 213), bmp.GetPixel(100, 260));
            // Enabling the shape again brings back its yellow, so greying does not overwrite its
            // colours.
            Layer(layers, 0)[0].IsEnabled = true;
            AssertColor(Color.Yellow, Paint(layers, 2f).GetPixel(60, 50));
        }

        [Fact]
        public void TestPointDrawsAfterItsRadiusChanges()
        {
            LVTestPoint tp = new LVTestPoint(new PointF(0, 0), new LVDisplayInfo(Color.Red, Color.Lime), 5f);
            tp.Radius = 6;
            Bitmap bmp = new Bitmap(20, 20);
            // No transform is set, so one drawing unit is one pixel; the lime fill must reach (2,
            // 6) once the radius is 6.
            tp.Draw(new Engine { G = Graphics.FromImage(bmp) });
            AssertColor(Color.Lime, bmp.GetPixel(2, 6));
        }

        [Fact]
        public void HitTestingFindsTheShapeAndTestPointsDockProbes()
        {
            ArrayList layers = Load();
            LVGraphicLayer layer = Layer(layers, 0);
            Rectangle rect = new Rectangle(0, 0, 400, 320);
            // The offset is added before zooming: CIRCLE 3's centre (80, 25) becomes ((80 + 3) *
            // 2, (25 - 4) * 2) = (166, 42).
            const float zoom = 2f, cx = 3f, cy = -4f;
            Graphics g = Graphics.FromImage(new Bitmap(1, 1));
            // Describes every object, across both layers, that claims the screen point;
            // Assert.Single then proves exactly one shape answers there.
            Func<int, int, string[]> under = (x, y) =>
                layers.Cast<LVGraphicLayer>().SelectMany(l => l.Cast<LVVectorObject>()).Where(o => o.IsPointOver(x, y, rect, zoom, cx, cy, g)).Select(Desc).ToArray();

            // Screen point = (drawing point + offset) * zoom.
            Assert.StartsWith("LVEllipse CIRCLE_3", Assert.Single(under(166, 42)));
            // (66, 42) is drawing (30, 25), inside RECTANGLE 1. (76, 112) is (35, 60), on SEGMENT
            // 5's first stroke. (106, 252) is (50, 130), CIRCLE 16, which is reported as its
            // composite. (300, 20) is (147, 14), where nothing lies.
            Assert.StartsWith("LVRectangle RECTANGLE_1", Assert.Single(under(66, 42)));
            Assert.StartsWith("LVVectorText TEXT_2", Assert.Single(under(40, 80)));
            Assert.StartsWith("LVPolyline SEGMENT_5", Assert.Single(under(76, 112)));
            Assert.StartsWith("LVCommonComposite", Assert.Single(under(106, 252)));
            Assert.Empty(under(300, 20));
            // GetObject finds a shape by a name in another case, or by its type and id.
            Assert.Same(layer[2], layer.GetObject("circle_3"));
            Assert.Same(layer[3], layer.GetObject(typeof(LVTestPoint), 4));
            // Drawing orders 1 to 4 sit at indices 0 to 3, so 4.5 is first exceeded by SEGMENT 5
            // at index 4.
            Assert.Equal(4, layer.FindFirstIndexWithHigherDrawingOrder(4.5f));

            // The test point spans x 236..256 and y 32..52 on screen; a probe docks within 10 pixels of it.
            LVTestPoint tp = (LVTestPoint)layer[3];
            // (264, 42) is 8 pixels right of the edge at 256: outside the shape but within docking
            // range. (268, 42) is 12 pixels away. These test point calls accept a null Graphics.
            Assert.False(tp.IsPointOver(264, 42, rect, zoom, cx, cy, null));
            Assert.True(tp.IsPointNearTP(264, 42, rect, zoom, cx, cy, null));
            Assert.False(tp.IsPointNearTP(268, 42, rect, zoom, cx, cy, null));
            // The dock position is the screen centre (246, 42). The distance to (249, 46) is
            // measured from it in pixels: 3 across and 4 down give 5.
            Assert.Equal(new Point(246, 42), tp.GetDockPosition(zoom, cx, cy));
            Assert.Equal(5f, tp.GetDistanceFromPoint(249, 46, zoom, cx, cy));
            // Its instrument is the probe category, captioned from the Drawing strings.
            Assert.Equal(0, (int)tp.Instruments);
            Assert.Equal("No instrument", LVDescGetter.GetTranslateDesc(tp.Instruments));

            // A text without a StringFormat is drawn from its top left, and hit and saved so.
            ((LVVectorText)layer[1]).DisplayInfo.StringFormat = null;
            // The hit area stays where TOPLEFT placed the text, and export still writes TOPLEFT.
            Assert.StartsWith("LVVectorText TEXT_2", Assert.Single(under(40, 80)));
            Assert.Equal("TOPLEFT", LVVectorObjects2Xml.Export2Xml(layers).SelectSingleNode("//TEXT[@id='2']/Justification/@value").Value);
        }

        [Fact]
        public void BoundingBoxesSpanTheShapes()
        {
            ArrayList layers = Load();
            // The test point's box is its centre (120, 25) less the radius 5, with 10 as width and
            // height; y is positive downwards.
            Assert.Equal(new RectangleF(115, 20, 10, 10), Layer(layers, 0)[3].GetBoundingBox());
            // RECTANGLE 15 (10..40, 120..140) joined with CIRCLE 16 (42..58, 122..138) gives 48 by
            // 20 from (10, 120).
            Assert.Equal(new RectangleF(10, 120, 48, 20), Layer(layers, 1)[1].GetBoundingBox());
            // Layer 1 spans x from RECTANGLE 15's 10 to the BMP's 170, and y from the BMP's 90
            // down to 140.
            Assert.Equal(new RectangleF(10, 90, 160, 50), LVDrawingBoundingBox.GetLayerBoundingBox(Layer(layers, 1)));
            // "Label" at x 12 counts 5 characters of 8 units, centred: x from -8.
            Assert.Equal(new RectangleF(-8, 10, 178, 130), LVDrawingBoundingBox.GetDrawingBoundingBox(layers));
        }

        [Fact]
        public void SavedDrawingReadsBackTheSame()
        {
            ArrayList layers = Load();
            XmlDocument doc = LVVectorObjects2Xml.Export2Xml(layers);
            // A second export must equal the first, so exporting may not alter the shapes it
            // writes.
            Assert.Equal(doc.OuterXml, LVVectorObjects2Xml.Export2Xml(layers).OuterXml);
            // The test point's NONE line style is written out, though the shape still holds a red
            // pen.
            Assert.Equal("NONE", doc.SelectSingleNode("//TESTPOINT/LineStyle/@value").Value);
            // The LAYER nodes, as the display panel writes them.
            foreach (LVGraphicLayer l in layers)
            {
                // The zooms are written with the invariant culture, so 0.5 reads back as a decimal
                // under any culture.
                XmlNode node = LVVectorObjects2Xml.CreateObjectNode(doc, "LAYER");
                node.Attributes.Append(LVVectorObjects2Xml.CreateAttribute(doc, "id", l.LayerId.ToString()));
                node.AppendChild(LVVectorObjects2Xml.CreateNodeWithAttribute(doc, "MinVisibleZoom", l.MinVisibleZoom.ToString(CultureInfo.InvariantCulture)));
                node.AppendChild(LVVectorObjects2Xml.CreateNodeWithAttribute(doc, "MaxVisibleZoom", l.MaxVisibleZoom.ToString(CultureInfo.InvariantCulture)));
                doc.DocumentElement.AppendChild(node);
            }
            // SortNodes runs once every node, the LAYER ones included, is in the document.
            LVVectorObjects2Xml.SortNodes(doc);

            // The saved XML is read back into new layers, which are compared below with the
            // originals layer by layer.
            ArrayList again = LVXml2LVVectorObject.XmlExport(doc, 1f);
            foreach (LVGraphicLayer l in layers)
            {
                LVGraphicLayer read = Layer(again, l.LayerId);
                Assert.Equal(l.MinVisibleZoom, read.MinVisibleZoom);
                // A composite's members come back as shapes of their own.
                Assert.Equal(l.Cast<LVVectorObject>().SelectMany(o => o is LVCommonComposite ? ((LVComposite)o).VectorObjectArray : new[] { o }).Select(Desc),
                    read.Cast<LVVectorObject>().Select(Desc));
            }
        }

        [Fact]
        public void SavedDrawingReadsBackUnderACommaCulture()
        {
            ArrayList layers = Load();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // French formatting uses a comma as the decimal separator, so number formatting or
            // parsing that depends on the culture would spoil the values below.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                // Fractional values check that export writes a form that import parses back under
                // the same culture.
                Layer(layers, 0)[0].DrawingOrder = 1.5f;
                // Points hold y positive downwards: 25 here is the file's y='-25'.
                Layer(layers, 0)[2].Points[0] = new PointF(80.5f, 25f);
                XmlDocument doc = LVVectorObjects2Xml.Export2Xml(layers);
                // The layers as the files hold them, with a fractional zoom.
                doc.DocumentElement.InnerXml += "<LAYER id='0'><MinVisibleZoom value='0.5'/><MaxVisibleZoom value='4'/></LAYER><LAYER id='1'><MinVisibleZoom value='1'/><MaxVisibleZoom value='2'/></LAYER>";
                LVGraphicLayer layer = Layer(LVXml2LVVectorObject.XmlExport(doc, 1f), 0);
                Assert.Equal(0.5f, layer.MinVisibleZoom);
                Assert.Equal(1.5f, layer[0].DrawingOrder);
                // A whole pen width must also read back unchanged.
                Assert.Equal(1f, layer[0].DisplayInfo.PenWidth);
                Assert.Equal(80.5f, layer[2].Points[0].X);
            }
            finally
            {
                // CurrentCulture belongs to the thread, so it is put back even when an assertion
                // fails, and later tests on this thread are not affected.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
